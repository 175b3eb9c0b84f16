/*
 * Copies the macro list's selection into the VM and triggers a macro on double-click. It turns
 * drops into a MacroDropParameter for DropActionCommand. A drop finds the list item under the
 * pointer by walking up the visual tree, then uses the pointer's height within that item to choose
 * before or after, and whether the drop lands between macros. The context menu records the item it
 * opened on as MenuTarget.
 */
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Pro.UI.Utility;
using ProPresenter.UI.Macros;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>
    /// The macros window: double-click a macro to trigger it; drop files, media, actions and the like on a
    /// macro to add them to it, or between macros to make new ones.
    /// </summary>
    public partial class MacrosWindow : Window
    {
        public MacrosWindow(IMacroCollectionVM viewModel)
        {
            InitializeComponent();
            ColorPicker.ItemsSource = new[] { Colors.Gray, Colors.Red, Colors.Orange, Colors.Gold, Colors.Green, Colors.DodgerBlue, Colors.Purple };
            DataContext = viewModel;
        }

        private IMacroCollectionVM ViewModel => (IMacroCollectionVM)DataContext;

        /// <summary>Hides instead of closing: the opener keeps the window and shows it again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.SelectedMacros.Clear();
            foreach (IMacroItemVM item in MacroList.SelectedItems)
            {
                ViewModel.SelectedMacros.Add(item);
            }
        }

        private void OnItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount is 2 on the second press of a double-click; single presses fall through.
            if (e.ClickCount == 2 && ((FrameworkElement)sender).DataContext is IMacroItemVM item)
            {
                ViewModel.TriggerMacroCommand.Invoke(item);
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var target = ItemUnder(e.OriginalSource as DependencyObject);
            // File drops become FileInfo objects; any other data is read in its first listed
            // format and flattened by Items.
            var items = e.Data.GetDataPresent(DataFormats.FileDrop)
                ? ((string[])e.Data.GetData(DataFormats.FileDrop)).Select(f => new FileInfo(f)).ToArray()
                : Items(e.Data.GetData(e.Data.GetFormats().First()));
            ViewModel.DropActionCommand.Invoke(new MacroDropParameter
            {
                Target = target,
                DroppedItems = items,
                DropBefore = target != null && e.GetPosition(target).Y < target.ActualHeight / 2,
                DropOutside = target != null && (Keyboard.Modifiers & ModifierKeys.Alt) == 0 && IsNearEdge(target, e.GetPosition(target).Y)
            });
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e) => ViewModel.MenuTarget = ItemUnder(e.OriginalSource as DependencyObject);

        /// <summary>
        /// A string is enumerable as chars, so it is excluded and wrapped as a single item, as is
        /// any data that is not a list.
        /// </summary>
        private static object[] Items(object data) => data is IEnumerable list && !(data is string) ? list.Cast<object>().ToArray() : new[] { data };

        /// <summary>A drop on the top or bottom quarter of a macro goes between macros (new macros).</summary>
        private static bool IsNearEdge(FrameworkElement target, double y) => y < target.ActualHeight / 4 || y > target.ActualHeight * 3 / 4;

        private static ListBoxItem ItemUnder(DependencyObject element)
        {
            while (element != null && !(element is ListBoxItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element as ListBoxItem;
        }
    }
}
