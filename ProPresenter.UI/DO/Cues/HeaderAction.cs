/*
 * Holds a header's colour, starting from a fixed default, and notifies through SetValue on change.
 * HeaderCue turns that notice into a change of the header.
 */
using Pro.Common.Components;
using Pro.Common.Utility;

namespace ProPresenter.DO.Cues
{
    /// <summary>A header's colour.</summary>
    public class HeaderAction : NotifyPropertyChangedBase
    {
        private ColorValue _color = new ColorValue(255, 128, 128, 128);

        public ColorValue Color
        {
            get => _color;
            set => SetValue(ref _color, value, nameof(Color));
        }
    }
}
