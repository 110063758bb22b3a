/*
 * Switches the main camera's music to Music when a TriggerActivator enters, if a clip is set and
 * no boss fight is on.
 */
using UnityEngine;

public class MusicChangeTrigger : MonoBehaviour
{

    public AudioClip Music;
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "TriggerActivator" && Music != null && !GameManager.InBossFight)
        {
            Camera.main.GetComponent<CameraBase>().ChangeMusic(Music, 0.2f);
        }
    }


}
