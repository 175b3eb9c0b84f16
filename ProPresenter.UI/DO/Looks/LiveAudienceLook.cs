using System;
using System.Linq;
using Pro.Common.Components;

namespace ProPresenter.DO.Looks
{
    /// <summary>
    /// The look the audience screens show now: a working copy of the look made live (or of the
    /// default look), which can be saved back into that look or reset to it.
    /// </summary>
    public class LiveAudienceLook : NotifyPropertyChangedBase
    {
        public const string DefaultLookName = "Default";

        private AudienceLook _live = new AudienceLook { Name = DefaultLookName };
        private AudienceLookCollection _looks;

        /// <summary>The working copy on the screens.</summary>
        public AudienceLook Live
        {
            get => _live;
            set => SetValue(nameof(Live), ref _live, value);
        }

        /// <summary>The look made live; empty for the default look.</summary>
        public Guid SourceID { get; set; }

        /// <summary>Raised when the live look changes or is saved.</summary>
        public event Action Changed;

        /// <summary>The looks it saves into and resets from.</summary>
        public void Attach(AudienceLookCollection looks)
        {
            _looks = looks;
        }

        public bool IsLive(AudienceLook look) => look != null && look.ID == SourceID;

        public void MakeLive(AudienceLook look)
        {
            SourceID = look?.ID ?? Guid.Empty;
            Live = look?.Clone() ?? new AudienceLook { Name = DefaultLookName };
            if (look != null)
            {
                Live.Name = look.Name;
            }
            Changed?.Invoke();
        }

        /// <summary>Writes the live copy's screen settings back into the look it came from.</summary>
        public void Save()
        {
            var source = _looks?.FirstOrDefault(IsLive);
            if (source != null)
            {
                source.ScreenLooks.Clear();
                Live.Clone().ScreenLooks.ToList().ForEach(source.ScreenLooks.Add);
            }
            Changed?.Invoke();
        }

        /// <summary>Goes back to the default look: every layer on every screen.</summary>
        public void Reset()
        {
            MakeLive(null);
        }
    }
}
