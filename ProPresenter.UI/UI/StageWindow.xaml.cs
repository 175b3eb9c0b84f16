/*
 * Binds the stage window to its view model and keeps each screen row's layout combo box in step
 * with the view model's screen-to-layout map. Changes to the map, or a new StageLayouts value,
 * refresh the screen list. A combo box shows the mapped layout when it loads, and only a real
 * change of choice sends ChangeLayoutCommand.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ProPresenter.DO.Cues;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.Stage;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The stage window, bound to the stage VM; it hides on close and shows again.</summary>
    public partial class StageWindow : Window
    {
        public StageWindow(IStageVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // BeginInvoke queues the refresh on the window's dispatcher instead of running it
            // inside the event handler.
            viewModel.ScreenLayoutMap.Changed += () => Dispatcher.BeginInvoke(new System.Action(ScreenList.Items.Refresh));
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IStageVM.StageLayouts))
                {
                    Dispatcher.BeginInvoke(new System.Action(ScreenList.Items.Refresh));
                }
            };
        }

        private IStageVM ViewModel => (IStageVM)DataContext;

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps this instance, so the same window can be shown
            // again later.
            e.Cancel = true;
            Hide();
        }

        /// <summary>Shows the layout the map gives the row's screen.</summary>
        private void OnLayoutComboLoaded(object sender, RoutedEventArgs e)
        {
            var combo = (ComboBox)sender;
            var screen = (ScreenArrangementBase)combo.DataContext;
            // Screens are matched by ID, not by reference, so a different screen object with the
            // same ID still finds its layout.
            combo.SelectedItem = ViewModel.ScreenLayoutMap.FirstOrDefault(p => p.Key.ID == screen.ID).Value;
        }

        private void OnLayoutSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = (ComboBox)sender;
            var screen = (ScreenArrangementBase)combo.DataContext;
            var current = ViewModel.ScreenLayoutMap.FirstOrDefault(p => p.Key.ID == screen.ID).Value;
            // A selection made before the combo box has loaded is ignored. So is one equal to the
            // mapped layout, such as the one OnLayoutComboLoaded sets. Only a user's new choice of
            // a SlideCue reaches the command.
            if (combo.IsLoaded && combo.SelectedItem is SlideCue layout && layout != current)
            {
                ViewModel.ChangeLayoutCommand.Execute(new StageCueAssignmentParameter(screen, layout));
            }
        }
    }
}
