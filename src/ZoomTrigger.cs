/*
 * On player entry, sets the main camera's follow distance, or resets it when FollowDistance is
 * negative, as with the default -1.
 */
using UnityEngine;

public class ZoomTrigger : MonoBehaviour
{
    public float FollowDistance = -1;
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (FollowDistance < 0)
            {
                Camera.main.GetComponent<CameraBase>().ResetDistance();
            }
            else
            {
                Camera.main.GetComponent<CameraBase>().FollowDistance = FollowDistance;
            }
        }
    }
}
