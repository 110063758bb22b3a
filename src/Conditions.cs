using UnityEngine;

/// <summary>
/// A test on a tree entry. Reset is called when the entry starts and Check every frame it runs;
/// controller is the AIController running the tree.
/// </summary>
public abstract class Condition
{
    public AIController controller;

    public abstract bool Check();

    public virtual void Reset()
    {

    }
}

/// <summary>
/// Passes while the controller's State is the given one.
/// </summary>
public class ConditionTrigger : Condition
{
    TriggerState state;

    public ConditionTrigger(TriggerState state)
    {
        this.state = state;
    }

    public override bool Check()
    {
        return controller.State == state;
    }
}

/// <summary>
/// Passes while the distance to the target is between min and max, inclusive; -1 leaves that
/// side open.
/// </summary>
public class CheckDistance : Condition
{
    float min;
    float max;

    public CheckDistance(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public override bool Check()
    {
        float distance = Vector3.Distance(controller.transform.position, controller.target.position);
        return (min == -1 || distance >= min) && (max == -1 || distance <= max);
    }
}

/// <summary>
/// Passes while nothing on the character's SolidLayers lies between its centre and its target's.
/// </summary>
public class CheckLineOfSight : Condition
{
    public override bool Check()
    {
        Character character = controller.GetComponent<Character>();
        ObjectBase other = controller.target.GetComponent<ObjectBase>();
        Vector3 from = controller.transform.position + character.GetCenterOffset();
        Vector3 to = controller.target.position + (other != null ? other.GetCenterOffset() : Vector3.zero);
        return !Physics.Linecast(from, to, character.SolidLayers);
    }
}

/// <summary>
/// Passes for the given number of seconds after its entry starts.
/// </summary>
public class TimerCondition : Condition
{
    float seconds;
    float startTime;

    public TimerCondition(float seconds)
    {
        this.seconds = seconds;
    }

    public override bool Check()
    {
        return Time.time - startTime < seconds;
    }

    public override void Reset()
    {
        startTime = Time.time;
    }
}

/// <summary>
/// Passes when whether a collider on the layers lies within distance and inside the cone ahead
/// (the cosine of its angle to the character's forward above angle) equals the flag. Without
/// angle and distance the character's targetting angleRange and maxDistance are used.
/// </summary>
public class CheckInCone : Condition
{
    LayerMask layers;
    float angle = -1;
    float distance = -1;
    bool flag;

    public CheckInCone(LayerMask layers, bool flag)
    {
        this.layers = layers;
        this.flag = flag;
    }

    public CheckInCone(LayerMask layers, float angle, float distance, bool flag)
    {
        this.layers = layers;
        this.angle = angle;
        this.distance = distance;
        this.flag = flag;
    }

    public override bool Check()
    {
        Character character = controller.GetComponent<Character>();
        Transform self = controller.transform;
        float range = distance == -1 ? character.maxDistance : distance;
        float cosine = angle == -1 ? character.angleRange : angle;
        foreach (Collider c in Physics.OverlapSphere(self.position, range, layers))
        {
            if (Vector3.Dot((c.transform.position - self.position).normalized, self.forward) > cosine)
            {
                return flag;
            }
        }
        return !flag;
    }
}

/// <summary>
/// Passes when whether the character has just hit a wall (Character.JustHitWall) equals the
/// flag.
/// </summary>
public class CheckHitWall : Condition
{
    bool flag;

    public CheckHitWall(bool flag)
    {
        this.flag = flag;
    }

    public override bool Check()
    {
        return (controller.GetComponent<Character>().JustHitWall > 0) == flag;
    }
}
