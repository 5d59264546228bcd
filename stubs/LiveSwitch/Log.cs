// Stand-in for LiveSwitch's logging: Log hands each message to the registered providers whose level
// lets it through.
using System.Collections.Generic;

namespace FM.LiveSwitch
{
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        None
    }

    public abstract class LogProvider
    {
        protected LogProvider(LogLevel level)
        {
            Level = level;
        }

        /// <summary>Messages below this level are not written.</summary>
        public LogLevel Level { get; set; }

        protected internal abstract void DoLog(LogLevel level, string message);
    }

    public static class Log
    {
        private static readonly List<LogProvider> s_Providers = new List<LogProvider>();

        public static void RegisterProvider(LogProvider provider)
        {
            lock (s_Providers)
            {
                if (!s_Providers.Contains(provider))
                {
                    s_Providers.Add(provider);
                }
            }
        }

        /// <summary>False when the provider was not registered.</summary>
        public static bool UnregisterProvider(LogProvider provider)
        {
            lock (s_Providers)
            {
                return s_Providers.Remove(provider);
            }
        }

        internal static void Write(LogLevel level, string message)
        {
            LogProvider[] providers;
            lock (s_Providers)
            {
                providers = s_Providers.ToArray();
            }
            foreach (LogProvider provider in providers)
            {
                if (level >= provider.Level && level != LogLevel.None)
                {
                    provider.DoLog(level, message);
                }
            }
        }
    }
}
