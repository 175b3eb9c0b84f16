/*
 * Holds a clear group's settings as plain properties, the form ClearGroup wraps and edits and the
 * JSON converter writes and reads. Clone gives each copy its own target lists, so toggling a
 * target on a copy leaves the original's lists alone.
 */
using System.Collections.Generic;
using Pro.UI.Controls;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.ClearGroups
{
    /// <summary>The stored form of a clear group.</summary>
    public class ClearGroupData
    {
        public string Name { get; set; }

        public List<ClearType> ClearTargets { get; set; } = new List<ClearType>();

        public List<OutputDestination> TimelineTargets { get; set; } = new List<OutputDestination>();

        public bool ClearNextSlide { get; set; }

        public ImageType ImageType { get; set; }

        /// <summary>The custom icon, encoded as PNG.</summary>
        public byte[] IconData { get; set; }

        public bool IsIconTinted { get; set; }

        /// <summary>The tint colour as 0xAARRGGBB.</summary>
        public uint IconTint { get; set; } = 0xFFFFFFFF;

        public bool IsHiddenInPreview { get; set; }

        public ClearGroupData Clone()
        {
            var copy = (ClearGroupData)MemberwiseClone();
            // New lists are needed because MemberwiseClone would share them. The icon byte array
            // stays shared, and ClearGroup's Icon setter replaces that array rather than editing
            // it.
            copy.ClearTargets = new List<ClearType>(ClearTargets);
            copy.TimelineTargets = new List<OutputDestination>(TimelineTargets);
            return copy;
        }
    }
}
