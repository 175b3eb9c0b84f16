namespace ProPresenter.UI.CueInspector
{
    /// <summary>What the media inspector is opened on: the cue or media item, and the tab to show.</summary>
    public class InspectorParameter
    {
        public InspectorParameter(object target, int tabIndex = 0)
        {
            Target = target;
            TabIndex = tabIndex;
        }

        public object Target { get; }

        public int TabIndex { get; }
    }
}
