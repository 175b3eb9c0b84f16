/*
 * Holds the secondary translations as an observable list, keeps the primary translation in its own
 * property outside the list, and funnels property changes of the primary and every listed
 * translation into one TranslationPropertyChanged event. Handlers are attached when a translation
 * enters the list or becomes primary, and detached when it leaves or is replaced. Removing by
 * abbreviation drops the matching secondary entries and, if the primary matched, switches the
 * primary to the replacement after dropping any secondary copy of it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Bibles
{
    /// <summary>The translations shown besides the primary one; PrimaryTranslation is kept apart.</summary>
    public class BibleTranslationCollection : ObservableCollection<BibleTranslation>
    {
        private BibleTranslation _primaryTranslation;

        public BibleTranslationCollection()
        {
            // Goes through the setter so the first primary is hooked to the change event from the
            // start.
            PrimaryTranslation = new BibleTranslation();
            CollectionChanged += OnCollectionChanged;
        }

        /// <summary>Raised when a property of any translation, the primary one too, changes; the sender is the translation.</summary>
        public event PropertyChangedEventHandler TranslationPropertyChanged;

        [JsonIgnore]
        public BibleTranslation PrimaryTranslation
        {
            get => _primaryTranslation;
            set
            {
                if (_primaryTranslation != null)
                {
                    _primaryTranslation.PropertyChanged -= OnTranslationPropertyChanged;
                }
                // A null value is swapped for a fresh empty translation, so the getter never
                // returns null.
                _primaryTranslation = value ?? new BibleTranslation();
                _primaryTranslation.PropertyChanged += OnTranslationPropertyChanged;
            }
        }

        /// <summary>The primary translation, then the others.</summary>
        [JsonIgnore]
        public IEnumerable<BibleTranslation> All => new[] { PrimaryTranslation }.Concat(this).ToList();

        public void AddBibleTranslation(BibleBase bible)
        {
            Add(new BibleTranslation { Abbreviation = bible.TrackingAbbreviation });
        }

        public void RemoveBibleTranslation(BibleTranslation translation)
        {
            Remove(translation);
        }

        /// <summary>Removes the translations of a Bible no longer loaded; the primary one takes the replacement Bible.</summary>
        public void RemoveBibleTranslation(string abbreviation, string replacementAbbreviation)
        {
            bool matches(BibleTranslation t, string a) => string.Equals(t.Abbreviation, a, StringComparison.OrdinalIgnoreCase);
            // Matches are copied to a list first, since removing items while enumerating the
            // collection itself would throw.
            this.Where(t => matches(t, abbreviation)).ToList().ForEach(t => Remove(t));
            if (matches(PrimaryTranslation, abbreviation))
            {
                // Keeps the replacement from appearing twice, as primary and as a secondary entry.
                this.Where(t => matches(t, replacementAbbreviation)).ToList().ForEach(t => Remove(t));
                PrimaryTranslation.Abbreviation = replacementAbbreviation;
            }
        }

        /// <summary>The elements of the slide that can take text.</summary>
        public IEnumerable<ClosedBezierPath> GetAvailableElements(CustomSlide slide)
        {
            return slide?.Elements.OfType<ClosedBezierPath>() ?? Enumerable.Empty<ClosedBezierPath>();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.Cast<BibleTranslation>().ToList().ForEach(t => t.PropertyChanged -= OnTranslationPropertyChanged);
            e.NewItems?.Cast<BibleTranslation>().ToList().ForEach(t => t.PropertyChanged += OnTranslationPropertyChanged);
        }

        private void OnTranslationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender passed on is the translation that changed, not this collection.
            TranslationPropertyChanged?.Invoke(sender, e);
        }
    }
}
