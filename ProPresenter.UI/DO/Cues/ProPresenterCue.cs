using Pro.DO.Triggering;

namespace ProPresenter.DO.Cues
{
    /// <summary>An item of a library or playlist.</summary>
    public abstract class ProPresenterCue : Cue
    {
    }
}
