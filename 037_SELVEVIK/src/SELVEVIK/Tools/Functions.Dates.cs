using System;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// The heading of a day in a message list: "Today", "Yesterday", else the date as
        /// dd/MM/yyyy.
        /// </summary>
        public static string GetDate(DateTime date)
        {
            DateTime today = DateTime.Now.Date;
            if (date.Date == today)
            {
                return "Today";
            }
            if (date.Date == today.AddDays(-1))
            {
                return "Yesterday";
            }
            return date.ToString("dd/MM/yyyy");
        }
    }
}
