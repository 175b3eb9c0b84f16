namespace ProPresenter.DO.Cues
{
    /// <summary>A slide cue copies itself deeply (masks are copied and pasted as slide cues).</summary>
    public partial class SlideCue : Pro.Common.Components.ICloneable<SlideCue>
    {
    }
}
