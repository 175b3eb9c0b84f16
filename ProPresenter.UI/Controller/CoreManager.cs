using Pro.Common.Components;
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    /// <summary>
    /// The controller: what the program shows on its outputs, driven through the native core.
    /// Each area adds its part in CoreManager.&lt;Area&gt;.cs.
    /// </summary>
    public partial class CoreManager : NotifyPropertyChangedBase
    {
        public CoreManager(ProCoreInstance proCore)
        {
            ProCore = proCore;
            NetworkCommandTrigger = new NetworkCommandTrigger();
            ConnectLiveState();
        }

        public ProCoreInstance ProCore { get; }

        /// <summary>Tells linked machines (Network Link) what this one triggers.</summary>
        public NetworkCommandTrigger NetworkCommandTrigger { get; }
    }
}
