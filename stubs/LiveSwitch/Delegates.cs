// Stand-in for LiveSwitch's callback delegate (Action1) and its Invoker.
namespace FM.LiveSwitch
{
    public delegate void Action1<T>(T p);

    /// <summary>LiveSwitch's helper for running actions; the project only names it.</summary>
    public static class Invoker
    {
    }
}
