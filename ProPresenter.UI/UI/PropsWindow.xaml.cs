/*
 * Props window code-behind: it mirrors list selection into the view model, turns double-clicks,
 * drags and drops into view-model commands, and hides on close. A press on an item records a start
 * point. Moving past the system drag distance with the button held drags the selected props as
 * SlideCue[]. Drops are told apart by data format: SlideCue[] reorders or copies, while MediaCue[]
 * or file paths make props or fill one.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Pro.UI.Utility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.Props;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>
    /// The props window: double-click shows or hides a prop; drag to reorder (Ctrl copies); drop files or media-bin
    /// cues (MediaCue[]) to make props, or with Alt onto a prop to fill it.
    /// </summary>
    public partial class PropsWindow : Window
    {
        /// <summary>
        /// Null unless the last press landed on an item; it is cleared once a drag starts, so one
        /// press begins at most one drag.
        /// </summary>
        private Point? _dragStart;

        public PropsWindow(IPropsVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private IPropsVM ViewModel => (IPropsVM)DataContext;

        /// <summary>Hides instead of closing: the opener keeps the window and shows it again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removals are applied first, then every added cue is appended as the ListBox reports
            // it.
            e.RemovedItems.OfType<SlideCue>().ToList().ForEach(c => ViewModel.SelectedItems.Remove(c));
            e.AddedItems.OfType<SlideCue>().ToList().ForEach(ViewModel.SelectedItems.Add);
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ItemAt(e.OriginalSource) is SlideCue cue)
            {
                ViewModel.TogglePropCommand.Invoke(cue);
            }
        }

        private void OnGlobalTransitionClick(object sender, RoutedEventArgs e)
        {
            SelectorPopup.Open((UIElement)sender, ViewModel.OutputController, ViewModel.SelectedTransition, ViewModel.TransitionHandler);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on empty space clears the start point, so no drag can begin from there.
            _dragStart = ItemAt(e.OriginalSource) != null ? e.GetPosition(PropsList) : (Point?)null;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var moved = e.GetPosition(PropsList) - _dragStart.Value;
            if (System.Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || System.Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                _dragStart = null;
                // The payload is the view model's whole selection copied to an array, not just the
                // pressed item.
                DragDrop.DoDragDrop(PropsList, new DataObject(typeof(SlideCue[]), ViewModel.SelectedItems.ToArray()), DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var target = ItemAt(e.OriginalSource) as SlideCue;
            // Without a target the index is the item count, meaning after the last prop. With
            // three props, a drop on blank space gives 3 and a drop on the second prop gives 1.
            var index = target == null ? PropsList.Items.Count : PropsList.Items.IndexOf(target);
            if (e.Data.GetData(typeof(SlideCue[])) is SlideCue[] cues)
            {
                // On blank space the move targets the last prop with DroppedBefore false, so the
                // cues land after it. On an item they land before it, and Ctrl makes the move a
                // copy.
                ViewModel.MoveToCommand.Invoke(new DragDropCommandParameters<SlideCue, PresentationBase>
                {
                    Items = cues,
                    TargetItem = target ?? PropsList.Items.OfType<SlideCue>().LastOrDefault(),
                    DroppedBefore = target != null,
                    Copy = (e.KeyStates & DragDropKeyStates.ControlKey) != 0
                });
            }
            else
            {
                // Alt is read from the live keyboard, not from the drop's key states, and counts
                // only when a prop is under the cursor.
                var inside = target != null && (Keyboard.Modifiers & ModifierKeys.Alt) != 0;
                var parameters = new DropMediaCommandParameters { DropIndex = index, IsDropInside = inside, TargetProp = inside ? target : null };
                if (e.Data.GetData(typeof(MediaCue[])) is MediaCue[] mediaCues)
                {
                    parameters.MediaCues = mediaCues;
                    ViewModel.DropMediaCueCommand.Invoke(parameters);
                }
                else if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
                {
                    parameters.Files = files;
                    ViewModel.DropFilesCommand.Invoke(parameters);
                }
            }
        }

        private object ItemAt(object source)
        {
            // Walks up the visual tree from the hit element and returns null when no ListBoxItem
            // encloses it.
            for (var element = source as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
            {
                if (element is ListBoxItem item)
                {
                    return item.DataContext;
                }
            }
            return null;
        }
    }
}
