/*
 * A switch whose saved state is a global flag that it sets when used. Start reads the flag to show
 * the up or down pose, skipping either animation when its name is empty, and clears the hover text
 * if the flag is already set. OnInteract sets the flag on every call. It plays the change
 * animation and enables ActivateObject only on the first change.
 */
using System;

public class FlagSwitch : InteractiveObject
{
    public override void Start()
    {
        base.Start();
        this.flagState = GameManager.GetGlobalFlag(this.flag);
        if (!this.flagState)
        {
            if (this.UpAnimation != String.Empty)
            {
                base.GetComponent<UnityEngine.Animator>().Play(this.UpAnimation);
            }
        }
        else
        {
            if (this.DownAnimation != String.Empty)
            {
                base.GetComponent<UnityEngine.Animator>().Play(this.DownAnimation);
            }
            this.hoverText = string.Empty;
        }
    }

    public override void OnInteract(Character character)
    {
        this.OnInteract();
    }

    public override void OnInteract()
    {
        // The flag is written even when already set, before the state check below.
        GameManager.SetGlobalFlag(this.flag, true);
        this.hoverText = string.Empty;
        if (!this.flagState)
        {
            // The Animator is optional here, so a switch without one still sets the flag.
            if (base.GetComponent<UnityEngine.Animator>() != null)
            {
                base.GetComponent<UnityEngine.Animator>().Play(this.OpenAnimation);
            }
            this.flagState = true;
            this.ActivateObject.SetActive(true);
        }
    }

    public GlobalFlag flag;
    private bool flagState;
    public UnityEngine.GameObject ActivateObject;
    public string OpenAnimation = "SwitchChangeDown";
    public string DownAnimation = "SwitchDown";
    public string UpAnimation = "SwitchUp";
}
