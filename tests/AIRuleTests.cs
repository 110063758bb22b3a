/*
 * Each test builds a small behavior tree inside a test AIController subclass and drives the engine
 * loop a frame, or a set time, at a time. It then reads back which one-letter DebugMessage actions
 * ran, and in what order. The scene comes from TestScene.Scene, with the player a known distance
 * along +z from an enemy body at the origin, so distance and line-of-sight conditions have a fixed
 * answer. Only one-character log entries are compared, so other engine messages do not change the
 * result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the enemy trees rest on, shown with trees of real actions: DebugMessage writes a
// letter to the log when it runs.
public class AIRuleTests
{
    /// <summary>
    /// Runs whatever tree the test stored in Tree. Make assigns Tree only after AddComponent
    /// returns, so the controller has to call BuildBehaviorTree later than that, or Tree would
    /// still be null.
    /// </summary>
    class Brain : AIController
    {
        public System.Action<Routine> Tree;
        public override void BuildBehaviorTree(Routine root) { Tree(root); }
    }

    /// <summary>
    /// Places the player distance units along +z from an enemy Character at the origin on the
    /// Targets layer, then attaches a Brain that will build the given tree. The default of 10 is
    /// the distance the CheckDistance cases below are measured against.
    /// </summary>
    static Brain Make(System.Action<Routine> tree, float distance = 10)
    {
        Player p = TestScene.Scene();
        p.transform.position = new Vector3(0, 0, distance);
        Character body = TestScene.MakeCharacter<Character>("Enemy", Vector3.zero, TestScene.Targets);
        Brain ai = body.gameObject.AddComponent<Brain>();
        ai.Tree = tree;
        return ai;
    }

    static DebugMessage Say(string text) => new DebugMessage(text);
    /// <summary>
    /// Keeps only the one-character messages, which are the letters the DebugMessage actions write,
    /// joined by spaces in the order they ran.
    /// </summary>
    static string Log() => string.Join(" ", Debug.Messages.Where(m => m.Length == 1));

    [Theory]
    [InlineData(RoutineType.SEQUENCE)]
    [InlineData(RoutineType.ITERATOR)]
    public void SequenceAndIterator_RunChildrenInTurn_SkipOnesWhoseConditionsFail_ThenStartOver(RoutineType type)
    {
        Make(root =>
        {
            var r = new Routine(type);
            root.Add(r);
            r.Add(Say("a"));
            r.Add(new Timer(0.09f));
            // CheckDistance(50, -1) needs at least 50 units, but the player is 10 away, so b is
            // skipped on every pass.
            r.Add(Say("b"), new CheckDistance(50, -1));
            r.Add(Say("c"));
        });
        // The first frame runs a and then waits in the 0.09 s Timer.
        EngineLoop.Step();
        Assert.Equal("a", Log());
        // Once the timer is done, b is skipped for its failed condition, c runs, and the routine
        // starts over at a, which reaches the timer again. Both routine types give "a c a".
        EngineLoop.Run(0.1f);
        Assert.Equal("a c a", Log());
    }

    [Fact]
    public void Selector_RunsTheFirstChildWhoseConditionsHold_UntilItIsDoneOrTheyFail()
    {
        Brain ai = Make(root =>
        {
            var s = new Routine(RoutineType.SELECTOR);
            var waiting = new Routine(RoutineType.SEQUENCE);
            root.Add(s);
            // The waiting branch is chosen while the controller's state is UNTRIGGERED. Its 5 s
            // Timer keeps it running past the 1 s below, so a is logged once and b not at all.
            s.Add(waiting, new ConditionTrigger(TriggerState.UNTRIGGERED));
            s.Add(Say("b"));
            waiting.Add(Say("a"));
            waiting.Add(new Timer(5));
        });
        EngineLoop.Run(1f);
        Assert.Equal("a", Log());
        // Changing the state makes the running child's condition fail, so the selector drops it in
        // mid-timer and falls through to b, which is logged on each of two frames in the following
        // 0.06 s.
        ai.State = TriggerState.TRIGGERED;
        EngineLoop.Run(0.06f);
        Assert.Equal("a b b", Log());
    }

    [Fact]
    public void Paralell_RunsAllChildrenEachFrame_ForAsLongAsItsTimerCondition()
    {
        Make(root =>
        {
            var seq = new Routine(RoutineType.SEQUENCE);
            var both = new Routine(RoutineType.PARALELL);
            root.Add(seq);
            // TimerCondition(0.05) holds the parallel routine for 0.05 s. In each of its frames
            // both a and b run, three times within the 0.08 s, and then the sequence moves on to
            // c.
            seq.Add(both, new TimerCondition(0.05f));
            seq.Add(Say("c"));
            both.Add(Say("a"));
            both.Add(Say("b"));
        });
        EngineLoop.Run(0.08f);
        Assert.Equal("a b a b a b c", Log());
    }

    [Theory]
    [InlineData(-1, -1, true)]
    [InlineData(-1, 12, true)]
    [InlineData(-1, 8, false)]
    [InlineData(8, -1, true)]
    [InlineData(12, -1, false)]
    [InlineData(8, 12, true)]
    public void CheckDistance_HoldsBetweenItsBounds_MinusOneLeavesASideOpen(float min, float max, bool holds)
    {
        // The player is 10 away. (-1,12) and (8,12) hold because 10 lies inside them, (-1,8) fails
        // because 10 exceeds the maximum of 8, (12,-1) fails because 10 is under the minimum of
        // 12, and (-1,-1) holds with both sides open.
        Make(root => root.Add(Say("x"), new CheckDistance(min, max)));
        EngineLoop.Step();
        Assert.Equal(holds, Log() == "x");
    }

    [Theory]
    [InlineData(-1, true)]
    [InlineData(TestScene.Solid, false)]
    [InlineData(0, true)]
    public void LineOfSight_IsBlockedOnlyByAWallOnTheSolidLayers(int wallLayer, bool sees)
    {
        Make(root => root.Add(Say("x"), new CheckLineOfSight()));
        // A wallLayer of -1 means no wall. Otherwise a 4x4x1 box at z 5 stands halfway between the
        // enemy at z 0 and the player at z 10. It blocks the view on the Solid layer but not on
        // layer 0.
        if (wallLayer >= 0) TestScene.Box(new Vector3(0, 1, 5), new Vector3(4, 4, 1), wallLayer);
        EngineLoop.Step();
        Assert.Equal(sees, Log() == "x");
    }

    [Fact]
    public void ABossWithACutscene_StaysWhenDestroyed_ItsControllerDyingAndStill()
    {
        Brain ai = Make(root => root.Add(Say("x")));
        Character boss = ai.GetComponent<Character>();
        // With a cutscene set, the fatal 20-point hit below has to leave the boss object in place,
        // switch the cutscene object on and put the controller into DYING.
        boss.isBoss = boss.hasCutscene = true;
        boss.CutsceneObject = new GameObject("Cutscene").AddComponent<Cutscene>();
        boss.CutsceneObject.gameObject.SetActive(false);
        EngineLoop.Step();
        var hit = new GameObject("Hit").AddComponent<Damager>();
        hit.Damage = 20;
        boss.TakeDamage(hit);
        EngineLoop.Run(0.1f);
        Assert.True(boss != null && boss.CutsceneObject.gameObject.activeSelf);
        Assert.Equal(AIController.STATE.DYING, ai.State);
        // Only the letter from the frame before the hit may appear in the log.
        Assert.Equal("x", Log());
    }
}
