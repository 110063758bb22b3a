using UnityEngine;

/// <summary>
/// A platform travelling between the points of its WaypointSystem at Speed units a second;
/// WaypointIndex is the point it is heading for.
/// </summary>
public class MovingPlatform : ObjectBase
{
    public WaypointSystem wp;
    public float Speed = 5;
    public int WaypointIndex;
}
