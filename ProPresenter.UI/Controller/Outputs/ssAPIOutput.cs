using Pro.Common.Components;

namespace ProPresenter.Controller.Outputs
{
    /// <summary>
    /// The output controller: the screens and outputs the controller renders to, and the inputs it can take.
    /// Each area adds its part in ssAPIOutput.&lt;Area&gt;.cs.
    /// </summary>
    public partial class ssAPIOutput : NotifyPropertyChangedBase
    {
        public ssAPIOutput(CoreManager manager)
        {
            Manager = manager;
        }

        public CoreManager Manager { get; }
    }
}
