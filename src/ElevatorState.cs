/// <summary>
/// CLOSED comes first: an elevator starts shut, waiting for a call.
/// </summary>
public enum ElevatorState
{
    CLOSED,
    CALLING,
    OPENING,
    OPEN,
    CLOSING
}
