using System;
using ProPresenter.DO.Media;

namespace ProPresenter.ViewModels
{
    /// <summary>Tells a transport bar which media is on its layer (null once cleared).</summary>
    public interface ITransportMediaProvider
    {
        event Action<MediaBase> MediaTriggered;
    }
}
