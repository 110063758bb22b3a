using System.Collections.Generic;
using System.Linq;

public enum RoutineType
{
    SELECTOR,
    SEQUENCE,
    PARALELL,
    ITERATOR
}

/// <summary>
/// Anything a Routine can hold: a Routine or an action. Begin is called when its entry starts,
/// then Run once a frame until it returns true (done). A node runs only while its own conditions
/// and those it was added with hold.
/// </summary>
public abstract class BehaviorNode
{
    public List<Condition> conditions = new List<Condition>();

    public virtual void Begin(AIController ai)
    {

    }

    public abstract bool Run(AIController ai);
}

/// <summary>
/// A node of the behaviour tree holding children, each added with its own conditions.
/// SELECTOR runs the first child whose conditions hold until it is done or they fail, and is
/// then done. SEQUENCE and ITERATOR run their children one after another in the same way,
/// skipping a child whose conditions fail, and are done after the last. PARALELL runs all its
/// children every frame, starting each again once it is done, and is never done by itself: it
/// lasts while its conditions hold (e.g. a TimerCondition).
/// </summary>
public class Routine : BehaviorNode
{
    class Entry
    {
        public BehaviorNode node;
        public Condition[] conditions;
        public bool running;
    }

    private RoutineType type;
    private List<Entry> children = new List<Entry>();
    private int current;

    public Routine(RoutineType type)
    {
        this.type = type;
    }

    // The same node may be added more than once; each entry keeps its own conditions.
    public void Add(BehaviorNode child, params Condition[] conditions)
    {
        children.Add(new Entry { node = child, conditions = conditions });
    }

    public void AddCondition(Condition condition)
    {
        conditions.Add(condition);
    }

    public override void Begin(AIController ai)
    {
        current = 0;
        foreach (Entry e in children)
        {
            e.running = false;
        }
    }

    public override bool Run(AIController ai)
    {
        if (type == RoutineType.PARALELL)
        {
            foreach (Entry e in children)
            {
                e.running = (e.running || Enter(e, ai)) && Step(e, ai);
            }
            return false;
        }
        // A finished child hands on to the next in the same frame; each child is visited at most
        // once per frame.
        for (; current < children.Count; current++)
        {
            Entry e = children[current];
            if (!e.running && !Enter(e, ai))
            {
                continue;
            }
            e.running = Step(e, ai);
            if (e.running)
            {
                return false;
            }
            if (type == RoutineType.SELECTOR)
            {
                break;
            }
        }
        current = 0;
        return true;
    }

    // Starts an entry: its conditions are reset, and it begins only if they hold.
    bool Enter(Entry e, AIController ai)
    {
        foreach (Condition c in e.conditions.Concat(e.node.conditions))
        {
            c.controller = ai;
            c.Reset();
        }
        if (!Holds(e))
        {
            return false;
        }
        e.node.Begin(ai);
        return true;
    }

    // One frame of an entry; true while it is still running.
    bool Step(Entry e, AIController ai)
    {
        return Holds(e) && !e.node.Run(ai);
    }

    bool Holds(Entry e)
    {
        return e.conditions.Concat(e.node.conditions).All(c => c.Check());
    }
}
