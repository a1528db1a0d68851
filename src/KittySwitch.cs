/*
 * Slides two kitty models between three anchor points to switch the kitty shown on the title
 * screen. One model sits at the center while the other waits at a side. prevKitty and nextKitty
 * first move the waiting model to the side the new kitty enters from, swapping which transform and
 * model count as left and right, and then give it the new skin. Update advances two linear
 * animations in step and, when they finish, records the new positions and raises SwitchKittyEnd.
 */
using UnityEngine;
using Dratetix;

public class KittySwitch : MonoBehaviour
{
    public Vector3 leftAnchor;
    public Vector3 centerAnchor;
    public Vector3 rightAnchor;
    public GameObject[] kittyModels;
    public int leftIdx;
    public int rightIdx = 1;
    public GameObject leftModel;
    public GameObject rightModel;
    public Transform leftKittyTr;
    public Transform rightKittyTr;
    /// <summary>
    /// After a move, one of these is Center and the other is Left or Right.
    /// </summary>
    public PosType leftKittyPos;
    public PosType rightKittyPos;
    public float moveTime = 0.5f;
    
    private bool isMovingRight;
    private bool isMovingLeft;
    private bool isMoving;
    
    private ParamAnimation<Vector3> leftCenterAnim;
    private ParamAnimation<Vector3> centerRightAnim;
    
    
    /// <summary>
    /// Moves the kitties rightward: the left transform goes from Left to Center and the right one
    /// from Center to Right. If the right kitty is parked at Right, the center kitty is the left
    /// one. In that case the two swap roles and the parked one jumps to leftAnchor to enter from
    /// there.
    /// </summary>
    public void prevKitty(int skinIdx)
    {
        leftCenterAnim.reset(leftAnchor, centerAnchor, moveTime);
        centerRightAnim.reset(centerAnchor, rightAnchor, moveTime);
        
        if (rightKittyPos == PosType.Right)
        {
            rightKittyTr.position = leftAnchor;
            Transform tempTr = rightKittyTr;
            rightKittyTr = leftKittyTr;
            leftKittyTr = tempTr;

            GameObject tempModel = leftModel;
            leftModel = rightModel;
            rightModel = tempModel;
            
            leftKittyPos = PosType.Left;
            rightKittyPos = PosType.Center;
        }
        
        // leftModel is now the incoming kitty, so it takes the new skin.
        leftModel.renderer.material.mainTexture = TitleControl.getInstance().getKittySkin(skinIdx);
        
        isMovingRight = true;
        isMoving = true;
    }
    
    /// <summary>
    /// Mirror of prevKitty: the incoming kitty enters from rightAnchor and the center one leaves to
    /// the left.
    /// </summary>
    public void nextKitty(int skinIdx)
    {
        leftCenterAnim.reset(centerAnchor, leftAnchor, moveTime);
        centerRightAnim.reset(rightAnchor, centerAnchor, moveTime);
        
        if (leftKittyPos == PosType.Left)
        {
            leftKittyTr.position = rightAnchor;
            Transform tempTr = leftKittyTr;
            leftKittyTr = rightKittyTr;
            rightKittyTr = tempTr;
            
            GameObject tempModel = leftModel;
            leftModel = rightModel;
            rightModel = tempModel;
            
            leftKittyPos = PosType.Center;
            rightKittyPos = PosType.Right;
        }
        
        rightModel.renderer.material.mainTexture = TitleControl.getInstance().getKittySkin(skinIdx);
        
        isMovingLeft = true;
        isMoving = true;
    }
    
    /// <summary>
    /// Both models get the same skin, so the waiting one matches until a switch reskins it.
    /// </summary>
    public void setInitKitty(KittyDesc desc)
    {
        leftModel.renderer.material.mainTexture = TitleControl.getInstance().getKittySkin(desc.index);
        rightModel.renderer.material.mainTexture = TitleControl.getInstance().getKittySkin(desc.index);
        
    }
    
    void Start()
    {
        leftCenterAnim = new ParamAnimation<Vector3>(leftAnchor, centerAnchor, moveTime, new LinearVector3Animator());
        centerRightAnim = new ParamAnimation<Vector3>(centerAnchor, rightAnchor, moveTime, new LinearVector3Animator());
    }
    
    void Update()
    {
        if (isMoving)
        {
            leftKittyTr.position = leftCenterAnim.progress(Time.deltaTime);
            rightKittyTr.position = centerRightAnim.progress(Time.deltaTime);
            
            // Both animations use the same moveTime, so checking one tells when both are done.
            if (leftCenterAnim.Completed)
            {
                if (isMovingLeft)
                {
                    leftKittyPos = PosType.Left;
                    rightKittyPos = PosType.Center;
                }
                else if (isMovingRight)
                {
                    leftKittyPos = PosType.Center;
                    rightKittyPos = PosType.Right;
                }
                
                isMoving = false;
                isMovingLeft = false;
                isMovingRight = false;
                
                // KittyCondition's handler ignores these args and uses the index it received with
                // SwitchKittyBegin.
                TitleControl.Events.trigger(EventName.SwitchKittyEnd, this, this);
            }
        }
    }
    
    public enum PosType
    {
        Left,
        Center,
        Right
    }
}
