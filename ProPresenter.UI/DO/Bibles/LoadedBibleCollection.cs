using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProPresenter.DO.Bibles
{
    /// <summary>The Bibles loaded from the program's Bible folder.</summary>
    public class LoadedBibleCollection : ObservableCollection<BibleBase>
    {
        /// <summary>The loaded Bible of the abbreviation (any case); null when none is.</summary>
        public BibleBase GetLoadedBible(string abbreviation)
        {
            return string.IsNullOrWhiteSpace(abbreviation) ? null : this.FirstOrDefault(b => string.Equals(b.TrackingAbbreviation, abbreviation, StringComparison.OrdinalIgnoreCase));
        }
    }
}
