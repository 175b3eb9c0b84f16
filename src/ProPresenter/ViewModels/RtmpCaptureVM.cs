/*
 * Exposes RTMP stream settings: address, key, encoding, and an optional local copy saved to disk.
 * Values are read live from the first RTMP and disk destinations of the capture service's stream.
 * Private fields remember the last values written so they can be restored when the destination
 * type switches back to RTMP. The local copy works by adding or removing a DiskDestination, and
 * the save location is chosen from a custom folder plus three default folders.
 */
using Pro.DO.Audio;
using Pro.DO.Storage;
using Pro.UI.Components;
using Pro.UI.Utility;
using Pro.UI.ViewModels;
using ProPresenter.DO;
using ProPresenter.DO.Capture;
using System;
using Pro.Common.Components;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public class RtmpCaptureVM : LinkedNotifyPropertyChangedBase, IRtmpCaptureVM
    {
        private ICaptureService _captureService;
        private Stream Stream => _captureService.Stream;
        private RTMPDestination RTMPDestination => Stream?.OfType<RTMPDestination>().FirstOrDefault();
        private DiskDestination DiskDestination => Stream?.OfType<DiskDestination>().FirstOrDefault();

        /// <summary>
        /// These fields hold the last values applied while a destination existed.
        /// OnDestinationTypeChanged writes them back.
        /// </summary>
        private RelativePath _customSaveLocation = RelativePath.Empty;
        private RelativePath _saveToLocation;
        private string _address = string.Empty;
        private string _key = string.Empty;
        private Encoding _encoding = Encoding.H264;
        private bool _saveLocalCopy;
        
        /// <summary>
        /// Writes are ignored when there is no RTMP destination, and the remembered value then
        /// stays unchanged.
        /// </summary>
        public string Address
        {
            get => RTMPDestination?.Address ?? string.Empty;
            set
            {
                if (RTMPDestination != null)
                {
                    RTMPDestination.Address = value;
                    _address = value;
                }
            }
        }

        public string Key
        {
            get => RTMPDestination?.Key ?? string.Empty;
            set
            {
                if (RTMPDestination != null)
                {
                    RTMPDestination.Key = value;
                    _key = value;
                }
            }
        }
        
        public Encoding Encoding
        {
            // Falls back to H265 when there is no stream.
            get => Stream?.Encoder.ToEncoding() ?? Encoding.H265;
            set
            {
                if (Stream != null)
                {
                    Stream.Encoder.Update(value);
                    _encoding = value;
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor from every value of the Encoding enum.
        /// </summary>
        public IEnumerable<Encoding> Encodings { get; }

        public bool SaveLocalCopy
        {
            // True only when the stream holds both an RTMP and a disk destination.
            get => RTMPDestination != null && DiskDestination != null;
            set
            {
                if (RTMPDestination != null)
                {
                    if (value)
                    {
                        // The new destination uses the remembered location if it is valid,
                        // otherwise the Videos folder.
                        DiskDestination diskDestination = new DiskDestination
                        {
                            Location = (_saveToLocation?.IsValid ?? false) ?  _saveToLocation : new RelativePath(CommonPaths.VideosFolder, true)
                        };

                        Stream.AddDestination(diskDestination);
                    }
                    else if (DiskDestination != null)
                    {
                        Stream.RemoveDestination(DiskDestination);
                    }

                    _saveLocalCopy = value;
                    
                    // Turning the copy off also clears the capture service's CaptureFile.
                    if (!value)
                        _captureService.CaptureFile = RelativePath.Empty;
                }
            }
        }
        
        public RelativePath SaveToLocation
        {
            // Falls back from the disk destination's location to the remembered location when
            // valid, then to empty.
            get => DiskDestination?.Location ?? (_saveToLocation?.IsValid ?? false ? _saveToLocation : RelativePath.Empty);
            set
            {
                // Any value that is not one of the three default folders becomes the custom
                // location, even with no disk destination. The remembered location changes only
                // when a disk destination exists.
                if (!DefaultFolders.Any(f => f == value))
                {
                    _customSaveLocation = value;
                }
                if (DiskDestination != null)
                {
                    DiskDestination.Location = value;
                    _saveToLocation = value;
                }
            }
        }
        
        private IEnumerable<RelativePath> DefaultFolders
        {
            get
            {
                yield return new RelativePath(CommonPaths.DocumentsFolder, true);
                yield return new RelativePath(CommonPaths.DesktopFolder, true);
                yield return new RelativePath(CommonPaths.VideosFolder, true);
            }
        }
        
        public IEnumerable<RelativePath> DefaultSaveToLocations
        {
            get
            {
                // The custom folder is listed first only when it is non-empty and not a default.
                // Example: if the custom folder equals the Desktop folder, the list is just the
                // three defaults.
                if ((!string.IsNullOrEmpty(_customSaveLocation)) && (!DefaultFolders.Any(f => f == _customSaveLocation)))
                {
                    yield return _customSaveLocation;
                }
                foreach (var folder in DefaultFolders)
                {
                    yield return folder;
                }
            }
        }

        public AudioMap<Bus, StreamAudioChannel> AudioOutputMap => Stream?.AudioOutputMap;

        public ICommand SaveToOtherLocationCommand => new RelayCommand(OnSaveToLocationCommand);

        public ICommand<RelativePath> SelectDefaultLocationCommand => new RelayCommand<RelativePath>(OnSelectDefaultLocationCommand);

        public RtmpCaptureVM(ICaptureService captureService)
        {
            _captureService = captureService;
            LinkAction("Stream", NotifyPropertyChanged);
            _captureService.PropertyChanged += RaiseLinkedValues;
            _captureService.StreamPropertyChanged += NotifyPropertyChanged;
            _captureService.Stream.DestinationChanged += OnDestinationTypeChanged;

            // An empty or invalid saved location is reset to the Videos folder before the
            // remembered fields are seeded from it.
            if (DiskDestination != null)
            {
                if (DiskDestination.Location.IsEmpty || !DiskDestination.Location.IsValid)
                    DiskDestination.Location = new RelativePath(CommonPaths.VideosFolder, true);
            }

            _saveToLocation = DiskDestination?.Location ?? RelativePath.Empty;
            _customSaveLocation = _saveToLocation;

            // Fields are seeded from the live stream only when RTMP is the current type. Otherwise
            // they keep their initial values: empty strings, H264 and false.
            if (Stream.DestinationType == DestinationType.RTMP)
            {
                _address = Address;
                _key = Key;
                _encoding = Encoding;
                _saveLocalCopy = SaveLocalCopy;
            }

            Encodings = Enum.GetValues(typeof(Encoding)).OfType<Encoding>();
        }

        private void OnDestinationTypeChanged(DestinationType destinationType)
        {
            // Restores the remembered settings through the public setters. A true SaveLocalCopy
            // adds a new disk destination, and an empty location then falls back to the remembered
            // valid path or the Videos folder.
            if (destinationType == DestinationType.RTMP)
            {
                Address = _address;
                Key = _key;
                Encoding = _encoding;
                SaveLocalCopy = _saveLocalCopy;
                if (string.IsNullOrEmpty(SaveToLocation))
                    SaveToLocation = (_saveToLocation?.IsValid ?? false) ? _saveToLocation : new RelativePath(CommonPaths.VideosFolder, true);
            }
        }

        /// <summary>
        /// Raised for every stream change, whatever property changed.
        /// </summary>
        private void NotifyPropertyChanged()
        {
            OnPropertyChanged("Address");
            OnPropertyChanged("Key");
            OnPropertyChanged("Encoding");
            OnPropertyChanged("SaveLocalCopy");
            OnPropertyChanged("SaveToLocation");
            OnPropertyChanged("DefaultSaveToLocations");
        }

        private void OnSaveToLocationCommand()
        {
            // A cancelled folder dialog leaves the location unchanged.
            if (DialogHelper.SelectFolderPath(out string folder, false))
            {
                SaveToLocation = new RelativePath(folder, true);
            }          
        }

        private void OnSelectDefaultLocationCommand(RelativePath folder)
        {
            SaveToLocation = folder;
        }
    }
}
