/*
 * Moves the camera rig by animating three values together: the pivot position, the pivot yaw, and
 * the camera's distance along its own forward axis. panTo, rotateTo and zoomTo each restart one
 * animation from the current value. beginMoving then lets Update advance all three until every one
 * is Completed. Yaw and zoom are applied as per-frame deltas, so they add onto the current
 * transform rather than setting it.
 */
using UnityEngine;

using Dratetix;


public class CameraControl : MonoBehaviour
{
	public Transform pivotTr;

    private ParamAnimation<Vector3> panAnim;
    private ParamAnimation<float> rotateAnim;
    private ParamAnimation<float> zoomAnim;

    private float currentZoom;
    private Vector3 pivotPos;

    public State state;

    protected bool initialized = false;


    public float Angle {
        get { return pivotTr.localEulerAngles.y; }
    }
    
    #region lifeCycle

    void Awake()
    {
        if (!initialized)
        {
            initialize();
        }

        // Starts idle. Only beginMoving starts the animations.
        state = State.InPosition;
    }


    void Update()
    {
        switch (state)
        {
        case State.Moving:
            pivotTr.position = panAnim.progress(Time.deltaTime);

            rotateAnim.progress(Time.deltaTime);
            // Rotates by this frame's change only. For example, CurrentValue 40 after PrevValue 35
            // turns the pivot 5 degrees.
            pivotTr.Rotate(0.0f, rotateAnim.CurrentValue - rotateAnim.PrevValue, 0.0f);

            zoomAnim.progress(Time.deltaTime);
			transform.Translate((zoomAnim.CurrentValue - zoomAnim.PrevValue) * Vector3.forward);
            
            // Waits for all three animations, so the longest duration decides when the move ends.
            if (panAnim.Completed &&
                rotateAnim.Completed &&
                zoomAnim.Completed)
            {
                state = State.InPosition;
                // Remembers the final zoom as the start of the next zoomTo.
                currentZoom = zoomAnim.CurrentValue;
            }
            break;
            
        case State.Zooming:
            break;
        }
    }

    #endregion


    #region publicMethods
    public void panTo(Vector3 target, float time)
    {
        panAnim.reset(pivotTr.position, target, time);
    }


    public void rotateTo(float target, float time)
    {
        // The start is read as Unity reports it, between 0 and 360 degrees.
        rotateAnim.reset(pivotTr.localEulerAngles.y, target, time);
    }


    public void zoomTo(float target, float time)
    {
        zoomAnim.reset(currentZoom, target, time);
    }


    public void beginMoving()
    {
        state = State.Moving;
    }

    #endregion

    #region privateMethods

	private void initialize()
    {
        // Records the starting pivot position that reset returns to.
        pivotPos = pivotTr.position;

		// Creates the three animations once. Each panTo, rotateTo or zoomTo restarts one of them
		// with new endpoints.
		panAnim = new ParamAnimation<Vector3>(Vector3.zero, Vector3.one, 1.0f, new LinearVector3Animator());
		rotateAnim = new ParamAnimation<float>(0.0f, 1.0f, 1.0f, new LinearFloatAnimator());
        zoomAnim = new ParamAnimation<float>(0.0f, 1.0f, 1.0f, new LinearFloatAnimator());

        reset();

        initialized = true;
    }

    #endregion


    public void reset()
    {
        pivotTr.position = pivotPos;
    }

    public enum State
    {
        InPosition,
        Moving,
        Zooming
    }

}
