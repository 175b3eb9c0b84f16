/*
 * Loads the screen arrangements, looks, live look and masks from one JSON file, then subscribes to
 * their change events so that any change rewrites the whole file. Loading runs before those
 * subscriptions, and _isLoading also blocks Save while Load fills the collections. Screens are
 * stored as plain records whose device entries are matched on load against attached physical and
 * available output devices. A device that is not present is rebuilt from its saved description.
 * Each look is watched for name and screen-look changes, and each watched look gets a screen look
 * per audience screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO;
using ProPresenter.DO.DataSerialization;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Masks;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.Controller
{
    /// <summary>
    /// The output configuration: the audience and stage screens and their devices, the looks and the masks.
    /// Kept in &lt;CommonPaths.Configuration&gt;/OutputConfiguration.json, saved on every change.
    /// </summary>
    public partial class OutputConfiguration : NotifyPropertyChangedBase
    {
        /// <summary>
        /// True only during Load, so the collection events raised while filling do not rewrite the
        /// file with a half-built document.
        /// </summary>
        private bool _isLoading;

        public OutputConfiguration()
        {
            // Both screen collections share one undo stack with this object.
            AudienceArrangementScreens.UndoStack = UndoStack;
            StageArrangementScreens.UndoStack = UndoStack;
            LiveLook.Attach(AudienceLooks);
            // Load runs before the Save handlers are attached, so restoring the file never
            // triggers a write.
            Load();
            AudienceArrangementScreens.Changed += Save;
            StageArrangementScreens.Changed += Save;
            AudienceLooks.ToList().ForEach(Watch);
            Watch(LiveLook.Live);
            AudienceLooks.CollectionChanged += (s, e) =>
            {
                // New looks are watched as they arrive; removals just trigger a save.
                e.NewItems?.Cast<AudienceLook>().ToList().ForEach(Watch);
                Save();
            };
            Masks.CollectionChanged += (s, e) => Save();
            LiveLook.Changed += () =>
            {
                // Replacing the live look needs the new look watched as well, or its edits would
                // not be saved.
                Watch(LiveLook.Live);
                OnPropertyChanged(nameof(LiveLook));
                Save();
            };
        }

        public static string FilePath => Path.Combine(CommonPaths.Configuration, "OutputConfiguration.json");

        public AudienceScreenArrangementCollection AudienceArrangementScreens => OutputVault.AudienceScreenArrangementCollection;

        public StageScreenArrangementCollection StageArrangementScreens => OutputVault.StageScreenArrangementCollection;

        /// <summary>All screens, audience first.</summary>
        public IEnumerable<ScreenArrangementBase> ArrangementScreens => AudienceArrangementScreens.Concat<ScreenArrangementBase>(StageArrangementScreens);

        /// <summary>The devices the screens show on.</summary>
        public IEnumerable<DeviceBase> Devices => ArrangementScreens.SelectMany(a => a.Screens).Select(s => s.OutputDevice).Where(d => d != null).Distinct();

        public UndoStack UndoStack { get; } = new UndoStack();

        public AudienceLookCollection AudienceLooks { get; } = new AudienceLookCollection();

        public LiveAudienceLook LiveLook { get; } = new LiveAudienceLook();

        public MaskCollection Masks { get; } = new MaskCollection();

        /// <summary>The parts of screens that show on the device already.</summary>
        public IEnumerable<Screen> GetConflictingScreens(DeviceBase device)
        {
            // Matches by device ID across audience and stage screens; a null device gives an empty
            // sequence.
            return device == null
                ? Enumerable.Empty<Screen>()
                : ArrangementScreens.SelectMany(a => a.Screens).Where(s => s.OutputDevice?.ID == device.ID).ToList();
        }

        /// <summary>Saves when the look's name or one of its screen looks changes.</summary>
        private void Watch(AudienceLook look)
        {
            look.PropertyChanged += (s, e) => Save();
            look.ScreenLooks.ToList().ForEach(l => l.PropertyChanged += (s, e) => Save());
            look.ScreenLooks.CollectionChanged += (s, e) =>
            {
                // Screen looks added later also get a save handler, as the existing ones did
                // above.
                e.NewItems?.Cast<ScreenLook>().ToList().ForEach(l => l.PropertyChanged += (o, a) => Save());
                Save();
            };
            // One screen look (layers and mask) per audience screen, for the looks window to set.
            AudienceArrangementScreens.ToList().ForEach(s => look.GetScreenLook(s.ID));
        }

        public void Save()
        {
            if (_isLoading)
            {
                return;
            }
            // Every save writes the whole document, not only the part that changed.
            DocumentSerializer.Write(FilePath, new Document
            {
                AudienceScreens = AudienceArrangementScreens.Select(ToData).ToList(),
                StageScreens = StageArrangementScreens.Select(ToData).ToList(),
                Looks = AudienceLooks.ToList(),
                LiveLook = LiveLook.Live,
                LiveLookSourceID = LiveLook.SourceID,
                Masks = Masks.ToList()
            });
        }

        private void Load()
        {
            _isLoading = true;
            var document = DocumentSerializer.Read<Document>(FilePath);
            AudienceArrangementScreens.Clear();
            StageArrangementScreens.Clear();
            // With no document read, there is one single-screen audience arrangement named "Screen
            // 1" and no stage screens.
            foreach (var data in document?.AudienceScreens ?? new List<ScreenData> { new ScreenData { Name = "Screen 1", Kind = ScreenArrangementType.Single } })
            {
                AudienceArrangementScreens.Add(FromData(data, ScreenTargetType.Audience));
            }
            foreach (var data in document?.StageScreens ?? new List<ScreenData>())
            {
                StageArrangementScreens.Add(FromData(data, ScreenTargetType.Stage));
            }
            // Masks are loaded first so the loop below can connect each screen look, including the
            // live look's, to its mask by MaskID; an unknown ID leaves Mask null.
            document?.Masks?.ForEach(Masks.Add);
            document?.Looks?.ForEach(AudienceLooks.Add);
            if (document?.LiveLook != null)
            {
                LiveLook.Live = document.LiveLook;
                LiveLook.SourceID = document.LiveLookSourceID;
            }
            foreach (var screenLook in AudienceLooks.Append(LiveLook.Live).SelectMany(l => l.ScreenLooks))
            {
                screenLook.Mask = Masks.FirstOrDefault(m => m.ID == screenLook.MaskID);
            }
            _isLoading = false;
        }

        private static ScreenData ToData(ScreenArrangementBase screen) => new ScreenData
        {
            ID = screen.ID,
            Name = screen.Name,
            Kind = screen.ArrangementType,
            Devices = screen.Screens.Select(s => s.OutputDevice == null ? null : new DeviceData
            {
                ID = s.OutputDevice.ID,
                Name = s.OutputDevice.Name,
                Width = s.OutputDevice.Width,
                Height = s.OutputDevice.Height,
                IsOutput = s.OutputDevice is OutputDevice
            }).ToList()
        };

        private static ScreenArrangementBase FromData(ScreenData data, ScreenTargetType target)
        {
            // Unknown or missing kinds load as a single screen.
            ScreenArrangementBase screen = data.Kind switch
            {
                ScreenArrangementType.Combined => new CombinedScreenArrangement(target),
                ScreenArrangementType.EdgeBlend => new EdgeBlendScreenArrangement(target),
                _ => new SingleScreenArrangement(target)
            };
            screen.ID = data.ID;
            screen.Name = data.Name;
            // Clears the screens the new arrangement starts with; one Screen is then added per
            // saved entry, and a missing list gives one screen with no device.
            screen.Screens.Clear();
            foreach (var device in data.Devices ?? new List<DeviceData> { null })
            {
                screen.Screens.Add(new Screen(device == null ? null : FindDevice(device)));
            }
            return screen;
        }

        /// <summary>The attached device of that ID, or one that stands for it while it is away.</summary>
        private static DeviceBase FindDevice(DeviceData data)
        {
            // Order: an attached physical device, then an available output device, else a
            // placeholder of the saved type with the saved name and size.
            return PhysicalDevice.AttachedPhysicalDevices.FirstOrDefault<DeviceBase>(d => d.ID == data.ID)
                ?? OutputDevice.AvailableOutputDevices.FirstOrDefault<DeviceBase>(d => d.ID == data.ID)
                ?? (data.IsOutput
                    ? (DeviceBase)new OutputDevice { ID = data.ID, Name = data.Name, Width = data.Width, Height = data.Height }
                    : new PhysicalDevice { ID = data.ID, Name = data.Name, Width = data.Width, Height = data.Height });
        }

        private class Document
        {
            public List<ScreenData> AudienceScreens { get; set; }

            public List<ScreenData> StageScreens { get; set; }

            public List<AudienceLook> Looks { get; set; }

            public AudienceLook LiveLook { get; set; }

            public Guid LiveLookSourceID { get; set; }

            public List<ProPresenter.DO.Cues.SlideCue> Masks { get; set; }
        }

        private class ScreenData
        {
            /// <summary>
            /// An entry whose file data lacks an ID gets a fresh one on every load.
            /// </summary>
            public Guid ID { get; set; } = Guid.NewGuid();

            public string Name { get; set; }

            public ScreenArrangementType Kind { get; set; }

            public List<DeviceData> Devices { get; set; }
        }

        private class DeviceData
        {
            public string ID { get; set; }

            public string Name { get; set; }

            public int Width { get; set; }

            public int Height { get; set; }

            /// <summary>
            /// Chooses between an OutputDevice and a PhysicalDevice placeholder when the device is
            /// not present.
            /// </summary>
            public bool IsOutput { get; set; }
        }
    }
}
