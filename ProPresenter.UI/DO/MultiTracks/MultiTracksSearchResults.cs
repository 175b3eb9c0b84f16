/*
 * Items starts as an empty list, so a fresh page has a list to read.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.MultiTracks
{
    /// <summary>One page of MultiTracks results.</summary>
    public class MultiTracksSearchResults
    {
        public List<MultiTracksSearchResult> Items { get; set; } = new List<MultiTracksSearchResult>();
    }
}
