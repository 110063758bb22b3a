/*
 * The first time the player enters, sends TriggerActivate to every non-null entry in Enemies, such
 * as a Spawner. It then sets activated, so later entries do nothing.
 */
using UnityEngine;

public class TriggerEnemies : MonoBehaviour
{
    public bool activated;
    public Transform[] Enemies;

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
        if (other.tag == "Player" && !activated)
        {

            foreach (Transform t in Enemies)
            {
                if (t != null)
                {
                    t.gameObject.SendMessage("TriggerActivate");
                }
            }
            activated = true;

        }
    }
}
