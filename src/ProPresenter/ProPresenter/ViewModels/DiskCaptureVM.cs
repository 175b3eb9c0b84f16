/*
 * Exposes the disk recording settings of the capture service's current stream for binding. Getters
 * read from the stream's encoder and its disk destination, and fall back to fixed defaults when
 * there is no stream or destination. Setters write to the stream and also keep the value in
 * private fields. When the destination type switches back to Disk, OnDestinationTypeChanged writes
 * those remembered values back. Changes reported by the service or the stream re-raise
 * notifications for all settings.
 */
namespace ProPresenter.ViewModels
{
    using Pro.Common.Components;
    using Pro.DO.Audio;
    using Pro.DO.Storage;
    using Pro.Common.Mathematics;
    using Pro.UI.Components;
    using Pro.UI.Dialogs;
    using Pro.UI.Utility;
    using ProPresenter.DO;
    using ProPresenter.DO.Capture;
    using ProPresenter.UI.Recording;
    using ProPresenter.UI.ViewModels;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Pro.UI.DialogService;

    public class DiskCaptureVM : LinkedNotifyPropertyChangedBase, IDiskCaptureVM
    {
        #region Members

        private readonly ICaptureService _captureService;
        /// <summary>
        /// A folder chosen that is not one of the default folders; it is listed first in
        /// DefaultSaveToLocations.
        /// </summary>
        private RelativePath _customSaveLocation = RelativePath.Empty;
        /// <summary>
        /// The last location applied to the disk destination. It is the getter's fallback when
        /// there is no destination, and it is restored when the destination switches to Disk.
        /// </summary>
        private RelativePath _saveToLocation = RelativePath.Empty;
        /// <summary>
        /// Codec, resolution and frame rate remembered for re-applying on a switch back to Disk.
        /// Constructed defaults are used if nothing was ever set.
        /// </summary>
        private Codec _codec = Codec.ProRes422;
        private Vector2<uint> _resolution = new Vector2<uint>(1920, 1080);
        private FrameRate _frameRate = FrameRate.FPS2997;

        #endregion

        #region Properties

        private Stream Stream => _captureService.Stream;
        /// <summary>
        /// The first DiskDestination in the stream, or null when there is no stream or the stream
        /// has no disk destination.
        /// </summary>
        private DiskDestination DiskDestination => Stream?.OfType<DiskDestination>().FirstOrDefault();
        private IEnumerable<Vector2<uint>> DefaultResolutions { get; } =
            new [] { new Vector2<uint>(1280, 720), new Vector2<uint>(1920, 1080) };

        /// <summary>
        /// Each enumeration builds new RelativePath values for the Documents, Desktop and Videos
        /// folders.
        /// </summary>
        private IEnumerable<RelativePath> DefaultFolders
        {
            get 
            {
                yield return new RelativePath(CommonPaths.DocumentsFolder, true);
                yield return new RelativePath(CommonPaths.DesktopFolder, true);
                yield return new RelativePath(CommonPaths.VideosFolder, true);
            }
        }
        #endregion

        #region IDiskCaptureVM

        #region Save To Location

        public RelativePath SaveToLocation
        {
            // Order of lookup: the destination's location, then the remembered location if it is
            // valid, then Empty.
            get => DiskDestination?.Location ?? ((_saveToLocation?.IsValid ?? false) ? _saveToLocation : RelativePath.Empty);
            set
            {
                // A non-default value is stored as the custom location even when there is no disk
                // destination to apply it to.
                if (!DefaultFolders.Any(f => f == value))
                {
                    _customSaveLocation = value;
                }

                // Without a disk destination, the value is neither applied nor remembered.
                if (DiskDestination != null)
                {
                    DiskDestination.Location = value;
                    _saveToLocation = value;
                }
            }
        }

        public IEnumerable<RelativePath> DefaultSaveToLocations
        {
            get
            {
                // Lists the custom location ahead of the defaults, but only when it is non-empty
                // and is not itself one of the defaults, so it is never shown twice.
                if (!string.IsNullOrEmpty(_customSaveLocation) && !DefaultFolders.Any(f => f == _customSaveLocation))
                {
                    yield return _customSaveLocation;
                }
                foreach (var item in DefaultFolders)
                {
                    yield return item;
                }
            }
        }

        #endregion

        #region Recording

        #region Codec

        public Codec Codec
        {
            get => Stream?.Encoder.Codec ?? Codec.ProResLT;
            set
            {
                // With no stream, the value is dropped and _codec keeps its earlier value.
                if (Stream != null)
                {
                    Stream.Encoder.Codec = value;
                    _codec = value;
                }
            }
        }

        public IEnumerable<Codec> Codecs => _captureService.GetAvailableCodecs(DestinationType.Disk);

        #endregion

        #region Resolution

        public Vector2<uint> Resolution
        {
            get => Stream?.Encoder.Resolution ?? new Vector2<uint>(1920, 1080);
            set
            {
                if (Stream != null)
                {
                    Stream.Encoder.Resolution = value;
                    _resolution = value;
                }
                // Raised even when there is no stream, because the Resolutions list depends on the
                // current resolution.
                OnPropertyChanged(nameof(Resolutions));
            }
        }

        public IEnumerable<Vector2<uint>> Resolutions
        {
            get
            {
                // If the current resolution is 3840x2160, the list is 3840x2160, 1280x720,
                // 1920x1080. If it is 1920x1080, the list is only the two defaults.
                if (!DefaultResolutions.Any(r => r == Resolution))
                {
                    yield return Resolution;
                }
                foreach (var item in DefaultResolutions)
                {
                    yield return item;
                }
            }
        }

        #endregion

        #region FrameRate

        public FrameRate FrameRate
        {
            get => Stream?.Encoder.FrameRate ?? FrameRate.FPS2997;
            set
            {
                if (Stream != null)
                {
                    Stream.Encoder.FrameRate = value;
                    _frameRate = value;
                }
            }
        }

        #endregion

        #region IsInterlaced

        /// <summary>
        /// Unlike the other encoder settings, this one is not remembered, so it is not restored on
        /// a destination switch.
        /// </summary>
        public bool IsInterlaced
        {
            get => Stream?.Encoder.IsInterlaced ?? false;
            set
            {
                if (Stream != null)
                {
                    Stream.Encoder.IsInterlaced = value;
                }
            }
        }

        /// <summary>
        /// Every defined FrameRate value except None.
        /// </summary>
        public IEnumerable<FrameRate> FrameRates =>
            from FrameRate frameRate in System.Enum.GetValues(typeof(FrameRate))
            where frameRate != FrameRate.None
            select frameRate;

        #endregion

        #region Audio Output Channel Map

        public AudioMap<Bus, StreamAudioChannel> AudioOutputMap => Stream?.AudioOutputMap;

        #endregion

        #endregion

        #endregion

        #region Commands

        #region SelectDefaultLocationCommand

        /// <summary>
        /// Each read creates a new command instance.
        /// </summary>
        public ICommand<RelativePath> SelectDefaultLocationCommand =>
            new RelayCommand<RelativePath>(OnSelectDefaultLocationCommand);

        private void OnSelectDefaultLocationCommand(RelativePath folder) => SaveToLocation = folder;

        #endregion

        #region SaveToLocationCommand

        public ICommand SaveToOtherLocationCommand => new RelayCommand(OnSaveToLocationCommand);

        /// <summary>
        /// The location changes only when the folder dialog is confirmed.
        /// </summary>
        private void OnSaveToLocationCommand()
        {
            if (DialogHelper.SelectFolderPath(out var folder))
            {
                SaveToLocation = new RelativePath(folder, true);
            }
        }

        #endregion

        #region SelectResolutionCommand

        public ICommand<Vector2<uint>> SelectResolutionCommand
            => new RelayCommand<Vector2<uint>>(OnSelectResolutionCommand);

        private void OnSelectResolutionCommand(Vector2<uint> resolution) => Resolution = resolution;

        #endregion

        #region SelectCustomResolutionCommand

        public ICommand SelectCustomResolutionCommand => new RelayCommand(OnSelectCustomResolutionCommand);

        private void OnSelectCustomResolutionCommand()
        {
            var dlg = new CustomResolutionDialog(1920, 1080);
            // The dialog opens preset to 1920x1080, and only if a stream exists. Its X and Y
            // values are cast to uint.
            if (Stream != null && MessageDialogService.ShowSimpleContent(string.Empty, dlg))
            {
                Resolution = new Vector2<uint>((uint)dlg.X, (uint)dlg.Y);
            }
        }

        #endregion

        #endregion

        #region Constructors

        public DiskCaptureVM(ICaptureService captureService)
        {
            _captureService = captureService;
            // Links the name Stream to a full refresh, and sends the service's PropertyChanged
            // events through RaiseLinkedValues.
            LinkAction(nameof(Stream), NotifyPropertyChanged);
            _captureService.PropertyChanged += RaiseLinkedValues;
            _captureService.StreamPropertyChanged += NotifyPropertyChanged;
            // Dereferences the service's Stream, so it must already be non-null. The subscription
            // is on the stream that exists at construction.
            _captureService.Stream.DestinationChanged += OnDestinationTypeChanged;

            if (DiskDestination != null)
            {
                // An empty or invalid destination location is replaced with the Videos folder
                // before it is remembered.
                if (DiskDestination.Location.IsEmpty || !DiskDestination.Location.IsValid)
                {
                    DiskDestination.Location = new RelativePath(CommonPaths.VideosFolder, true);
                }
            }
            _saveToLocation = DiskDestination?.Location ?? RelativePath.Empty;
            // The custom location starts as the current location. DefaultSaveToLocations hides it
            // if it matches a default folder.
            _customSaveLocation = _saveToLocation;

            // The settings are captured from the stream only when it is already recording to disk.
            // Otherwise the field defaults remain.
            if (Stream.DestinationType == DestinationType.Disk)
            {
                _codec = Codec;
                _resolution = Resolution;
                _frameRate = FrameRate;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The argument is not used; the stream's own DestinationType is checked instead. Going
        /// through the setters writes the remembered values back to the encoder.
        /// </summary>
        private void OnDestinationTypeChanged(DestinationType destinationType)
        {
            if (Stream.DestinationType == DestinationType.Disk)
            {
                Codec = _codec;
                Resolution = _resolution;
                FrameRate = _frameRate;

                // The location is restored only when the current one is empty. The remembered
                // location is used if it is valid, and the Videos folder otherwise.
                if (string.IsNullOrEmpty(SaveToLocation))
                {
                    SaveToLocation = (_saveToLocation?.IsValid ?? false) ? _saveToLocation : new RelativePath(CommonPaths.VideosFolder, true);
                }
            }
        }

        /// <summary>
        /// Raises change notifications for every bound setting, including the lists that depend on
        /// the current values.
        /// </summary>
        private void NotifyPropertyChanged()
        {
            OnPropertyChanged(nameof(SaveToLocation));
            OnPropertyChanged(nameof(DefaultSaveToLocations));
            OnPropertyChanged(nameof(Codec));
            OnPropertyChanged(nameof(Resolution));
            OnPropertyChanged(nameof(Resolutions));
            OnPropertyChanged(nameof(FrameRate));
            OnPropertyChanged(nameof(IsInterlaced));
        }

        #endregion
    }
}
