/*
 * Each time the player enters, plays the checkpoint sound if set and refills the player's HP. It
 * also stores the player's position as the checkpoint, emits 100 particles, marks the checkpoint
 * active and saves.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class TriggerCheckpoint : MonoBehaviour
{
    public ParticleSystem System;
    public AudioClip CheckpointSound;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }




    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (CheckpointSound != null)
            {
                GetComponent<AudioSource>().PlayOneShot(CheckpointSound);
            }
            Player.instance.GetComponent<Player>().HP.setToMax();
            GameManager.CheckpointLocation = other.transform.position;

            System.Emit(100);
            GameManager.CheckpointActive = true;
            GameManager.Save();

        }
    }
}
