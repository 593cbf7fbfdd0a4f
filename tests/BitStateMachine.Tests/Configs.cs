using FiniteStateMachine;

// All machines of a process share one Config (the names), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BitStateMachineTests;

/// <summary>Writes the three configuration files of a test and loads them.</summary>
internal static class Configs
{
    public const string Statuses = "# statuses\nidle = 0\nrunning = 1   # busy\n\nwaiting = 2\ndone = 3\nbroken = 300\njust a line\n";
    public const string Commands = "go = 0\npause = 1\nresume = 2\nfinish = 3\nabort = 256\n";
    public const string Settings = "start = idle\nend = done\n";

    public static string Write(string name, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), "bitfsm-tests", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
        return path;
    }

    public static bool Load(BitStateMachine machine, string statuses = Statuses, string commands = Commands, string settings = Settings)
    {
        return machine.loadConfig(Write("statuses.conf", statuses), Write("commands.conf", commands), Write("settings.conf", settings));
    }

    /// <summary>A loaded machine: idle -go-> running; running -pause-> waiting, -finish-> done;
    /// waiting -resume-> running.</summary>
    public static BitStateMachine Loaded()
    {
        var machine = new BitStateMachine();
        Assert.True(Load(machine));
        Assert.True(machine.addStep("idle", new[] { "go" }, "running", false));
        Assert.True(machine.addStep("running", new[] { "pause" }, "waiting", false));
        Assert.True(machine.addStep("running", new[] { "finish" }, "done", false));
        Assert.True(machine.addStep("waiting", new[] { "resume" }, "running", false));
        return machine;
    }
}
