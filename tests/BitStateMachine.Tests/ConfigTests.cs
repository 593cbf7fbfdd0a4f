/*
 * Checks which lines of the status, command and settings files loadConfig turns into names, that a
 * later load replaces an earlier one, and that a missing file makes a load fail and keeps what was
 * loaded.
 */
using FiniteStateMachine;

namespace BitStateMachineTests;

public class ConfigTests
{
    [Fact]
    public void LoadConfigTakesTheValidNamesAndTheStartAndEnd()
    {
        using var machine = new BitStateMachine();
        Assert.True(Configs.Load(machine));
        // broken = 300, abort = 256 and just a line, which has no equals sign, are dropped; the #
        // comment after running does not spoil its value.
        Assert.Equal(new[] { "done", "idle", "running", "waiting" }, machine.StatusColl.OrderBy(n => n));
        Assert.Equal(new[] { "finish", "go", "pause", "resume" }, machine.CommandColl.OrderBy(n => n));
        Assert.Equal("idle", machine.getStatusTag(0));
        Assert.Equal("running", machine.getStatusTag(1));
        Assert.Equal("waiting", machine.getStatusTag(2));
        Assert.Equal("done", machine.getStatusTag(3));
        Assert.False(machine.terminated());
        // One missing file of the three makes loadConfig return false.
        Assert.False(machine.loadConfig(Configs.Write("statuses.conf", Configs.Statuses), "/nonexistent/commands.conf", Configs.Write("settings.conf", Configs.Settings)));
    }

    [Fact]
    public void LinesAreTrimmedSplitAtTheFirstEqualsAndTheLastValueWins()
    {
        using var machine = new BitStateMachine();
        Assert.True(Configs.Load(machine, "\t a b \t= 4 \r\nx = 1\nx = 2\ny = 1 = 2\nz = 3x\nw = -1\nv =\n#u = 5\nt = 007\n"));
        // y splits at its first equals into the value 1 = 2, which, like 3x, -1, an empty value
        // and the commented u line, gives no number.
        Assert.Equal(new[] { "a b", "t", "x" }, machine.StatusColl.OrderBy(n => n));
        Assert.Equal("a b", machine.getStatusTag(4));
        Assert.Equal("x", machine.getStatusTag(2));
        Assert.Equal("t", machine.getStatusTag(7));
        // x = 2 overrode x = 1, leaving index 1 unnamed.
        Assert.Equal("", machine.getStatusTag(1));
    }

    [Fact]
    public void ASecondLoadReplacesTheFirstAndAFailedOneKeepsIt()
    {
        using var machine = new BitStateMachine();
        Assert.True(Configs.Load(machine));
        Assert.True(Configs.Load(machine, "open = 5\nshut = 6\n", "push = 9\n", "start = open\nend = shut\n"));
        Assert.Equal(new[] { "open", "shut" }, machine.StatusColl.OrderBy(n => n));
        Assert.Equal(new[] { "push" }, machine.CommandColl);
        Assert.False(machine.addStep("idle", new[] { "go" }, "running", false));
        Assert.True(machine.addStep("open", new[] { "push" }, "shut", false));
        // This load fails, so the last good names and the step added from open stay, and push
        // still takes start open to end shut.
        Assert.False(machine.loadConfig("/nonexistent/statuses.conf", "/nonexistent/commands.conf", "/nonexistent/settings.conf"));
        Assert.Equal(new[] { "open", "shut" }, machine.StatusColl.OrderBy(n => n));
        Assert.True(machine.step("push", false));
        Assert.True(machine.terminated());
    }

    [Fact]
    public void ManyNamesInAnyOrderAreAllFound()
    {
        // Ascending, descending and interleaved inserts make the tree rotate both ways.
        var names = Enumerable.Range(0, 256).Select(i => $"s{(i * 37) % 256:D3}").ToList();
        // 37 is odd, so i * 37 mod 256 hits each of 0 to 255 once, i = 7 giving s003; reversing
        // the first 64 adds a descending run.
        names.Reverse(0, 64);
        using var machine = new BitStateMachine();
        string statuses = string.Join("\n", names.Select(n => $"{n} = {int.Parse(n[1..])}"));
        string commands = string.Join("\n", names.Select(n => $"c{n} = {int.Parse(n[1..])}"));
        Assert.True(Configs.Load(machine, statuses, commands, "start = s000\nend = s255\n"));
        Assert.Equal(256, machine.StatusColl.Count);
        for (int i = 0; i < 256; i++)
        {
            Assert.Equal($"s{i:D3}", machine.getStatusTag(i));
            Assert.True(machine.addStep($"s{i:D3}", new[] { $"cs{i:D3}" }, $"s{(i + 1) % 256:D3}", false));
        }
        for (int i = 0; i < 255; i++)
        {
            Assert.True(machine.step($"cs{i:D3}", false));
        }
        Assert.True(machine.terminated());
    }
}
