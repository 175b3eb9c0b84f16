using ProPresenter.DO.Calendar;
using ProPresenter.UI.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ProPresenter.UI.Calendar
{
    /// <summary>The calendar: events, their times, repeat days and targets. Closing hides it.</summary>
    public partial class CalendarWindow : Window
    {
        public CalendarWindow()
        {
            InitializeComponent();
        }

        /// <summary>The lists share one selection: the one clicked sets it (the others then show none).</summary>
        private void OnEventSelected(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is ICalendarVM vm && e.AddedItems.Count > 0 && e.AddedItems[0] is Event selected)
            {
                vm.SelectedEvent = selected;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
