using System;

namespace ProPresenter.DO.LiveVideo
{
    /// <summary>A video input (camera, capture card) of the machine.</summary>
    public class LiveVideoInput : Pro.Common.Components.NotifyPropertyChangedBase
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        /// <summary>The name lists and cues show.</summary>
        public string LongName => Name;
    

        private InputColor _displayColor;

        /// <summary>The colour the input is marked with in lists.</summary>
        public InputColor DisplayColor
        {
            get => _displayColor;
            set => SetValue(nameof(DisplayColor), ref _displayColor, value);
        }
    }
}
