using System.Windows;
using System.Windows.Input;

namespace ProPresenter.UI
{
    /// <summary>
    /// Triggers slides from the keyboard: typed digits build a slide number shown in a popup (Enter triggers it),
    /// a letter key names a group label's hotkey.
    /// </summary>
    public partial class SlideTriggerControl
    {
        public static readonly DependencyProperty SlideNumberProperty = DependencyProperty.Register(nameof(SlideNumber), typeof(string), typeof(SlideTriggerControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CanShowPopupProperty = DependencyProperty.Register(nameof(CanShowPopup), typeof(bool), typeof(SlideTriggerControl),
            new PropertyMetadata(false, (d, e) => { if (!(bool)e.NewValue) { ((SlideTriggerControl)d).SlideNumber = string.Empty; } }));

        public SlideTriggerControl()
        {
            InitializeComponent();
        }

        public string SlideNumber
        {
            get => (string)GetValue(SlideNumberProperty);
            set => SetValue(SlideNumberProperty, value);
        }

        public bool CanShowPopup
        {
            get => (bool)GetValue(CanShowPopupProperty);
            set => SetValue(CanShowPopupProperty, value);
        }

        /// <summary>The last letter key typed.</summary>
        public Key SlideHotkey { get; private set; }

        /// <summary>Adds the digit to the slide number when the presentation has that many slides.</summary>
        public void UpdateSlideNumber(int digit, int slideCount)
        {
            var number = (CanShowPopup ? SlideNumber : string.Empty) + digit;
            if (int.TryParse(number, out var value) && value >= 1 && value <= slideCount)
            {
                SlideNumber = value.ToString();
                CanShowPopup = true;
            }
        }

        /// <summary>Takes the letter key as the hotkey to trigger; a typed number is dropped.</summary>
        public void UpdateSlideHotkey(Key key, int slideCount)
        {
            SlideHotkey = key;
            CanShowPopup = false;
        }
    }
}
