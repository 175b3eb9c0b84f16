using System;

namespace ProPresenter.ViewModels
{
    /// <summary>The answers when removing the screen being recorded.</summary>
    [Flags]
    public enum RemoveScreenButtons
    {
        None = 0,
        DELETE = 1,
        CANCEL = 2
    }
}
