using FiniteStateMachine;

// A document's way from draft to published, driven by commands.
string folder = AppContext.BaseDirectory;
using var machine = new BitStateMachine();
if (!machine.loadConfig(Path.Combine(folder, "statuses.conf"), Path.Combine(folder, "commands.conf"), Path.Combine(folder, "settings.conf")))
{
    Console.Error.WriteLine("The configuration files cannot be read.");
    return 1;
}
Console.WriteLine($"Statuses: {string.Join(", ", machine.StatusColl)}; commands: {string.Join(", ", machine.CommandColl)}");

machine.addStep("draft", new[] { "submit" }, "review", false);
machine.addStep("review", new[] { "reject" }, "draft", false);
machine.addStep("review", new[] { "approve" }, "approved", false);
// Publishing needs exactly the signature and the publish command, given one after the other.
machine.addStep("approved", new[] { "sign", "publish" }, "published", true);

machine.Stepped += (sender, e) => Console.WriteLine($"  moved: {e.sourceTag} -> {e.targetTag}");

// "reject" moves nothing from approved; the exact "sign" then forgets it, so "publish" completes
// the signature and publish pair.
var commands = new (string Name, bool Exact)[] { ("submit", false), ("reject", false), ("submit", false), ("approve", false), ("reject", false), ("sign", true), ("publish", false) };
foreach (var (name, exact) in commands)
{
    bool moved = machine.step(name, exact);
    Console.WriteLine($"{name}{(exact ? " (exact)" : "")}: moved {moved}, terminated {machine.terminated()}");
}
return 0;
