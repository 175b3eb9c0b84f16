/*
 * Plan-picking window: Import passes the view model's selected plan to a command set by the
 * opener, and closes only if that command accepts it.
 */
using System.Windows;
using System.Windows.Input;

namespace ProPresenter.UI.PCOLive
{
    /// <summary>Lists the organisation's plans; Import hands the selected one to SelectPCOPlanCommand.</summary>
    public partial class PCOPlanBrowser : Window
    {
        public PCOPlanBrowser()
        {
            InitializeComponent();
        }

        public ICommand SelectPCOPlanCommand { get; set; }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            var plan = (DataContext as ViewModels.IPCOLiveVM)?.SelectedPlan;
            // With no command set, or a plan the command refuses, the window stays open.
            if (SelectPCOPlanCommand?.CanExecute(plan) == true)
            {
                SelectPCOPlanCommand.Execute(plan);
                Close();
            }
        }
    }
}
