using System;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ITimerVM
    {
        Guid ID { get; }
    }
}
