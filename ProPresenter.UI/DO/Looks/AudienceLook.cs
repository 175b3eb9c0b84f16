using System;
using Pro.Common.Components;

namespace ProPresenter.DO.Looks
{
    /// <summary>A look: which layers the audience screens show.</summary>
    public class AudienceLook : NotifyPropertyChangedBase
    {
        private string _name;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        /// <summary>What each screen shows under this look.</summary>
        public System.Collections.ObjectModel.ObservableCollection<ScreenLook> ScreenLooks { get; set; } = new System.Collections.ObjectModel.ObservableCollection<ScreenLook>();

        /// <summary>A copy with an ID of its own.</summary>
        public AudienceLook Clone()
        {
            var clone = System.Text.Json.JsonSerializer.Deserialize<AudienceLook>(System.Text.Json.JsonSerializer.Serialize(this));
            clone.ID = Guid.NewGuid();
            foreach (var (copy, screenLook) in System.Linq.Enumerable.Zip(clone.ScreenLooks, ScreenLooks))
            {
                copy.Mask = screenLook.Mask;
            }
            return clone;
        }

        /// <summary>The screen look of the screen, made (showing every layer) when it has none yet.</summary>
        public ScreenLook GetScreenLook(Guid screenID)
        {
            var screenLook = System.Linq.Enumerable.FirstOrDefault(ScreenLooks, l => l.ScreenID == screenID);
            if (screenLook == null)
            {
                screenLook = new ScreenLook { ScreenID = screenID };
                ScreenLooks.Add(screenLook);
            }
            return screenLook;
        }
    }
}
