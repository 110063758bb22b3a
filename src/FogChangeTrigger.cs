/*
 * Changes the main camera's fog when an object tagged TriggerActivator enters. It either restores
 * the MultiCamera default or applies the inspector's color and density.
 */
using UnityEngine;

public class FogChangeTrigger : MonoBehaviour {

    public bool SetToDefault;
    public float TargetDensity;
    public Color TargetColor;

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "TriggerActivator")
        {
            if (SetToDefault)
            {
                Camera.main.GetComponent<MultiCamera>().ResetFog();
            }
            else
            {
                Camera.main.GetComponent<MultiCamera>().SetFog(TargetColor, TargetDensity);
            }
        }
    }
}
