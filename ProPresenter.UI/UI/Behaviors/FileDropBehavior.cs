/*
 * An attached Command property: once it is set, dropping is enabled on the element and its Drop
 * event is hooked. Dropped files are packed into DropFilesCommandParameters and run through the
 * command. The target is the data context under the drop point, read as a library, a playlist or a
 * cue.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.LibraryView;

namespace ProPresenter.UI.Behaviors
{
    /// <summary>Turns files dropped on an element into its command, with the library or playlist dropped on (its data context) and the index of the item dropped on.</summary>
    public static class FileDropBehavior
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(FileDropBehavior), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject element) => (ICommand)element.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject element, ICommand value) => element.SetValue(CommandProperty, value);

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.AllowDrop = true;
                // Unsubscribing before subscribing keeps a single handler even when the command is
                // set again.
                element.Drop -= OnDrop;
                element.Drop += OnDrop;
            }
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            // Drops other than files are ignored and left unhandled.
            if (!(e.Data.GetData(DataFormats.FileDrop) is string[] files))
            {
                return;
            }
            var target = (e.OriginalSource as FrameworkElement)?.DataContext;
            var list = sender as ItemsControl;
            // The index comes from the sender's items only when the sender is an ItemsControl and
            // the drop hit a cue; otherwise it is -1.
            var parameters = new DropFilesCommandParameters
            {
                Filenames = files,
                TargetLibrary = target as Library,
                TargetPlaylist = target as IPlaylist<ProPresenterCue>,
                DropIndex = list != null && target is ProPresenterCue ? list.Items.IndexOf(target) : -1
            };
            var command = GetCommand((DependencyObject)sender);
            // The drop is marked handled only when the command accepts it, so a refused drop stays
            // unhandled.
            if (command?.CanExecute(parameters) == true)
            {
                command.Execute(parameters);
                e.Handled = true;
            }
        }
    }
}
