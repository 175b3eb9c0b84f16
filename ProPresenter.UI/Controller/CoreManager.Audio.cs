using System;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.ssAPI;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenterCore.ProCore.Interop;
using AppSettings = ProPresenter.DO.Preferences.App;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private AudioPlaylist _activeAudioPlaylist;
        private AudioTransition _audioTransition;
        private bool _audioHooked;
        private Action<ResourceAddress, ProTransportStatus> _transportStatusChanged;

        /// <summary>Raised with the playlist that audio now plays from.</summary>
        public event Action<AudioPlaylist> ActiveAudioPlaylistChanged;

        /// <summary>Raised when media on a layer starts, stops or reaches its end.</summary>
        public event Action<ResourceAddress, ProTransportStatus> TransportStatusChanged
        {
            // Subscribing hooks the core's transport event first; HookAudio does that only once,
            // however many handlers subscribe.
            add
            {
                HookAudio();
                _transportStatusChanged += value;
            }
            remove => _transportStatusChanged -= value;
        }

        /// <summary>The audio playlist that audio plays from.</summary>
        public AudioPlaylist ActiveAudioPlaylist
        {
            get => _activeAudioPlaylist;
            set => SetValue(nameof(ActiveAudioPlaylist), ref _activeAudioPlaylist, value, (o, n) => ActiveAudioPlaylistChanged?.Invoke(n));
        }

        /// <summary>The tracks on the audio layers: the bin's track and the sound effects over it.</summary>
        public ObservableCollection<MediaCue> ActiveAudioItems { get; } = new ObservableCollection<MediaCue>();

        /// <summary>
        /// Built on first use, with the fade duration the settings hold at that moment.
        /// </summary>
        public AudioTransition AudioTransition => _audioTransition ??= new AudioTransition { Duration = AppSettings.Settings.AudioFadeInOutDuration };

        /// <summary>Where the track plays: the media audio layer, or its own slot of the sound effects layer.</summary>
        public static ResourceAddress AudioAddress(MediaCue cue)
        {
            // Sound effects play side by side on Audio2, one slot per action ID; everything else,
            // including media with no AudioMedia, shares the media audio layer.
            var layer = cue.MediaAction.AudioMedia?.AudioType == AudioType.SoundEffect ? ProLayerIndex.Audio2 : ProLayerIndex.MediaAudio;
            return new ResourceAddress(layer, cue.MediaAction.ID);
        }

        /// <summary>Plays the track from the playlist, fading by the audio transition.</summary>
        public void PlayAudio(MediaCue cue, AudioPlaylist playlist)
        {
            HookAudio();
            if (playlist != null)
            {
                ActiveAudioPlaylist = playlist;
            }
            var address = AudioAddress(cue);
            // Playing clears any earlier go-to-next cancel on this layer, so this track's end can
            // advance to the next one again.
            _gotoNextCanceled.Remove(address.Layer);
            if (address.Layer == ProLayerIndex.MediaAudio)
            {
                // The media audio layer holds one track: others on it leave the list, sound
                // effects stay. ToList copies first, since the collection is changed in the loop.
                ActiveAudioItems.Where(c => c != cue && AudioAddress(c).Layer == ProLayerIndex.MediaAudio).ToList().ForEach(c => ActiveAudioItems.Remove(c));
                ActiveAudio = cue;
            }
            // Replaying a track that is already listed doesn't add it twice.
            if (!ActiveAudioItems.Contains(cue))
            {
                ActiveAudioItems.Add(cue);
            }
            ProCore.PlayAudio(address, cue.MediaAction.Media.Path, AudioTransition.Duration.TotalSeconds);
        }

        /// <summary>Stops the track and takes it off its layer.</summary>
        public void StopAudio(MediaCue cue)
        {
            ActiveAudioItems.Remove(cue);
            if (ActiveAudio == cue)
            {
                ActiveAudio = null;
            }
            ProCore.StopAudio(AudioAddress(cue));
        }

        private void HookAudio()
        {
            if (!_audioHooked)
            {
                _audioHooked = true;
                // The flag keeps a second call from subscribing again and firing every handler
                // twice.
                ProCore.TransportStatusChanged += OnTransportStatusChanged;
            }
        }

        private void OnTransportStatusChanged(ResourceAddress address, ProTransportStatus status)
        {
            _transportStatusChanged?.Invoke(address, status);
            if (status.IsAtEnd)
            {
                // The slot is the action ID (see AudioAddress), so the cue is found by ID and
                // layer together.
                var cue = ActiveAudioItems.FirstOrDefault(c => c.MediaAction.ID == address.Slot && AudioAddress(c).Layer == address.Layer);
                if (cue != null)
                {
                    OnAudioEnded(cue);
                }
            }
        }

        /// <summary>A track reached its end: the next one plays when it says so; else it stops, or stays at its end when it plays through.</summary>
        private void OnAudioEnded(MediaCue cue)
        {
            // A pending go-to-next cancel is used up here, so this end stops or holds instead of
            // advancing.
            var playlist = _gotoNextCanceled.Remove(AudioAddress(cue).Layer) ? null : ActiveAudioPlaylist;
            var next = playlist == null ? null : CompletionTargetResolver.GetNext(cue, playlist.Items, AppSettings.Settings.ShuffleEnabled);
            if (next != null)
            {
                PlayAudio(next, playlist);
                return;
            }
            // With no next track, PlayThru tracks stay on their layer at the end; anything else,
            // including media with no AudioMedia, is stopped and removed.
            if (cue.MediaAction.AudioMedia?.Transport.PlaybackBehaviorType != PlaybackBehaviorType.PlayThru)
            {
                StopAudio(cue);
            }
        }
    }
}
