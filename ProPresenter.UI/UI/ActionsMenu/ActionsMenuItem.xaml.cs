using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProPresenter.DO.Communication;

namespace ProPresenter.UI.ActionsMenu
{
    /// <summary>The actions submenu of the slide and macro context menus, bound to an IActionsMenuVM.</summary>
    public partial class ActionsMenuItem : MenuItem
    {
        public ActionsMenuItem()
        {
            InitializeComponent();
        }

        private void OnPick(object sender, RoutedEventArgs e) => Pick(sender, e);

        /// <summary>Hands the item picked in a submenu to the submenu's command (its Tag).</summary>
        public static void Pick(object sender, RoutedEventArgs e)
        {
            var command = (ICommand)((MenuItem)sender).Tag;
            var item = ((FrameworkElement)e.OriginalSource).DataContext;
            if (e.OriginalSource != sender && command.CanExecute(item))
            {
                command.Execute(item);
            }
            e.Handled = true;
        }

        private void OnAddMIDI(object sender, RoutedEventArgs e) => ((ICommand)((MenuItem)sender).Tag).Execute(new MIDICommand { Kind = "NoteOn" });
    }
}
