/*
 * Holds the slide's hotkey and sets it through Change.
 */
namespace ProPresenter.DO.Cues
{
    public partial class SlideCue
    {
        private SlideHotkey _hotkey;

        public SlideHotkey Hotkey
        {
            get => _hotkey;
            set => Change(ref _hotkey, value, v => Hotkey = v);
        }
    }
}
