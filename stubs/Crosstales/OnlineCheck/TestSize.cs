// Stand-in for Crosstales OnlineCheck's speed test sizes.
namespace Crosstales.OnlineCheck.Tool.SpeedTest.Model.Enum
{
    public enum TestSize
    {
        Small,
        Medium,
        Large
    }
}
