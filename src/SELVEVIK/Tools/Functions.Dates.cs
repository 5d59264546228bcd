using System;
using System.Globalization;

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

        /// <summary>
        /// The date as text to store (PlayerPrefs): the round-trip form, the same on every
        /// machine, which DateTime.Parse reads back.
        /// </summary>
        public static string DateToString(DateTime date)
        {
            return date.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
