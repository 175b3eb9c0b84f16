using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ProPresenter.DO.CCLI
{
    /// <summary>The songs shown, for the CCLI report.</summary>
    public class CCLIReportCollection : ObservableCollection<CCLIReportEntry>
    {
        /// <summary>Writes the report as tab-separated lines, one song each, under a header.</summary>
        public void Export(string fileName)
        {
            File.WriteAllLines(fileName, this.Select(e => $"{e.Title}\t{e.Author}\t{e.Copyright}\t{e.Count}\t{e.LastUsed:yyyy-MM-dd}")
                .Prepend("Title\tAuthor\tCopyright\tTimes used\tLast used"));
        }
    }
}
