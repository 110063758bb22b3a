using UnityEngine;

/// <summary>
/// The lock-on marker; LockOnTarget sets Counter to 1 when a lock is made.
/// </summary>
public class LockOnTargetEffects : MonoBehaviour
{
    public int Counter;
}
