/*
 * Checks a BitStateMachine before any configuration: its 256 empty status slots, the index range
 * checks on the readers, and that Dispose gives back the native memory.
 */
using FiniteStateMachine;

namespace BitStateMachineTests;

public class MachineTests
{
    [Fact]
    public void NewMachineIsEmptyAndDisposeFreesIt()
    {
        var machine = new BitStateMachine();
        Assert.Equal(256, machine.getStatusCount());
        Assert.Equal("", machine.getStatusTag(0));
        Assert.Equal(0, machine.getCommandCount(0));
        Assert.True(machine.terminated());
        machine.clear();
        machine.reset();
        Assert.True(machine.terminated());
        machine.Dispose();
        // After Dispose the collections can no longer be read, yet a second Dispose does not
        // throw.
        Assert.Throws<NullReferenceException>(() => machine.StatusColl);
        machine.Dispose();
    }

    [Fact]
    public void ReadersRefuseIndexesOutsideTheMachine()
    {
        using var machine = new BitStateMachine();
        Assert.Throws<ArgumentOutOfRangeException>(() => machine.getStatusTag(256));
        Assert.Throws<ArgumentOutOfRangeException>(() => machine.getStatusTag(-1));
        Assert.Throws<ArgumentOutOfRangeException>(() => machine.getCommandCount(-1));
        // Status 0 is in range but holds no steps, so step index 0 is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => machine.getStepCommandNext(0, 0));
        Assert.Throws<ArgumentOutOfRangeException>(() => machine.getStepCommandExact(256, 0));
        Assert.Equal(0, machine.getCommandCount(255));
    }

    [Fact]
    public void DisposedMachinesGiveTheirNativeMemoryBack()
    {
        // Each machine takes about 24 KiB of the 256 MiB below 2 GiB; without freeing, this many
        // would run the native memory out.
        for (int i = 0; i < 15000; i++)
        {
            // 15000 machines at about 24 KiB each come to roughly 350 MiB, more than the 256 MiB
            // available.
            new BitStateMachine().Dispose();
        }
    }
}
