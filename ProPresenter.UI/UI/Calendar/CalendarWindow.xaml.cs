using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Calendar
{
    /// <summary>The calendar: events, their times, repeat days and targets. Closing hides it.</summary>
    public partial class CalendarWindow : Window
    {
        public CalendarWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
