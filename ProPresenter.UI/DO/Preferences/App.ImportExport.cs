/*
 * Keeps the import and export preferences: the image export format and folder, whether media is
 * included, how imported text is broken into slides, the reflow view's rows and zoom, and the
 * chosen import template. Every setter passes SetValue's changed flag to SaveImportExportSetting.
 * As a result, the settings file is rewritten only when a value really changed, and only for the
 * shared Settings instance.
 */
using System;
using ProPresenter.DO.Export;
using ProPresenter.DO.Import;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private ImageExportExtension _exportImageExtension = ImageExportExtension.JPEG;
        /// <summary>
        /// Resolved when the instance is built, to the current user's Pictures folder.
        /// </summary>
        private string _exportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        private bool _exportIncludeMedia = true;
        private BreakMode _breakMode = BreakMode.DoubleLine;
        private int _linesPerSlide = 2;
        private string _customDelimiter;
        /// <summary>
        /// Guid.Empty until a template is chosen.
        /// </summary>
        private Guid _selectedImportTemplateID;
        private int _reflowRowCapacity = 4;
        private double _reflowTextZoomLevel = 1.0;
        /// <summary>
        /// Null until the user locates a viewer.
        /// </summary>
        private string _pptViewerInstallPath;

        public ImageExportExtension ExportImageExtension
        {
            get => _exportImageExtension;
            set => SaveImportExportSetting(SetValue(ref _exportImageExtension, value, nameof(ExportImageExtension)));
        }

        public string ExportDirectory
        {
            get => _exportDirectory;
            set => SaveImportExportSetting(SetValue(ref _exportDirectory, value, nameof(ExportDirectory)));
        }

        public bool ExportIncludeMedia
        {
            get => _exportIncludeMedia;
            set => SaveImportExportSetting(SetValue(ref _exportIncludeMedia, value, nameof(ExportIncludeMedia)));
        }

        /// <summary>How imported text is split into slides.</summary>
        public BreakMode BreakMode
        {
            get => _breakMode;
            set => SaveImportExportSetting(SetValue(ref _breakMode, value, nameof(BreakMode)));
        }

        public int LinesPerSlide
        {
            get => _linesPerSlide;
            set => SaveImportExportSetting(SetValue(ref _linesPerSlide, value, nameof(LinesPerSlide)));
        }

        public string CustomDelimiter
        {
            get => _customDelimiter;
            set => SaveImportExportSetting(SetValue(ref _customDelimiter, value, nameof(CustomDelimiter)));
        }

        public Guid SelectedImportTemplateID
        {
            get => _selectedImportTemplateID;
            set => SaveImportExportSetting(SetValue(ref _selectedImportTemplateID, value, nameof(SelectedImportTemplateID)));
        }

        public int ReflowRowCapacity
        {
            get => _reflowRowCapacity;
            set => SaveImportExportSetting(SetValue(ref _reflowRowCapacity, value, nameof(ReflowRowCapacity)));
        }

        public double ReflowTextZoomLevel
        {
            get => _reflowTextZoomLevel;
            set => SaveImportExportSetting(SetValue(ref _reflowTextZoomLevel, value, nameof(ReflowTextZoomLevel)));
        }

        /// <summary>Where the PowerPoint viewer the user located is installed.</summary>
        public string PPTViewerInstallPath
        {
            get => _pptViewerInstallPath;
            set => SaveImportExportSetting(SetValue(ref _pptViewerInstallPath, value, nameof(PPTViewerInstallPath)));
        }

        /// <summary>
        /// Takes the result of SetValue rather than calling it, so each setter stays a single
        /// expression and still saves only on a real change.
        /// </summary>
        private void SaveImportExportSetting(bool changed)
        {
            // Only the static Settings instance writes the file; while Load is still building it,
            // Settings is null, so values applied during loading trigger no write.
            if (changed && ReferenceEquals(this, Settings))
            {
                UpdateSettingsFile();
            }
        }
    }
}
