using System;

namespace ProPresenter.UI.ViewModels.WhatsNew
{
    /// <summary>Shows and closes the What's New window.</summary>
    public interface IWhatsNewPrompt
    {
        event Action Closed;

        void Show();

        void Close();
    }
}
