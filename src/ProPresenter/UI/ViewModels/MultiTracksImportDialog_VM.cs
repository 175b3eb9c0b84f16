/*
 * Backs a modal window where the user sets options for importing a search result as a
 * presentation: library, playlist, template, key and text-breaking settings. The constructor
 * stores the presentation view model, loads defaults from App.Settings and the data vault, and
 * wires the commands; the window is created lazily with this object as its data context. Import
 * resets state from the given result, refreshes bindings and blocks on the window. WasImported is
 * set only by the import command, so closing the window any other way returns false. Most option
 * properties are plain auto-properties, so code changes reach the view only through explicit
 * OnPropertyChanged calls.
 */
using Pro.Common;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.DO.Triggering;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.DO;
using ProPresenter.DO.Chords;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.MultiTracks;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Themes;
using ProPresenter.UI.Import;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
  public class MultiTracksImportDialogVM : LinkedNotifyPropertyChangedBase, IMultiTracksImportDialogVM, ISizeableTarget
  {
    public bool IsAutomationAndChords { get; set; } = true;
    public bool WasImported { get; private set; }
    public IPresentationVM PresentationVM { get; set; }
    public DocumentOptions SelectedDocument { get; set; }
    public ObservableCollection<DocumentOptions> Documents { get; set; }
    public ObservableCollection<DocumentOptions> SelectedDocuments { get; set; }
    public ObservableCollection<int> Notes { get; set; }
    public Note SelectedNote { get; set; }
    public Scale SelectedScale { get; set; }
    public bool IsAutomationAndChordsEnabled { get; set; }
    public bool IsMultipleDocuments { get; set; }
    public BreakMode BreakMode { get; set; }
    public string CustomDelimiter { get; set; }
    public int LinesPerSlide { get; set; }
    public TemplateSlide SelectedTemplate { get; set; }
    /// <summary>
    /// Recomputed on every read: true when the selected library has no presentation with the
    /// current name. Both the PresentationName and SelectedLibrary setters raise its change
    /// notification.
    /// </summary>
    public bool IsPresentationNameValid => !SelectedLibrary.DoesPresentationExist(PresentationName);
    public string PresentationName
    {
      get => _presentationName;
      set => SetValue(nameof(PresentationName), ref _presentationName, value, additionalPropertyChanges: new[] { nameof(IsPresentationNameValid) });
    }

    public ICommand ImportSingleDocumentCommand { get; set; }
    public ICommand AbortImportCommand { get; set; }
    /// <summary>
    /// These command properties build a new RelayCommand on every read.
    /// </summary>
    public ICommand<IPlaylist<ProPresenterCue>> SelectPlaylistCommand => new RelayCommand<IPlaylist<ProPresenterCue>>(t => SelectedPlaylist = t);
    public ICommand<TemplateSlide> SelectTemplateCommand => new RelayCommand<TemplateSlide>(t =>
    {
      SelectedTemplate = t;
      // SelectedTemplate is an auto-property, so its notification has to be raised by hand.
      OnPropertyChanged(nameof(SelectedTemplate));
    });
    public ICommand<Library> SelectLibraryCommand => new RelayCommand<Library>(t => SelectedLibrary = t);

    public ThemeCollection Themes => DataVault.Themes;
    public Vector2<double> Size { get; set; }
    /// <summary>
    /// Only playlists whose type is None or Playlist are offered as targets.
    /// </summary>
    public IEnumerable<IPlaylist<ProPresenterCue>> Playlists => DataVault.LibraryPlaylistCollection.GetPlaylists<ProPresenterCue>(p => p.Type.IsAnyOf(PlaylistType.None, PlaylistType.Playlist));
    public Library SelectedLibrary
    {
      get => _selectedLibrary;
      set => SetValue(nameof(SelectedLibrary), ref _selectedLibrary, value, additionalPropertyChanges: new[] { nameof(IsPresentationNameValid) });
    }
    public object SelectedPlaylist
    {
      get => _selectedPlaylist;
      // The cast stores null for any value that is not an IPlaylist<ProPresenterCue>.
      set => SetValue(nameof(SelectedPlaylist), ref _selectedPlaylist, value as IPlaylist<ProPresenterCue>);
    }

    protected Lazy<MultiTracksImportWindow> _importWindow;
    private Library _selectedLibrary;
    private object _selectedPlaylist;
    private MultiTracksSearchResult _searchResult;
    private string _presentationName;

    private LibraryCollection Libraries => DataVault.LibraryCollection;

    public MultiTracksImportDialogVM(IPresentationVM presentationVM)
    {
      HydrateProperties(presentationVM);
      LoadSettings();
      SetupCommands();
    }

    private void HydrateProperties(IPresentationVM presentationVM)
    {
      PresentationVM = presentationVM;
      Notes = new();
      _importWindow = new(() => new MultiTracksImportWindow().WithDataContext(this));
    }

    private void SetupCommands()
    {
      ImportSingleDocumentCommand = new RelayCommand(ImportSingleDocumentsExecuted, CanExecuteSingleImportDocuments);
      AbortImportCommand = new RelayCommand(AbortImportExecuted, CanExecuteAbortImport);
    }

    private void LoadSettings()
    {
      SelectedLibrary = Libraries.FirstOrDefault();
      BreakMode = App.Settings.BreakMode;
      // When no custom delimiter is saved, falls back to the localized text for the current
      // BreakMode.
      CustomDelimiter = !string.IsNullOrEmpty(App.Settings.CustomDelimiter) ? App.Settings.CustomDelimiter : LocalizedStrings.Get(BreakMode);
      // If this yields null, CanExecuteSingleImportDocuments keeps the import command disabled
      // until a template is picked.
      SelectedTemplate = Themes.FindTemplate(App.Settings.SelectedImportTemplateID);
      // Keeps the selection valid as libraries change. If the selected library was removed and
      // others remain, the first one is taken. If the collection becomes empty, the old selection
      // is left as is.
      Libraries.CollectionChanged += (s, e) =>
      {
        if (Libraries.Any() && !Libraries.Contains(SelectedLibrary))
        {
          SelectedLibrary = Libraries.First();
        }
      };
    }

    private bool CanExecuteAbortImport()
    {
      return true;
    }

    private void AbortImportExecuted()
    {
      _importWindow?.Value.Close();
    }

    private bool CanExecuteSingleImportDocuments()
    {
      return SelectedTemplate is not null;
    }

    private void ImportSingleDocumentsExecuted()
    {
      // The flag is set before closing, so Import, which is blocked in ShowDialog, reads true once
      // the window closes.
      WasImported = true;

      _importWindow?.Value.Close();
    }

    public bool Import(MultiTracksSearchResult searchResult)
    {
      OnPropertyChanged(nameof(Playlists)); 
      OnPropertyChanged(nameof(Themes));
      // Reset so that a result from an earlier call does not carry over into this one.
      WasImported = false;
      _searchResult = searchResult;
      PresentationName = _searchResult.Title;
      OnPropertyChanged(nameof(IsPresentationNameValid));
      // The option is enabled only when the result has both automation and chords, and its checked
      // state follows. For example, HasAutomation true and HasChords false gives enabled false and
      // unchecked.
      IsAutomationAndChordsEnabled = _searchResult.HasAutomation && _searchResult.HasChords;
      OnPropertyChanged(nameof(IsAutomationAndChordsEnabled));
      IsAutomationAndChords = IsAutomationAndChordsEnabled;
      OnPropertyChanged(nameof(IsAutomationAndChords));
      SelectedNote = _searchResult.OriginalKey.Note;
      SelectedScale = _searchResult.OriginalKey.Scale;
      OnPropertyChanged(nameof(SelectedNote));
      OnPropertyChanged(nameof(SelectedScale));
      // Blocks until the window closes, whether by import, abort or any other way.
      _importWindow?.Value.ShowDialog();
      return WasImported;
    }

    public void ChangeSize(Vector2<double> size)
    {
      // Applies the new size to every selected document before recording and announcing it.
      SelectedDocuments.ForEach(d => d.DocumentSize = size);
      Size = size;
      OnPropertyChanged(nameof(Size));
    }
  }
}
