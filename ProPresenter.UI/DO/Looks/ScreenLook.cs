/*
 * Holds what one audience screen shows under a look: a flag for each layer, a theme and a mask.
 * The mask slide is kept out of the JSON and only its MaskID is saved, so a loaded screen look has
 * a MaskID but no Mask until one is set, which is why AudienceLook.Clone copies Mask across by
 * hand.
 */
using System;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Looks
{
    /// <summary>What one audience screen shows under a look: which layers, its mask and its theme.</summary>
    public class ScreenLook : NotifyPropertyChangedBase
    {
        private SlideCue _mask;
        private Guid _themeID;
        /// <summary>
        /// The layer flags start true, so a screen look made by AudienceLook.GetScreenLook shows
        /// every layer.
        /// </summary>
        private bool _showVideoInput = true;
        private bool _showBackground = true;
        private bool _showSlide = true;
        private bool _showProps = true;
        private bool _showMessages = true;

        public Guid ScreenID { get; set; }

        /// <summary>The mask laid over the screen; null for none.</summary>
        [JsonIgnore]
        public SlideCue Mask
        {
            get => _mask;
            set
            {
                // MaskID follows every set of Mask (null gives Guid.Empty) and is updated before
                // the change notice goes out, so handlers see the two agree.
                MaskID = value?.ID ?? Guid.Empty;
                SetValue(nameof(Mask), ref _mask, value);
            }
        }

        public Guid MaskID { get; set; }

        /// <summary>The theme the screen's slides take; empty for their own.</summary>
        public Guid ThemeID
        {
            get => _themeID;
            set => SetValue(nameof(ThemeID), ref _themeID, value);
        }

        public bool ShowVideoInput
        {
            get => _showVideoInput;
            set => SetValue(nameof(ShowVideoInput), ref _showVideoInput, value);
        }

        public bool ShowBackground
        {
            get => _showBackground;
            set => SetValue(nameof(ShowBackground), ref _showBackground, value);
        }

        public bool ShowSlide
        {
            get => _showSlide;
            set => SetValue(nameof(ShowSlide), ref _showSlide, value);
        }

        public bool ShowProps
        {
            get => _showProps;
            set => SetValue(nameof(ShowProps), ref _showProps, value);
        }

        public bool ShowMessages
        {
            get => _showMessages;
            set => SetValue(nameof(ShowMessages), ref _showMessages, value);
        }
    }
}
