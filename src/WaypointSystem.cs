using UnityEngine;

/// <summary>
/// The world positions a MovingPlatform travels between.
/// </summary>
public class WaypointSystem : MonoBehaviour
{
    public Vector3[] WaypointPositions;
}
