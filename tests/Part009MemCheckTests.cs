using Xunit;

/// <summary>
/// Part 009: iosMemCheck, the memory figures MemoryHelper (037) logs on a low-memory warning. The
/// first commit's build answers for no device: both figures are 0.
/// </summary>
public class Part009MemCheckTests
{
    [Fact]
    public void TheMemoryFiguresOfTheManagedBuildAreZero()
    {
        Assert.Equal(0, iosMemCheck.Report_memory());
        Assert.Equal(0, iosMemCheck.GetAvailableMemory());
    }
}
