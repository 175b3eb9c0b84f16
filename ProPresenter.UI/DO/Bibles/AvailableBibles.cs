/*
 * Holds the store's Bible offers as free and purchased entries, rebuilt wholesale by Update and
 * searched by abbreviation without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Stubs.Services;

namespace ProPresenter.DO.Bibles
{
    /// <summary>The Bibles the store offers, free and for sale, as last refreshed.</summary>
    public class AvailableBibles : ObservableCollection<AvailableBibleBase>
    {
        public AvailableBibleBase GetAvailableBible(string abbreviation, bool purchased)
        {
            // The kind must match as well: with purchased true only AvailablePurchasedBible
            // entries are found. Returns null when nothing matches.
            return this.FirstOrDefault(b => (b is AvailablePurchasedBible) == purchased && string.Equals(b.TrackingAbbreviation, abbreviation, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsBibleAvailable(string abbreviation)
        {
            // Ignores the kind, so either a free or a purchased entry counts.
            return this.Any(b => string.Equals(b.TrackingAbbreviation, abbreviation, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Takes the store's lists, marking the Bibles installed.</summary>
        public void Update(IEnumerable<StoreBible> free, IEnumerable<StoreBible> purchased, Func<string, bool> isInstalled)
        {
            // The whole list is replaced each time: free entries first, then purchased ones.
            Clear();
            foreach (var bible in free)
            {
                // isInstalled is asked once per Bible, by its abbreviation.
                Add(new AvailableFreeBible { ID = bible.ID, Name = bible.Name, TrackingAbbreviation = bible.Abbreviation, Language = bible.Language, IsInstalled = isInstalled(bible.Abbreviation) });
            }
            foreach (var bible in purchased)
            {
                // IsActive copies the store's IsPaid flag.
                Add(new AvailablePurchasedBible { ID = bible.ID, Name = bible.Name, TrackingAbbreviation = bible.Abbreviation, Language = bible.Language, IsActive = bible.IsPaid, IsInstalled = isInstalled(bible.Abbreviation) });
            }
        }
    }
}
