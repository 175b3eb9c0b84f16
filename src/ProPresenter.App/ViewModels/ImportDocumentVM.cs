/*
 * Runs the modal dialog that is shown when text documents are imported as presentations.
 * OnImportText is registered with ImportPrompt as its handler: it stamps the current break mode,
 * delimiter, lines per slide, template and size onto each incoming DocumentOptions, fills
 * Documents and SelectedDocuments, and blocks on ImportFileWindow.ShowDialog. Commands raised in
 * the dialog import one document through the supplied callback, import all of them, or abort.
 * Before importing, they write the chosen library and playlist into the shared ImportProcess and
 * set the flags that OnImportText returns through its out parameters once the dialog closes. Each
 * setting change is pushed to every selected document and saved to app settings as the next
 * default.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.UI.Import;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using AppSettings = ProPresenter.DO.Preferences.App;

namespace ProPresenter.ViewModels
{
    public class ImportDocumentVM : LinkedNotifyPropertyChangedBase, IImportDocumentVM, ISizeableTarget
    {
        private readonly Lazy<ImportFileWindow> _importFileWindow;
        private readonly Lazy<EditImportFileWindow> _editImportWindow;

        private DocumentOptions _selectedDocument;

        /// <summary>
        /// The ImportProcess of the current prompt. FinalizeProcess and PublishSongSelectEvents
        /// read it, so it is only valid after OnImportText has stored it.
        /// </summary>
        private ImportProcess _process;
        private Action<DocumentOptions> _singleImport;

        private bool _importRemaining;
        /// <summary>
        /// OnImportText resets this to true before showing the dialog, so closing the window any
        /// way other than an import command reports an abort.
        /// </summary>
        private bool _abort = true;
        private BreakMode _breakMode = AppSettings.Settings.BreakMode;
        private int _linesPerSlide = AppSettings.Settings.LinesPerSlide;

        private string _customDelimiter;

        private TemplateSlide _selectedTemplate;

        private Vector2<double> _documentSize;

        private Library _selectedLibrary;
        private IPlaylist<ProPresenterCue> _selectedPlaylist;

        /// <summary>
        /// Set once the edit window is opened and reported in SongSelect analytics. Only the
        /// import-all path clears it.
        /// </summary>
        private bool _didOpenEditWindow;

        public IPresentationVM PresentationVM { get; }

        public ObservableCollection<DocumentOptions> Documents { get; } = new ObservableCollection<DocumentOptions>();

        public System.Collections.Generic.IEnumerable<IPlaylist<ProPresenterCue>> Playlists => PlaylistHelper.GetPlaylists<ProPresenterCue>(DataVault.LibraryPlaylistCollection, p => p.Type.IsAnyOf(PlaylistType.Planner, PlaylistType.ProPlaylist));
        public ThemeCollection Themes => DataVault.Themes;
        public Library SelectedLibrary { get => _selectedLibrary; set => SetValue(nameof(SelectedLibrary), ref _selectedLibrary, value); }
        /// <summary>
        /// The setter takes object; any value that is not an IPlaylist&lt;ProPresenterCue&gt; is
        /// stored as null through the as cast.
        /// </summary>
        public object SelectedPlaylist { get => _selectedPlaylist; set => SetValue(nameof(SelectedPlaylist),ref _selectedPlaylist, value as IPlaylist<ProPresenterCue>); }

        public ObservableCollection<DocumentOptions> SelectedDocuments { get; } = new ObservableCollection<DocumentOptions>();

        public DocumentOptions SelectedDocument { get => _selectedDocument; set => SetValue(nameof(SelectedDocument), ref _selectedDocument, value); }
        /// <summary>
        /// Changes to this derived value are not raised automatically; OnImportText raises them
        /// after refilling Documents.
        /// </summary>
        public bool IsMultipleDocuments => Documents.Count > 1;

        private ImportFileWindow ImportFileWindow => _importFileWindow.Value;

        private LibraryCollection Libraries => DataVault.LibraryCollection;

        public BreakMode BreakMode
        {
            get => _breakMode;
            // The callback copies the new mode to every selected document and saves it as the
            // default for later imports.
            set => SetValue(nameof(BreakMode), ref _breakMode, value, (o, n) =>
                                                                      {
                                                                          SelectedDocuments.ForEach(d => d.BreakMode = n);
                                                                          AppSettings.Settings.BreakMode = n;
                                                                      });
        }

        public string CustomDelimiter
        {
            get => _customDelimiter;
            set
            {
                // Null or empty input is ignored, so the delimiter keeps its last non-empty value
                // and no change is raised.
                if (!string.IsNullOrEmpty(value))
                {
                    SetValue(nameof(CustomDelimiter), ref _customDelimiter, value, (o, n) =>
                                                                                   {
                                                                                       SelectedDocuments.ForEach(d => d.CustomDelimiter = n);
                                                                                       AppSettings.Settings.CustomDelimiter = n;
                                                                                   });
                }
            }
        }

        public int LinesPerSlide
        {
            get => _linesPerSlide;
            set => SetValue(nameof(LinesPerSlide), ref _linesPerSlide, value, (o, n) =>
                                                                              {
                                                                                  SelectedDocuments.ForEach(d => d.LinesPerSlide = n);
                                                                                  AppSettings.Settings.LinesPerSlide = n;
                                                                              });
        }

        public TemplateSlide Template
        {
            get => _selectedTemplate;
            set => SetValue(nameof(Template), ref _selectedTemplate, value, (o, n) =>
                                                                            {
                                                                                SelectedDocuments.ForEach(d => d.Template = n);
                                                                                // Only the slide ID is persisted; LoadSettings turns
                                                                                // it back into a template with Themes.FindTemplate.
                                                                                AppSettings.Settings.SelectedImportTemplateID = n.Slide.ID;
                                                                            });
        }

        /// <summary>
        /// A new command is built on every get. Editing is disabled while no document is selected.
        /// </summary>
        public ICommand EditDocumentCommand => new RelayCommand(OnEditDocumentCommand, () => SelectedDocument != null);

        public ICommand ImportSingleDocumentCommand => new RelayCommand(OnImportSingleDocumentCommand);

        public ICommand ImportAllDocumentCommand => new RelayCommand(OnImportAllDocumentCommand);

        public ICommand AbortImportCommand => new RelayCommand(OnAbortImportCommand);

        public ICommand<TemplateSlide> SelectTemplateCommand => new RelayCommand<TemplateSlide>(t => Template = t);

        public ICommand<Library> SelectLibraryCommand => new RelayCommand<Library>(t => SelectedLibrary = t);

        public ICommand<IPlaylist<ProPresenterCue>> SelectPlaylistCommand => new RelayCommand<IPlaylist<ProPresenterCue>>(t => SelectedPlaylist = t);

        public Vector2<double> Size => _documentSize;

        public ImportDocumentVM(IPresentationVM presentationVM)
        {
            PresentationVM = presentationVM;

            LoadSettings();

            // From here on, every import prompt calls OnImportText, which shows this view model's
            // dialog.
            ImportPrompt.SetHandleOptions(OnImportText);
            DataVault.LibraryPlaylistCollection.CollectionModified += p => { OnPropertyChanged(nameof(Playlists)); };
            // Both windows are created on first use. The import window uses this instance as its
            // data context.
            _importFileWindow = new Lazy<ImportFileWindow>(() => new ImportFileWindow().WithDataContext(this));
            _editImportWindow = new Lazy<EditImportFileWindow>(() => new EditImportFileWindow(PresentationVM));
        }

        private void LoadSettings()
        {
            _selectedLibrary = Libraries.FirstOrDefault();

            _breakMode = AppSettings.Settings.BreakMode;
            // If no custom delimiter is saved, the localized text for the current break mode is
            // used instead.
            _customDelimiter = !string.IsNullOrEmpty(AppSettings.Settings.CustomDelimiter) ? AppSettings.Settings.CustomDelimiter : LocalizedStrings.Get(_breakMode);

            _selectedTemplate = Themes.FindTemplate(AppSettings.Settings.SelectedImportTemplateID);

            // Keeps SelectedLibrary pointing at an existing library when libraries are removed. If
            // the collection becomes empty, the old value is kept.
            Libraries.CollectionChanged += (s, e) =>
                                           {
                                               if (Libraries.Any() && !Libraries.Contains(SelectedLibrary))
                                                   SelectedLibrary = Libraries.First();
                                           };
        }

        /// <summary>
        /// Called by ImportPrompt. It does not return until the dialog closes, and the two out
        /// values tell the caller whether to import the documents still left and whether the import
        /// was aborted.
        /// </summary>
        private void OnImportText(ImportProcess process, DocumentOptions[] options, Action<DocumentOptions> singleImport, out bool importRemaining, out bool abort)
        {
            _process = process;

            foreach (var document in options)
            {
                // Each incoming document starts with the dialog's current settings, so what the
                // dialog shows matches what will be imported.
                document.BreakMode = BreakMode;
                document.CustomDelimiter = CustomDelimiter;
                document.LinesPerSlide = LinesPerSlide;
                document.Template = Template;
                document.DocumentSize = Size;
            }

            // Out parameters must be assigned before return. The matching fields are what the
            // commands change while the dialog is open.
            importRemaining = false;
            abort = false;
            _importRemaining = false;
            _abort = true;

            // Kept so OnImportSingleDocumentCommand can import one document at a time while the
            // dialog stays open.
            _singleImport = singleImport;

            Documents.Clear();
            SelectedDocuments.Clear();

            Documents.AddRange(options, true);
            SelectedDocuments.AddRange(Documents, true);

            SelectedDocument = Documents.FirstOrDefault();

            OnPropertyChanged(nameof(IsMultipleDocuments));

            // Blocks here while the user edits and imports; the commands run during this call.
            ImportFileWindow.ShowDialog();

            // Invalidates each document still listed, which leaves out those already removed by
            // single imports.
            Documents.ForEach(d => d.InvalidateDocument());

            // The fields are copied out after the dialog closes. For example, Import All leaves
            // importRemaining true and abort false.
            importRemaining = _importRemaining;
            abort = _abort;
        }

        private void OnEditDocumentCommand()
        {
            // Recorded for the SongSelect analytics event.
            _didOpenEditWindow = true;

            var editWindow = _editImportWindow.Value;
            editWindow.DocumentOptions = SelectedDocument;

            // The bindings connect the edit window to the presentation's selected slides and the
            // reflow settings. They are reapplied on each open because the window instance is
            // reused.
            editWindow.SetBinding(EditImportFileWindow.SelectedSlidesProperty, new Binding(nameof(IPresentationVM.SelectedSlides)) { Source = PresentationVM });
            editWindow.SetBinding(EditImportFileWindow.ReflowRowCapacityProperty, new Binding(nameof(AppSettings.Settings.ReflowRowCapacity)) { Source = AppSettings.Settings });
            editWindow.SetBinding(EditImportFileWindow.ReflowTextZoomLevelProperty, new Binding(nameof(AppSettings.Settings.ReflowTextZoomLevel)) { Source = AppSettings.Settings });

            // Reset before showing so a true value left from an earlier session cannot start an
            // import.
            editWindow.ImportDocument = false;
            editWindow.ShowDialog();

            // The edit window can ask for the document being edited to be imported directly.
            if (editWindow.ImportDocument)
                OnImportSingleDocumentCommand();

            // Detaches the document so the reused window does not keep it.
            editWindow.DocumentOptions = null;
        }

        private void OnImportSingleDocumentCommand()
        {
            // The library and playlist must be written to the process before the callback imports
            // the document.
            FinalizeProcess();
            PublishSongSelectEvents();

            _singleImport?.Invoke(SelectedDocument);
            // The imported document leaves the list. When none remain, the dialog closes with
            // abort false and importRemaining false, so the caller imports nothing further.
            Documents.Remove(SelectedDocument);

            if (!Documents.Any())
            {
                _abort = false;
                ImportFileWindow.Close();
            }

        }

        private void OnImportAllDocumentCommand()
        {
            FinalizeProcess();
            PublishSongSelectEvents();

            // Asks the caller to import every document still listed once the dialog closes.
            _importRemaining = true;
            _abort = false;
            _didOpenEditWindow = false;
            ImportFileWindow.Close();
        }

        private void PublishSongSelectEvents()
        {
            // Publishes one event per SongSelect request, all with the same values. For example,
            // two SongSelect requests and a template with three text elements give two events,
            // each reporting 3.
            foreach (var item in _process.Requests.Where(r => r.Source == ImportSource.SongSelect))
                SongSelectImportEvent.Publish(_didOpenEditWindow, SelectedPlaylist != null, BreakMode.ToLineDelimiter(), LinesPerSlide, Template.Slide.Elements.Count(e => e.IsTextElement()));
        }

        private void FinalizeProcess()
        {
            // The selection goes into the shared process, which the importer reads.
            _process.SelectedLibrary = SelectedLibrary;
            _process.SelectedPlaylist = _selectedPlaylist;
        }

        private void OnAbortImportCommand()
        {
            _abort = true;
            ImportFileWindow.Close();
        }

        /// <summary>
        /// Applies the new size to the selected documents and keeps it, so documents arriving in
        /// the next OnImportText get it too.
        /// </summary>
        public void ChangeSize(Vector2<double> size)
        {
            SelectedDocuments.ForEach(d => d.DocumentSize = size);

            _documentSize = size;
            OnPropertyChanged(nameof(Size));
        }
    }
}
