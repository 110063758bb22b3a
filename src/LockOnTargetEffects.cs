using UnityEngine;

/// <summary>
/// The lock-on marker; LockOnTarget sets Counter to 1 when a lock is made, and the marker closes
/// in on the target from twice its size as Counter runs down to 0 in a quarter of a second.
/// </summary>
public class LockOnTargetEffects : MonoBehaviour
{
    public float Counter;

    void Update()
    {
        Counter = Mathf.Max(0, Counter - Time.deltaTime * 4);
        transform.localScale = Vector3.one * (1 + Counter);
    }
}
