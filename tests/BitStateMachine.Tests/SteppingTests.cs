/*
 * Drives a configured machine with step and records each move through the Stepped event, checking
 * that only matching steps move it, how exact and multi-command steps respond, and that reset
 * leaves it terminated.
 */
using FiniteStateMachine;

namespace BitStateMachineTests;

public class SteppingTests
{
    private static List<string> Record(BitStateMachine machine)
    {
        var moves = new List<string>();
        // Each move is kept as source->target by tag, so a test can compare the whole path at
        // once.
        machine.Stepped += (sender, e) => moves.Add($"{e.sourceTag}->{e.targetTag}");
        return moves;
    }

    [Fact]
    public void StepsRunFromStartToEnd()
    {
        using var machine = Configs.Loaded();
        var moves = Record(machine);
        Assert.True(machine.step("go", false));
        Assert.True(machine.step("pause", false));
        // waiting is not the end status done, so the run is not over yet.
        Assert.False(machine.terminated());
        Assert.True(machine.step("resume", false));
        Assert.True(machine.step("finish", false));
        Assert.Equal(new[] { "idle->running", "running->waiting", "waiting->running", "running->done" }, moves);
        Assert.True(machine.terminated());
    }

    [Fact]
    public void UnknownOrUnmatchedCommandsMoveNothing()
    {
        using var machine = Configs.Loaded();
        var moves = Record(machine);
        // fly is no command, idle has no step on finish, and abort was dropped at load.
        Assert.False(machine.step("fly", false));
        Assert.False(machine.step("finish", false));
        Assert.False(machine.step("abort", false));
        Assert.Empty(moves);
        Assert.True(machine.step("go", false));
        Assert.Equal(new[] { "idle->running" }, moves);
    }

    [Fact]
    public void AnExactStepNeedsExactlyItsCommands()
    {
        using var machine = Configs.Loaded();
        Assert.True(machine.addStep("idle", new[] { "pause", "resume" }, "done", true));
        var moves = Record(machine);
        // The exact step needs both pause and resume: pause alone returns false and moves nothing,
        // and the move comes with resume.
        Assert.False(machine.step("pause", false));
        Assert.True(machine.step("resume", false));
        Assert.Equal(new[] { "idle->done" }, moves);

        Assert.True(Configs.Load(machine));
        Assert.True(machine.addStep("idle", new[] { "pause", "resume" }, "done", true));
        Assert.False(machine.step("pause", false));
        // After the reload the same pause then resume fails when resume is passed true, and
        // neither finish nor a fresh pause moves idle either.
        Assert.False(machine.step("resume", true));
        Assert.False(machine.step("finish", false));
        Assert.False(machine.step("pause", false));
        Assert.Single(moves);
        Assert.False(machine.terminated());
    }

    [Fact]
    public void AStepOnSeveralCommandsTakesAnyOfThem()
    {
        using var machine = Configs.Loaded();
        Assert.True(machine.addStep("idle", new[] { "pause", "finish" }, "done", false));
        Assert.True(machine.step("finish", true));
        Assert.True(machine.terminated());
    }

    [Fact]
    public void AfterResetNothingMoves()
    {
        using var machine = Configs.Loaded();
        var moves = Record(machine);
        machine.reset();
        // reset leaves the machine terminated as a new one is, so even go from the former start
        // fails.
        Assert.False(machine.step("go", false));
        Assert.True(machine.terminated());
        Assert.Empty(moves);
    }
}
