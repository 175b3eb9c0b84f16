using ProPresenter.DO.Calendar;
using System.IO;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static EventCalendar _calendar;

        /// <summary>The calendar's events, in Calendar/Calendar.json under the base folder.</summary>
        public static EventCalendar Calendar => _calendar ??= new EventCalendar(Path.Combine(CommonPaths.Base, "Calendar", "Calendar.json"));
    }
}
