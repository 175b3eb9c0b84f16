/*
 * Holds the Bible panel and search preferences. Its plain auto-properties never write the file.
 * PrimaryTranslation lives inside BibleSearchTranslations, and the collection setter carries it
 * over, so the primary survives a replaced collection.
 */
using System;
using System.IO;
using ProPresenter.DO.Bibles;

namespace ProPresenter.DO.Preferences
{
    public partial class BibleSettings
    {
        private BibleTranslationCollection _bibleSearchTranslations = new BibleTranslationCollection();

        public int PanelRowCapacity { get; set; } = 3;

        public bool ShowVerseNumbers { get; set; } = true;

        public bool BreakOnNewVerse { get; set; } = true;

        public bool DisplayTranslation { get; set; } = true;

        public bool PreserveFontColor { get; set; } = true;

        public bool GroupMixedRangeVerses { get; set; }

        public bool DoNotShowAgainBreakOnVerse { get; set; }

        public ReferenceType ReferenceType { get; set; } = ReferenceType.OnFirstVerse;

        public string ReferenceText { get; set; } = string.Empty;

        public string SearchTargetBible { get; set; }

        public string SelectedImportLibraryName { get; set; }

        public Guid SelectedTemplateID { get; set; }

        /// <summary>The folder the Bible store (its stand-in) serves its Bibles from.</summary>
        public string BibleStoreFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "resources", "BibleStore");

        /// <summary>The translations shown besides the primary one.</summary>
        public BibleTranslationCollection BibleSearchTranslations
        {
            get => _bibleSearchTranslations;
            set
            {
                // Carries the current primary onto the incoming collection before swapping, so
                // replacing the list of extra translations keeps the primary; a null value throws
                // NullReferenceException here.
                value.PrimaryTranslation = _bibleSearchTranslations.PrimaryTranslation;
                _bibleSearchTranslations = value;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the current collection, so the primary is not
        /// stored on its own.
        /// </summary>
        public BibleTranslation PrimaryTranslation
        {
            get => _bibleSearchTranslations.PrimaryTranslation;
            set => _bibleSearchTranslations.PrimaryTranslation = value;
        }
    }
}
