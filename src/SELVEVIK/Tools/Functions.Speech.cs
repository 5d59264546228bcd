using System;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// Text to be spoken, with its #TOD mark replaced by the part of the day at this machine's
        /// hour: "morning" before noon, "afternoon" before six, else "evening".
        /// </summary>
        public static string ParseText(string text)
        {
            int hour = DateTime.Now.Hour;
            string timeOfDay = hour < 12 ? "morning" : hour < 18 ? "afternoon" : "evening";
            return (text ?? string.Empty).Replace("#TOD", timeOfDay);
        }
    }
}
