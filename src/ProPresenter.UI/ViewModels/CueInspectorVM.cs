/*
 * Drives a cue inspector panel. Setting ActiveMediaCue asks the core manager to inspect the cue's
 * media action when its media can be shown, then passes the same cue to five child view models and
 * refreshes IsMediaFileValid. Commands create and destroy render views through the manager, clear
 * the inspector, and relink a missing media file through a file dialog. Relinking subscribes to
 * the media's metadata events, and either outcome removes both handlers again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Microsoft.Win32;

using Pro.Common.FileSystem;
using Pro.DO.Storage;
using Pro.UI.Components;

using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.CueInspector;
using ProPresenter.ViewModels.CueInspector;

namespace ProPresenter.ViewModels
{
    public class CueInspectorVM : Pro.Common.Components.NotifyPropertyChangedBase, ICueInspectorVM
    {
        private readonly CoreManager _manager;

        public ssAPIOutput OutputController { get; }
        
        private MediaCue _activeMediaCue;
        public MediaCue ActiveMediaCue
        {
            get => _activeMediaCue;
            set => SetValue( nameof(ActiveMediaCue), ref _activeMediaCue, value, ( o, n ) =>
            {
                // CanBeInspected returns false for null, so clearing the cue skips InspectAction
                // but still clears every child view model.
                if ( CanBeInspected( n ) )
                    _manager.InspectAction( n.MediaAction );

                InfoVM.ActiveMediaCue = n;
                PropertiesVM.ActiveMediaCue = n;
                EffectsVM.ActiveMediaCue = n;
                AudioVM.ActiveMediaCue = n;
                CIMediaControlVM.ActiveMediaCue = n;

                OnPropertyChanged( nameof(IsMediaFileValid) );
            } );
        }

        /// <summary>
        /// A null cue gives false; live video counts as valid without any source file check.
        /// </summary>
        public bool IsMediaFileValid => ActiveMediaCue != null && ( ActiveMediaCue.MediaAction.LiveVideo != null || ActiveMediaCue.MediaAction.Media.SourceFile.IsValid );

        public IInfoVM InfoVM { get; }
        public IPropertiesVM PropertiesVM { get; }
        public IEffectsVM EffectsVM { get; }
        public IAudioVM AudioVM { get; }
        public ICIMediaControlVM CIMediaControlVM { get; }

        /// <summary>
        /// Each read of these properties builds a fresh command that forwards its parameter
        /// straight to the manager.
        /// </summary>
        public ICommand<CreateRenderViewParameters> LoadCIOutputCommand => new RelayCommand<CreateRenderViewParameters>( _manager.CreateRenderView );
        public ICommand<DestroyRenderViewParameters> UnloadCIOutputCommand => new RelayCommand<DestroyRenderViewParameters>( _manager.DestroyRenderView );
        
        public ICommand CloseCICommand => new RelayCommand( () =>
        {
            _manager.ClearCI();
            ActiveMediaCue = null;
        } );

        /// <summary>
        /// Enabled only while a cue is selected and its source file is invalid, so relinking is
        /// offered only for broken file links.
        /// </summary>
        public ICommand RelinkMediaCommand => new RelayCommand( OnRelinkMediaCommand, () => ActiveMediaCue != null && !ActiveMediaCue.MediaAction.Media.SourceFile.IsValid );
        
        public ObservableCollection<MediaCue> Items { get; } = new ObservableCollection<MediaCue>();

        public CueInspectorVM( CoreManager manager, ssAPIOutput outputController )
        {
            _manager = manager;
            OutputController = outputController;

            PropertiesVM = new PropertiesVM( manager );
            EffectsVM = new EffectsVM( manager );
            AudioVM = new AudioVM( manager );
            CIMediaControlVM = new CIMediaControlVM( manager );
            // InfoVM is built last because it takes the already created CIMediaControlVM.
            InfoVM = new InfoVM( manager, CIMediaControlVM );
        }

        /// <summary>
        /// Image, video and audio media need a valid source file; a camera feed needs its input
        /// listed in OutputVault.AvailableLiveVideoInputs. Missing media or any other type gives
        /// false.
        /// </summary>
        private bool CanBeInspected( MediaCue cue )
        {
            var media = cue?.MediaAction?.Media;
            if ( media == null )
                return false;

            switch ( media.MediaType )
            {
                case MediaType.Image:
                case MediaType.Video:
                case MediaType.Audio:
                    return media.SourceFile.IsValid;
                case MediaType.CameraFeed:
                    return OutputVault.AvailableLiveVideoInputs.Contains( ( (LiveVideoMedia)media ).LiveVideo.Input );
            }

            return false;
        }

        private void OnRelinkMediaCommand()
        {
            var dlg = new OpenFileDialog();
            switch ( _activeMediaCue.MediaAction.Media.MediaType )
            {
                case MediaType.Image:
                    dlg.Filter = FileFilters.ImageFilter;
                    break;
                case MediaType.Video:
                    dlg.Filter = FileFilters.VideoFilter;
                    break;
                case MediaType.Audio:
                    dlg.Filter = FileFilters.AudioFilter;
                    break;
                default:
                    // Other media types, such as camera feeds, have no file filter and throw here.
                    throw new Exception( "Can't update media for this type" );
            }

            if ( dlg.ShowDialog() == true )
            {
                // Both handlers are attached before UpdateSource, so a load result raised during
                // that call is still caught.
                _activeMediaCue.MediaAction.Media.MetadataLoadSuccessful += Media_MetadataLoadSuccessful;
                _activeMediaCue.MediaAction.Media.MetadataLoadFailed += Media_MetadataLoadFailed;
                _activeMediaCue.MediaAction.Media.UpdateSource( (RelativePath)dlg.FileName, true );
            }
        }

        private void Media_MetadataLoadSuccessful( MediaBase media )
        {
            // Both handlers are detached whichever event fires, so a later relink does not stack
            // duplicate subscriptions.
            media.MetadataLoadSuccessful -= Media_MetadataLoadSuccessful;
            media.MetadataLoadFailed -= Media_MetadataLoadFailed;
            ActiveMediaCue = null; // force re-inspection
            // The result is null when no cue in Items holds this media, which leaves the inspector
            // cleared.
            ActiveMediaCue = Items.FirstOrDefault( c => c.MediaAction.Media == media );
        }

        private void Media_MetadataLoadFailed( MediaBase media )
        {
            media.MetadataLoadSuccessful -= Media_MetadataLoadSuccessful;
            media.MetadataLoadFailed -= Media_MetadataLoadFailed;
            // On failure the selected cue stays in place, and only the validity flag is
            // re-evaluated for bindings.
            OnPropertyChanged( nameof(IsMediaFileValid) );
        }
    }
}
