using UnityEngine;

public class KittySelfRotate : MonoBehaviour
{
    public float speed = -10f;
	// Update is called once per frame
	void Update ()
    {
        transform.Rotate(Vector3.up * speed * Time.deltaTime,Space.World);
	}
}
