/*
 * Drives an elevator through states. Interacting starts CALLING for CallTime seconds, after which
 * the doors slide apart over half a second and the solid collider is switched off. EnterElevator,
 * sent by a trigger child when the player walks in, closes the doors over half a second. Once they
 * are closed, it moves the player to Target.
 */
using UnityEngine;

public class ElevatorOperation : InteractiveObject
{
    public Transform LeftDoor;
    public Transform RightDoor;
    public Vector3 LeftDoorStart;
    public Vector3 RightDoorStart;
    public Transform Target;

    public Transform SolidCollider;
    public AIController Enemy;
    public float CallTime;
    public ElevatorState State = 0;
    float DoorTimer = 0;
    float timer = 0;

    /// <summary>
    /// The door start positions are taken here, so the doors must be in their closed places at
    /// Start.
    /// </summary>
    public override void Start()
    {
        LeftDoorStart = LeftDoor.transform.position;
        RightDoorStart = RightDoor.transform.position;
        base.Start();
    }
    public override void Update()
    {
        switch (State)
        {
            case ElevatorState.CALLING:
                timer -= Time.deltaTime;
                if (timer <= 0f)
                {
                    State = ElevatorState.OPENING;
                    DoorTimer = 0.5f;
                }
                break;
            case ElevatorState.OPENING:
                DoorTimer -= Time.deltaTime;

                // DoorTimer*2 falls from 1 to 0 over 0.5 s, so the factor rises from 0 to 1. With
                // 0.25 s left, each door is halfway, 3 units out: the left door along its right
                // axis, the right door the other way.
                LeftDoor.transform.position = Vector3.Lerp(LeftDoorStart, LeftDoorStart + LeftDoor.right * 6, 1f-(DoorTimer * 2f));
                RightDoor.transform.position = Vector3.Lerp(RightDoorStart, RightDoorStart - RightDoor.right * 6, 1f - (DoorTimer * 2f));

                if (DoorTimer <= 0f)
                {
                    SolidCollider.gameObject.SetActive(false);
                    State = ElevatorState.OPEN;
                }
                break;
            case ElevatorState.CLOSING:
                {
                    DoorTimer -= Time.deltaTime;

                    // The factor DoorTimer*2 goes from 1 to 0, and Lerp clamps it. The doors move
                    // from fully open, 6 units out, back to their start.
                    LeftDoor.transform.position = Vector3.Lerp(LeftDoorStart, LeftDoorStart + LeftDoor.right * 6, (DoorTimer * 2f));
                    RightDoor.transform.position = Vector3.Lerp(RightDoorStart, RightDoorStart - RightDoor.right * 6, (DoorTimer * 2f));

                    if (DoorTimer <= 0f)
                    {
                        // The player is moved only after the doors have fully closed.
                        Player.instance.transform.position = Target.position;

                        State = ElevatorState.CLOSED;
                    }
                }
                break;
        }
    }
    public void EnterElevator()
    {
        State = ElevatorState.CLOSING;
        DoorTimer = 0.5f;

    }
    public override void OnInteract(Character character)
    {
        base.OnInteract(character);
        State = ElevatorState.CALLING;
        timer = CallTime;
    }
}
