// Stand-in for LiveSwitch's debug log provider: writes LiveSwitch's messages to Unity's console.
using FM.LiveSwitch.Unity;

namespace FM.LiveSwitch
{
    public class DebugLogProvider : LogProvider
    {
        public DebugLogProvider(LogLevel level)
            : base(level)
        {
        }

        protected internal override void DoLog(LogLevel level, string message)
        {
            UnityConsole.Write(level, message);
        }
    }
}
