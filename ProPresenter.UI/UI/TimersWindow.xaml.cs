using System;
using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The timers window, bound to the timers VM; it hides on close and shows again.</summary>
    public partial class TimersWindow : Window
    {
        public TimersWindow(ITimerCollectionVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            ((ITimerCollectionVM)DataContext).GotFocusCommand.Execute(null);
        }
    }
}
