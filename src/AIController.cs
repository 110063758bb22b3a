using UnityEngine;

/// <summary>
/// Where an enemy is in its fight. The trees switch branches on it; DYING is set when the enemy
/// is destroyed and stops its tree.
/// </summary>
public enum TriggerState
{
    UNTRIGGERED,
    TRIGGERING,
    TRIGGERED,
    UNTRIGGERING,
    DYING
}

/// <summary>
/// The brain beside an enemy's Character. On Start the subclass builds its behaviour tree once
/// under the root; every frame after that, while enabled and the game is not paused, the tree
/// runs one step and drives the Character. The root is a selector, started over each time it is
/// done.
/// </summary>
public class AIController : MonoBehaviour
{
    public static class STATE
    {
        public const TriggerState DYING = TriggerState.DYING;
    }

    // The player unless set in the inspector.
    public Transform target;
    public TriggerState State;
    protected Routine TriggerBehavior;
    private Routine root;

    void Start()
    {
        if (target == null)
        {
            target = Player.instance;
        }
        root = new Routine(RoutineType.SELECTOR);
        BuildBehaviorTree(root);
        root.Begin(this);
    }

    public virtual void BuildBehaviorTree(Routine root)
    {

    }

    void Update()
    {
        // A dying enemy stays still, so no branch can set its State back.
        if (!GameManager.Paused() && State != STATE.DYING && root.Run(this))
        {
            root.Begin(this);
        }
    }

    // Sent to the enemy's object when it is destroyed; a boss with a cutscene stays in the
    // scene, and BossGate opens on this state.
    void Destruction()
    {
        State = STATE.DYING;
    }
}
