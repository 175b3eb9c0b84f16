/*
 * Models one screen capture: the screen it takes, an Encoder, an audio routing map and a list of
 * destinations. Setting DestinationType replaces the list with one new destination of that type.
 * Changes to the stream's own settings, its encoder, its audio map or any destination all surface
 * through the single Changed event, which CaptureSettings saves on. Serialize flattens everything
 * into the private StreamData shape as JSON. Deserialize rebuilds it in order: identity,
 * destination type (which creates the destination), destination fields, then encoder and audio
 * routes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.DO.Audio;
using Pro.DO.Storage;

namespace ProPresenter.DO.Capture
{
    /// <summary>A capture of one screen: its encoding and where it goes (a file, an RTMP server with an optional copy on disk, or Resi).</summary>
    public class Stream : NotifyPropertyChangedBase, IEnumerable<IDestination>, INotifyCollectionChanged
    {
        private readonly List<IDestination> _destinations = new List<IDestination>();
        private Guid _screenID;
        private string _screenName = string.Empty;
        /// <summary>
        /// Starts at None, so the constructor's assignment of Disk is a real change and builds the
        /// first destination.
        /// </summary>
        private DestinationType _destinationType;

        public Stream()
        {
            // The stream owns its Encoder and audio map for its whole life, so these handlers are
            // never detached.
            Encoder.PropertyChanged += (s, e) => Changed?.Invoke();
            AudioOutputMap.PropertyChanged += (s, e) => Changed?.Invoke();
            // Every new stream therefore starts with exactly one DiskDestination; Changed fires
            // here but has no subscribers yet.
            DestinationType = DestinationType.Disk;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Raised after the destination type changed and its destination was put in place.</summary>
        public event Action<DestinationType> DestinationChanged;

        /// <summary>Raised when any setting of the stream, its encoder or its destinations changes.</summary>
        public event Action Changed;

        /// <summary>
        /// A new stream gets a fresh random ID; only Deserialize replaces it, and without raising
        /// any event.
        /// </summary>
        public Guid ID { get; private set; } = Guid.NewGuid();

        public Guid ScreenID
        {
            get => _screenID;
            set => SetValue(nameof(ScreenID), ref _screenID, value, () => Changed?.Invoke());
        }

        public string ScreenName
        {
            get => _screenName;
            // Null is stored as empty text.
            set => SetValue(nameof(ScreenName), ref _screenName, value ?? string.Empty, () => Changed?.Invoke());
        }

        public Encoder Encoder { get; } = new Encoder();

        public AudioMap<Bus, StreamAudioChannel> AudioOutputMap { get; } = new AudioMap<Bus, StreamAudioChannel>();

        /// <summary>Setting it replaces the destinations with a new one of that type.</summary>
        public DestinationType DestinationType
        {
            get => _destinationType;
            set
            {
                // An unchanged type returns early and keeps the current destination and its
                // settings, which is why Deserialize resets the field before assigning.
                if (_destinationType == value)
                {
                    return;
                }
                _destinationType = value;
                // The loop runs over a copy because RemoveDestination changes the list.
                foreach (var old in _destinations.ToArray())
                {
                    RemoveDestination(old);
                }
                // None, or any other value, leaves the stream with no destination.
                IDestination destination = value switch
                {
                    DestinationType.Disk => new DiskDestination(),
                    DestinationType.RTMP => new RTMPDestination(),
                    DestinationType.Resi => new ResiDestination(),
                    _ => null
                };
                if (destination != null)
                {
                    AddDestination(destination);
                }
                // Raised last, so DestinationChanged listeners find the new destination already in
                // place, and CollectionChanged has already reported the remove and the add.
                OnPropertyChanged(nameof(DestinationType));
                Changed?.Invoke();
                DestinationChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// The default for a class type is null, returned when no destination of that type is
        /// present.
        /// </summary>
        public T FirstOf<T>() where T : IDestination => _destinations.OfType<T>().FirstOrDefault();

        public void AddDestination(IDestination destination)
        {
            _destinations.Add(destination);
            destination.PropertyChanged += Destination_PropertyChanged;
            // Reported without an index, which NotifyCollectionChangedEventArgs records as -1.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, destination));
            Changed?.Invoke();
        }

        public void RemoveDestination(IDestination destination)
        {
            // A destination that isn't in the list is ignored; the index is kept so the Remove
            // event can say where the item was.
            var index = _destinations.IndexOf(destination);
            if (index < 0)
            {
                return;
            }
            _destinations.RemoveAt(index);
            destination.PropertyChanged -= Destination_PropertyChanged;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, destination, index));
            Changed?.Invoke();
        }

        /// <summary>
        /// Enumerates a snapshot, so handlers can add or remove destinations during the loop.
        /// </summary>
        public IEnumerator<IDestination> GetEnumerator() => _destinations.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The stream's settings as JSON.</summary>
        public string Serialize()
        {
            // Types not present give null here, so their fields are written as null.
            var disk = FirstOf<DiskDestination>();
            var rtmp = FirstOf<RTMPDestination>();
            var resi = FirstOf<ResiDestination>();
            // Audio routes become [bus, channel] integer pairs; for example, a route to Channel3
            // stores 2 as its second number.
            return JsonSerializer.Serialize(new StreamData
            {
                ID = ID,
                ScreenID = ScreenID,
                ScreenName = ScreenName,
                DestinationType = DestinationType,
                Codec = Encoder.Codec,
                Width = Encoder.VideoWidth,
                Height = Encoder.VideoHeight,
                FrameRate = Encoder.FrameRate,
                IsInterlaced = Encoder.IsInterlaced,
                VideoBitrate = Encoder.VideoBitrate,
                Location = disk?.Location.Path,
                Address = rtmp?.Address,
                Key = rtmp?.Key,
                Group = resi?.Group,
                Profile = resi?.Profile,
                AudioRoutes = AudioOutputMap.Routes.Select(r => new[] { (int)r.Key, (int)r.Value }).ToArray()
            });
        }

        /// <summary>Takes the settings of <see cref="Serialize"/>'s JSON.</summary>
        public void Deserialize(string json)
        {
            // Malformed JSON throws here, before any member of the stream changes.
            var data = JsonSerializer.Deserialize<StreamData>(json);
            ID = data.ID;
            ScreenID = data.ScreenID;
            ScreenName = data.ScreenName;
            foreach (var old in _destinations.ToArray())
            {
                RemoveDestination(old);
            }
            // Writing the field directly skips the setter's equality check. The assignment below
            // therefore always builds a fresh destination, unless the saved type is None.
            _destinationType = DestinationType.None;
            DestinationType = data.DestinationType;
            // A location is applied even for an RTMP stream: a second, disk destination is added
            // when none exists, which gives RTMP its copy on disk.
            if (data.Location != null)
            {
                (FirstOf<DiskDestination>() ?? AddNew(new DiskDestination())).Location = new RelativePath(data.Location, true);
            }
            // Only a destination created by the type assignment gets these values; a null Address
            // or Key becomes empty text through the setters.
            if (FirstOf<RTMPDestination>() is RTMPDestination rtmp)
            {
                rtmp.Address = data.Address;
                rtmp.Key = data.Key;
            }
            if (FirstOf<ResiDestination>() is ResiDestination resi)
            {
                // Missing ids become Guid.Empty.
                resi.Group = data.Group ?? Guid.Empty;
                resi.Profile = data.Profile ?? Guid.Empty;
            }
            Encoder.Codec = data.Codec;
            Encoder.Resolution = new Vector2<uint>(data.Width, data.Height);
            Encoder.FrameRate = data.FrameRate;
            Encoder.IsInterlaced = data.IsInterlaced;
            // The setter is private to Encoder, so the bitrate goes through UpdateVideoBitRate.
            Encoder.UpdateVideoBitRate(data.VideoBitrate);
            // Saved routes are only switched on; routes already set in the map are not cleared
            // here. A null array adds nothing, and each pair needs at least two numbers.
            foreach (var route in data.AudioRoutes ?? Array.Empty<int[]>())
            {
                AudioOutputMap.SetMapped((Bus)route[0], (StreamAudioChannel)route[1], true);
            }
        }

        /// <summary>
        /// Returns its argument, so the disk destination above can be added and assigned in one
        /// expression.
        /// </summary>
        private T AddNew<T>(T destination) where T : IDestination
        {
            AddDestination(destination);
            return destination;
        }

        /// <summary>
        /// Detached in RemoveDestination, so a removed destination stops raising Changed.
        /// </summary>
        private void Destination_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// The JSON shape: Serialize and Deserialize must use the same property names. Group and
        /// Profile are nullable so that streams without a Resi destination write null.
        /// </summary>
        private class StreamData
        {
            public Guid ID { get; set; }
            public Guid ScreenID { get; set; }
            public string ScreenName { get; set; }
            public DestinationType DestinationType { get; set; }
            public Codec Codec { get; set; }
            public uint Width { get; set; }
            public uint Height { get; set; }
            public FrameRate FrameRate { get; set; }
            public bool IsInterlaced { get; set; }
            public uint VideoBitrate { get; set; }
            public string Location { get; set; }
            public string Address { get; set; }
            public string Key { get; set; }
            public Guid? Group { get; set; }
            public Guid? Profile { get; set; }
            public int[][] AudioRoutes { get; set; }
        }
    }
}
