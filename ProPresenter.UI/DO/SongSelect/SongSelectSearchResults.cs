/*
 * One page of results, as a list that starts empty rather than null.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.SongSelect
{
    /// <summary>One page of SongSelect results.</summary>
    public class SongSelectSearchResults
    {
        public List<SongSelectSearchResult> Items { get; set; } = new List<SongSelectSearchResult>();
    }
}
