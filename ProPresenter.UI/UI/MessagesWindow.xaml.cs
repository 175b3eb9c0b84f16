/*
 * Lets the user pick messages and templates and edit text in a window that hides on close, passing
 * each event to the messages VM. Activation, selection and focus changes each run one VM command.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Themes;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The messages window, bound to the messages VM; it hides on close and shows again.</summary>
    public partial class MessagesWindow : Window
    {
        public MessagesWindow(IMessagesVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private IMessagesVM ViewModel => (IMessagesVM)DataContext;

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        protected override void OnActivated(System.EventArgs e)
        {
            base.OnActivated(e);
            // Runs GotFocusCommand on every activation.
            ViewModel.GotFocusCommand.Execute(null);
        }

        private void OnMessageSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The VM's list is rebuilt from the whole list selection on each change, so it matches
            // what is highlighted.
            ViewModel.SelectedMessages.Clear();
            foreach (var message in MessageList.SelectedItems.Cast<Message>())
            {
                ViewModel.SelectedMessages.Add(message);
            }
            if (e.AddedItems.Count > 0)
            {
                // The last of the added items is passed on; a change that only removes items sends
                // nothing.
                ViewModel.SelectMessageCommand.Execute(e.AddedItems[e.AddedItems.Count - 1]);
            }
        }

        private void OnTemplateSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection or a non-template item sends nothing.
            if (TemplateList.SelectedItem is TemplateSlide template)
            {
                ViewModel.SelectTemplateCommand.Execute(template);
            }
        }

        private void OnTextGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Entering the text runs the start command with false, and leaving it runs the end
            // command with true.
            ViewModel.DocumentChangeStartedCommand.Execute(false);
        }

        private void OnTextLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ViewModel.DocumentChangeEndedCommand.Execute(true);
        }
    }
}
