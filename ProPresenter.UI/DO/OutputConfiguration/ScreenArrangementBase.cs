using System;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A screen of an output (audience or stage).</summary>
    public class ScreenArrangementBase
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        /// <summary>The output it belongs to.</summary>
        public ScreenTargetType ScreenTargetType { get; set; }

        public virtual ScreenArrangementType ArrangementType => ScreenArrangementType.Single;

        /// <summary>Its parts, one per device, left to right.</summary>
        public System.Collections.ObjectModel.ObservableCollection<Screen> Screens { get; } = new System.Collections.ObjectModel.ObservableCollection<Screen>();

        /// <summary>Its size in pixels: its devices side by side (1920 by 1080 while it has none).</summary>
        public virtual Pro.Common.Mathematics.Vector2<double> TotalSize
        {
            get
            {
                var devices = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(Screens, s => s.OutputDevice), d => d != null));
                return devices.Count == 0
                    ? new Pro.Common.Mathematics.Vector2<double>(1920.0, 1080.0)
                    : new Pro.Common.Mathematics.Vector2<double>(System.Linq.Enumerable.Sum(devices, d => d.Width) - Overlap * (devices.Count - 1), System.Linq.Enumerable.Max(devices, d => d.Height));
            }
        }

        /// <summary>The pixels neighbouring devices share (edge blend only).</summary>
        public virtual int Overlap => 0;

        /// <summary>A copy of its name, kind and devices.</summary>
        public Pro.SerializationInterop.RVProtoData.ProPresenterScreen Serialize()
        {
            return new Pro.SerializationInterop.RVProtoData.ProPresenterScreen
            {
                Name = Name,
                Devices = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(Screens, s => (object)s.OutputDevice))
            };
        }

        /// <summary>Takes the name and devices of the copy (its first devices, as many as it has parts); null leaves it as it is.</summary>
        public void Deserialize(Pro.SerializationInterop.RVProtoData.ProPresenterScreen screen)
        {
            if (screen == null)
            {
                return;
            }
            Name = screen.Name;
            for (var i = 0; i < Screens.Count; i++)
            {
                Screens[i].OutputDevice = i < screen.Devices.Count ? screen.Devices[i] as DeviceBase : null;
            }
        }

        /// <summary>Marks its parts whose device one of the other screens shows on too.</summary>
        public void CheckForConflicts(System.Collections.Generic.IEnumerable<Screen> others)
        {
            foreach (var screen in Screens)
            {
                screen.HasConflict = screen.OutputDevice != null && others != null && System.Linq.Enumerable.Any(others, o => o.OutputDevice?.ID == screen.OutputDevice.ID);
            }
        }
    }
}
