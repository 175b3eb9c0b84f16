/*
 * Backs the image-export UI. Extension, directory and include-media are read from and written to
 * App.Settings, while the export name lives only in the view-model. HookupSettings maps settings
 * property names to view-model properties, so a change in settings raises this object's
 * notifications. The export command seeds the name, shows the prompt bound to this view-model, and
 * on confirmation passes a trimmed, immutable settings snapshot to the interactor.
 */
using ProPresenter.DO;
using ProPresenter.DO.Export;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels;
using Pro.Common.Components;
using System;
using System.IO;

namespace ProPresenter.ViewModels
{
    public partial class ExportVM : LinkedNotifyPropertyChangedBase, IExportVM
    {
        private string _exportName;
        private readonly IExportImagesInteractor _exportImagesInteractor;
        private readonly IExportImagesPrompt _exportImagesPrompt;

        public ImageExportExtension ImageExportExtension
        {
            get
            {
                return App.Settings.ExportImageExtension;
            }
            set
            {
                App.Settings.ExportImageExtension = value;
            }
        }

        public string Directory
        {
            get
            {
                return App.Settings.ExportDirectory;
            }
            set
            {
                App.Settings.ExportDirectory = value;
            }
        }

        public string ExportName
        {
            get
            {
                return _exportName;
            }
            set
            {
                // Changing the name also raises FullFilePath, which is derived from it.
                SetValue(nameof(ExportName), ref _exportName, value, raiseLinkedValues: false, linkedProperties: new string[] { nameof(FullFilePath) });
            }
        }

        /// <summary>
        /// For example, directory "C:\Exports" and name "Show" give "C:\Exports\Show". Path.Combine
        /// throws if either value is null.
        /// </summary>
        public string FullFilePath => Path.Combine(Directory, ExportName);

        public bool IncludeMedia
        {
            get
            {
                return App.Settings.ExportIncludeMedia;
            }
            set
            {
                App.Settings.ExportIncludeMedia = value;
            }
        }

        public ExportVM()
        {
            HookupSettings();
        }

        /// <summary>
        /// this() runs first, so the settings links exist before the prompt is created. The default
        /// prompt binds to this instance.
        /// </summary>
        public ExportVM(IExportImagesInteractor exportImagesInteractor, IExportImagesPrompt exportImagesPrompt = null) : this()
        {
            _exportImagesInteractor = exportImagesInteractor;
            _exportImagesPrompt = exportImagesPrompt ?? new ExportImagesPrompt(this);
        }

        private void HookupSettings()
        {
            LinkProperties(nameof(App.Settings.ExportImageExtension), nameof(ImageExportExtension));
            // A directory change in settings raises both Directory and FullFilePath.
            LinkProperties(nameof(App.Settings.ExportDirectory), nameof(Directory), nameof(FullFilePath));
            LinkProperties(nameof(App.Settings.ExportIncludeMedia), nameof(IncludeMedia));
            App.Settings.PropertyChanged += RaiseLinkedValues;
        }

        private void OnExportToImagesCommand()
        {
            // Runs before the dialog opens, so the prompt shows the suggested name, which the user
            // can edit.
            ExportName = _exportImagesInteractor.GetInitialExportName();

            if (_exportImagesPrompt.Confirm())
            {
                // The values are trimmed only in the snapshot. FullFilePath still uses the
                // untrimmed values.
                var settings = new ExportImageSettings(ImageExportExtension, Directory?.Trim(), ExportName?.Trim(), IncludeMedia);
                _exportImagesInteractor.Execute(settings);
            }
        }
    }

    /// <summary>
    /// Fixed copy of the export choices, taken when the user confirms, so later settings changes do
    /// not alter a running export.
    /// </summary>
    internal class ExportImageSettings : IExportImageSettings
    {
        public ImageExportExtension ImageExportExtension { get; }

        public string Directory { get; }

        public string ExportName { get; }

        public bool IncludeMedia { get; }

        public ExportImageSettings(ImageExportExtension imageExportExtension, string directory, string exportName, bool includeMedia)
        {
            ImageExportExtension = imageExportExtension;
            Directory = directory;
            ExportName = exportName;
            IncludeMedia = includeMedia;
        }
    }
}
