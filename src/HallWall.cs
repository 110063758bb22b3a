/*
 * Every frame, hides this wall and disables its collider while the global HallucinationLevel is at
 * or above this wall's level, and enables the in and out triggers. Below that level the wall is
 * visible and solid, and the triggers are off.
 */
using UnityEngine;

public class HallWall : MonoBehaviour
{
    public int HallucinationLevel = 1;
    public Transform inTrigger;
    public Transform outTrigger;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (HallucinationManager.HallucinationLevel >= HallucinationLevel)
        {
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
            inTrigger.gameObject.SetActive(true);
            outTrigger.gameObject.SetActive(true);

        }
        else
        {
            GetComponent<Renderer>().enabled = true;
            GetComponent<Collider>().enabled = true;
            inTrigger.gameObject.SetActive(false);
            outTrigger.gameObject.SetActive(false);

        }
    }
}
