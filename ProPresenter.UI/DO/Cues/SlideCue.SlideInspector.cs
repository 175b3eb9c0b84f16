namespace ProPresenter.DO.Cues
{
    public partial class SlideCue
    {
        /// <summary>Gives this slide the hotkey (null clears it).</summary>
        public void AssignHotkey(SlideHotkey hotkey) => Hotkey = hotkey;
    }
}
