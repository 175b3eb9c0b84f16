using Pro.Common.Components;

namespace ProPresenter.Controller.Outputs.Communication
{
    /// <summary>
    /// The controller's output to communication devices (MIDI, serial, ...), driven by the core manager.
    /// The communications area adds its part in CommunicationOutput.&lt;Area&gt;.cs.
    /// </summary>
    public partial class CommunicationOutput : NotifyPropertyChangedBase
    {
        public CommunicationOutput(CoreManager manager)
        {
            Manager = manager;
        }

        public CoreManager Manager { get; }
    }
}
