/*
 * Wraps the What's New window behind IWhatsNewPrompt. The window is built on the first Show or
 * Close with the given view model as data context, and its Closing event is forwarded as Closed.
 */
using ProPresenter.UI.ViewModels.WhatsNew;
using ProPresenter.UI.WhatsNew;
using System;
using System.Windows;

namespace ProPresenter.ViewModels.WhatsNew
{
    public class WhatsNewPrompt : IWhatsNewPrompt
    {
        private readonly Lazy<WhatsNewDialog> _whatsNewDialog;

        public event Action Closed;

        public WhatsNewPrompt(WhatsNewVM vm)
        {
            _whatsNewDialog = new Lazy<WhatsNewDialog>(() =>
            {
                WhatsNewDialog dialog = new WhatsNewDialog
                {
                    DataContext = vm
                };

                dialog.Closing += (s, e) => Closed?.Invoke();

                return dialog;
            });
        }

        public void Show()
        {
            // Opens the window non-modally, unlike the welcome dialog's ShowDialog.
            _whatsNewDialog.Value.Show();
        }
        public void Close()
        {
            _whatsNewDialog.Value.Close();
        }
    }
}
