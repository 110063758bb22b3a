/*
 * When the player enters, activates the cutscene object, records this object as destroyed through
 * its PersistantObject component, then destroys itself.
 */
using UnityEngine;

public class CutsceneTrigger : MonoBehaviour
{
    public Transform CutsceneObject;

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Player")
        {
            CutsceneObject.gameObject.SetActive(true);
            GetComponent<PersistantObject>().PersistantObjectDestruction();
            Destroy(this.gameObject);
        }
    }
}
