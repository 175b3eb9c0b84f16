/*
 * Holds the state of the new-presentation dialog: name, size, target library, template and
 * playlist. Submitting calls the trySubmit delegate supplied by the caller. Only on success is the
 * name cleared, playlist selection re-enabled and CloseDialog raised. The selected library follows
 * the library view model's active library through a linked action. The chosen template's slide ID
 * is stored in app Settings, so the next dialog starts with it.
 */
using System;
using System.Linq;

using Pro.Common.Components;
using Pro.Common.Logging;
using Pro.Common.Mathematics;

using Pro.UI.Components;

using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using static ProPresenter.DO.Preferences.App;
using ProPresenter.DO.Themes;
using ProPresenter.UI.ViewModels;
using Pro.Localization;

namespace ProPresenter.ViewModels
{
    public class NewPresentationVM : LinkedNotifyPropertyChangedBase, INewPresentationVM, System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Properties

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                base.SetValue<string>(nameof(Name), ref this._name, value, null, null, false);
            }
        }

        public Vector2<double> Size
        {
            get
            {
                return this._size;
            }
            set
            {
                base.SetValue<Vector2<double>>(nameof(Size), ref this._size, value, null, null, false);
            }
        }

        public Library SelectedLibrary
        {
            get
            {
                // With nothing chosen, returns the first library in the vault, or null when there
                // is none. The setter is private, so SelectLibraryCommand and the linked action
                // are the only ways to change it.
                return this._selectedLibrary ?? DO.DataVault.LibraryCollection.FirstOrDefault();
            }
            private set
            {
                base.SetValue<Library>(nameof(SelectedLibrary), ref this._selectedLibrary, value, null, null, false);
            }
        }

        public TemplateSlide SelectedTemplate
        {
            get
            {
                return this._selectedTemplate;
            }
            set
            {
                // The change callback writes the template's ID to Settings. The constructor sets
                // the field directly, so restoring the template does not write it back.
                base.SetValue<TemplateSlide>(nameof(SelectedTemplate), ref this._selectedTemplate, value, this.OnSelectedTemplateChanged, null, false);
            }
        }

        public event Action CloseDialog;


        public ICommand<Library> SelectLibraryCommand
        {
            get
            {
                return new RelayCommand<Library>((l) =>
                {
                    SelectedLibrary = l;
                });
            }
        }

        public System.Windows.Input.ICommand SubmitCommand
        {
            get
            {
                // Submit stays disabled until Name contains a non-whitespace character.
                return new RelayCommand(new Action(this.OnSubmitCommand), () => !string.IsNullOrWhiteSpace(Name));
            }
        }

        public IPlaylist<ProPresenterCue> SelectedPlaylist
        {
            get
            {
                return this._selectedPlaylist;
            }
            set
            {
                base.SetValue(nameof(SelectedPlaylist), ref this._selectedPlaylist, value, null, null, false);
            }
        }

        public bool CanSelectPlaylist
        {
            get
            {
                return this._canSelectPlaylist;
            }
            set
            {
                base.SetValue<bool>(nameof(CanSelectPlaylist), ref this._canSelectPlaylist, value, null, null, false);
            }
        }

        public LibraryPlaylistCollection Playlists
        {
            get
            {
                return this._libraryVM?.Playlists;
            }
        }

        public ICommand<IPlaylist<ProPresenterCue>> SelectPlaylistCommand
        {
            get
            {
                return new RelayCommand<IPlaylist<ProPresenterCue>>(OnSelectPlaylistCommand);
            }
        }

        #endregion Public Properties

        #region Constructors

        public NewPresentationVM(Func<bool> trySubmit, ILibraryVM libraryVM)
        {
            // Restores the last chosen template; it is null when the Themes collection is null.
            this._selectedTemplate = DO.DataVault.Themes?.FindTemplate(Settings.SelectedNewPresentationTemplateID);
            this._canSelectPlaylist = true;
            this._trySubmit = trySubmit;
            this._libraryVM = libraryVM;
            // Links SelectedLibrary to libraryVM.ActiveLibrary under that property's name. The
            // subscription below passes libraryVM's change notifications to RaiseLinkedValues.
            this.LinkAction(nameof(ILibraryVM.ActiveLibrary), () =>
            {
                this.SelectedLibrary = libraryVM.ActiveLibrary;

            });

            libraryVM.PropertyChanged += this.RaiseLinkedValues;
        }

        #endregion Constructors

        #region Private Fields

        private readonly Func<bool> _trySubmit;
        private string _name;
        private Vector2<double> _size;
        private Library _selectedLibrary;
        private TemplateSlide _selectedTemplate;
        private IPlaylist<ProPresenterCue> _selectedPlaylist;

        #endregion Private Fields

        #region Private Methods

        private void OnSelectedTemplateChanged(TemplateSlide oldValue, TemplateSlide newValue)
        {
            // Clearing the template stores Guid.Empty.
            Settings.SelectedNewPresentationTemplateID = newValue?.Slide.ID ?? Guid.Empty;
        }

        private void OnSubmitCommand()
        {
            // When trySubmit returns false, the dialog stays open with all values kept.
            if (this._trySubmit())
            {
                // Only the name is reset; size, library, template and playlist keep their values
                // for the next use.
                Name = null;
                this.CanSelectPlaylist = true;
                this.CloseDialog?.Invoke();
            }
        }

        private ILibraryVM _libraryVM;
        private bool _canSelectPlaylist;

        /// <summary>
        /// Null clears the selection, a folder is ignored and leaves the previous choice, and any
        /// other playlist becomes the selection.
        /// </summary>
        private void OnSelectPlaylistCommand(IPlaylist<ProPresenterCue> playlist)
        {
            if (playlist == null)
            {
                SelectedPlaylist = null;
            }
            else if (playlist.Type == PlaylistType.Folder)
            {
                return;
            }
            else
            {
                SelectedPlaylist = playlist;
            }
        }

        #endregion Private Methods
    }
}
