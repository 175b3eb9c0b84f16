using System;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Media
{
    public class AudioMedia : MediaBase, ITransportMedia
    {
        public AudioMedia()
        {
            MediaType = MediaType.Audio;
        }

        public MediaTransport Transport { get; set; } = new MediaTransport();

        private AudioType _audioType;

        /// <summary>Raised when the audio type changes.</summary>
        public event Action<AudioMedia> AudioTypeChanged;

        /// <summary>Which audio layer it plays on: the one track of the bin, or a sound effect over it.</summary>
        public AudioType AudioType
        {
            get => _audioType;
            set
            {
                if (_audioType != value)
                {
                    _audioType = value;
                    AudioTypeChanged?.Invoke(this);
                }
            }
        }

        public MediaMetadata Metadata { get; set; } = new MediaMetadata();

        /// <summary>Points the media at the file and has the media engine read its length.</summary>
        public void LoadMetadata(string path)
        {
            UpdateSource(path);
            Metadata = new MediaMetadata { Duration = TimeSpan.FromSeconds(ProMediaInfo.GetDuration(path)) };
        }
    }
}
