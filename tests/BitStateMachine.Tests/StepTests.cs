/*
 * Checks how addStep records steps per status and how the readers report their target index, exact
 * flag and count, that unknown names add nothing, and that clear wipes both steps and names.
 */
using FiniteStateMachine;

namespace BitStateMachineTests;

public class StepTests
{
    [Fact]
    public void AddStepAppendsInOrderAndClearEmptiesEveryEntry()
    {
        using var machine = new BitStateMachine();
        Assert.True(Configs.Load(machine));
        Assert.True(machine.addStep("running", new[] { "pause" }, "waiting", false));
        Assert.True(machine.addStep("running", new[] { "finish", "go" }, "done", true));
        Assert.True(machine.addStep("running", new[] { "go" }, "idle", false));
        Assert.True(machine.addStep("idle", new[] { "go" }, "running", false));
        Assert.Equal(3, machine.getCommandCount(1));
        Assert.Equal(1, machine.getCommandCount(0));
        // Steps on running keep their insertion order, and each target reads back as its status
        // index: waiting 2, done 3, idle 0.
        Assert.Equal(new[] { 2, 3, 0 }, Enumerable.Range(0, 3).Select(j => machine.getStepCommandNext(1, j)));
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(j => machine.getStepCommandExact(1, j)));
        Assert.Equal(1, machine.getStepCommandNext(0, 0));
        // Three steps leave only indexes 0 to 2.
        Assert.Throws<ArgumentOutOfRangeException>(() => machine.getStepCommandNext(1, 3));

        machine.clear();
        for (int i = 0; i < 256; i++)
        {
            Assert.Equal(0, machine.getCommandCount(i));
            // clear drops the loaded names too, not only the steps.
            Assert.Equal("", machine.getStatusTag(i));
        }
    }

    [Fact]
    public void UnknownNamesAddNothing()
    {
        using var machine = new BitStateMachine();
        Assert.True(Configs.Load(machine));
        Assert.False(machine.addStep("nowhere", new[] { "go" }, "running", false));
        Assert.False(machine.addStep("idle", new[] { "go" }, "nowhere", false));
        // One unknown command in the list is enough to reject the whole step.
        Assert.False(machine.addStep("idle", new[] { "go", "fly" }, "running", false));
        Assert.False(machine.addStep("idle", new[] { "abort" }, "running", false));
        // abort and broken were dropped at load for their out-of-range values, so they are unknown
        // here.
        Assert.False(machine.addStep("broken", new[] { "go" }, "running", false));
        Assert.Equal(0, machine.getCommandCount(0));
    }

    [Fact]
    public void ManyStepsKeepTheirOrderAsTheListGrows()
    {
        using var machine = new BitStateMachine();
        Assert.True(Configs.Load(machine));
        string[] targets = { "idle", "running", "waiting", "done" };
        for (int j = 0; j < 20; j++)
        {
            // The targets idle to done sit at indexes 0 to 3, so step j must lead to j % 4; j = 6,
            // for instance, points to waiting and is exact.
            Assert.True(machine.addStep("waiting", new[] { "go" }, targets[j % 4], j % 3 == 0));
        }
        Assert.Equal(20, machine.getCommandCount(2));
        for (int j = 0; j < 20; j++)
        {
            Assert.Equal(j % 4, machine.getStepCommandNext(2, j));
            Assert.Equal(j % 3 == 0, machine.getStepCommandExact(2, j));
        }
    }
}
