using UnityEngine;
using UnityEngine.SceneManagement;

public class UICursor : MonoBehaviour
{
    public string MouseX = "Mouse X";
    public string MouseY = "Mouse Y";
    public float Sensitivity = 1;
    public Rect bounds;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Follows the raw mouse position. Sensitivity, bounds and the axis names are not read
        // here.
        transform.position = Input.mousePosition;
    }

}
