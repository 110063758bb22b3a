using UnityEngine;

public class ElevatorTrigger : MonoBehaviour
{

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
            // The parent must have a receiver for EnterElevator. Deactivating makes this fire once
            // until it is re-enabled.
            transform.parent.SendMessage("EnterElevator");
            gameObject.SetActive(false);
        }
    }
}
