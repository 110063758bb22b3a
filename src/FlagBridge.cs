/*
 * Sets a bridge's starting pose from two global flags in Start. The raised animation wins if
 * RaisedFlag is set, otherwise the lowered one plays if LoweredFlag is set. With neither set, the
 * Animator keeps its default state.
 */
using UnityEngine;

public class FlagBridge : MonoBehaviour
{
    public GlobalFlag LoweredFlag;
    public GlobalFlag RaisedFlag;
    public string LoweredAnimation;
    public string RaisedAnimation;
    public bool OpenWhenNear;
    public Transform CollisionObject;


    public void Start()
    {
        if (GameManager.GetGlobalFlag(this.RaisedFlag))
        {
            this.gameObject.GetComponentInChildren<Animator>().Play(this.RaisedAnimation);
        }
        else if (GameManager.GetGlobalFlag(this.LoweredFlag))
        {
            this.gameObject.GetComponentInChildren<Animator>().Play(this.LoweredAnimation);
        }
    }
}
