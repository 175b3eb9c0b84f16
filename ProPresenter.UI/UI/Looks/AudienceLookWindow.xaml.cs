/*
 * A looks window that hides instead of closing. It updates the VM's SelectedLooks from each
 * selection change one step at a time: removed looks are taken out, and added looks go in only
 * when absent, so this handler adds no duplicates.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ProPresenter.DO.Looks;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Looks
{
    /// <summary>The looks window (screens menu, Edit Looks); its opener keeps it, so it hides on close.</summary>
    public partial class AudienceLookWindow : Window
    {
        public AudienceLookWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is IAudienceLookVM viewModel)
            {
                e.RemovedItems.OfType<AudienceLook>().ToList().ForEach(l => viewModel.SelectedLooks.Remove(l));
                e.AddedItems.OfType<AudienceLook>().Where(l => !viewModel.SelectedLooks.Contains(l)).ToList().ForEach(viewModel.SelectedLooks.Add);
            }
        }
    }
}
