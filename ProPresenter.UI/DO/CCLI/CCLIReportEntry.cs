/*
 * One song's line in the CCLI report; a new entry counts one use, stamped with the local time it
 * was created.
 */
using System;

namespace ProPresenter.DO.CCLI
{
    /// <summary>A song shown, for the CCLI report.</summary>
    public class CCLIReportEntry
    {
        public string Title { get; set; }

        public string Author { get; set; }

        public string Copyright { get; set; }

        public int Count { get; set; } = 1;

        public DateTime LastUsed { get; set; } = DateTime.Now;
    }
}
