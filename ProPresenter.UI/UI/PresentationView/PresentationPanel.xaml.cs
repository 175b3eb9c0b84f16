using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.DO.Triggering;
using Pro.UI.Utility;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.ActionsMenu;
using ProPresenter.UI.ActionPalette;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.PresentationView
{
    /// <summary>The show view's slides: selecting them (for the edit buttons) and triggering one with a plain click.</summary>
    public partial class PresentationPanel : UserControl
    {
        public PresentationPanel()
        {
            InitializeComponent();
            // The action editor opens at the slide's thumbnail.
            DataContextChanged += (s, e) =>
            {
                if (ViewModel != null)
                {
                    ViewModel.FindThumbnailProvider = cue => this.FindVisualChild<Thumbnail>(t => t.DataContext == cue);
                }
            };
        }

        private Point? _dragStart;

        private IPresentationVM ViewModel => DataContext as IPresentationVM;

        private void OnPick(object sender, RoutedEventArgs e) => ActionsMenuItem.Pick(sender, e);

        private void OnGlobalTransitionClick(object sender, RoutedEventArgs e)
        {
            SelectorPopup.Open((UIElement)sender, ViewModel.OutputController, ViewModel.SelectedTransition, ViewModel.TransitionHandler);
        }

        /// <summary>Hands the placeholder item to the link command of the control (its Tag).</summary>
        private static void Link(object sender, LinkCommandParameters parameters)
        {
            var command = (ICommand)((FrameworkElement)sender).Tag;
            if (command.CanExecute(parameters))
            {
                command.Execute(parameters);
            }
        }

        private void OnLink(object sender, RoutedEventArgs e) => Link(sender, new LinkCommandParameters((ProPresenterCue)((FrameworkElement)sender).DataContext));

        /// <summary>Files dropped on a placeholder item are imported and linked to it; a media bin item is linked as it is.</summary>
        private void OnPlaceholderDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                Link(sender, new LinkCommandParameters((ProPresenterCue)((FrameworkElement)sender).DataContext, files.Select(f => new FileInfo(f)).ToList()));
            }
            else if (e.Data.GetData(typeof(MediaCue[])) is MediaCue[] media)
            {
                ViewModel.LinkMediaCommand.Invoke(new LinkCommandParameters((ProPresenterCue)((FrameworkElement)sender).DataContext) { Media = media.FirstOrDefault()?.MediaAction.Media });
            }
        }

        private void OnSlidesSelected(object sender, SelectionChangedEventArgs e)
        {
            var selected = ViewModel?.SelectedSlides;
            if (selected == null)
            {
                return;
            }
            e.RemovedItems.OfType<ArrangedCue>().ToList().ForEach(c => selected.Remove(c));
            e.AddedItems.OfType<ArrangedCue>().Where(c => !selected.Contains(c)).ToList().ForEach(selected.Add);
        }

        private void OnSlideClicked(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.None && (e.OriginalSource as FrameworkElement)?.DataContext is ArrangedCue cue)
            {
                ViewModel?.TriggerSlideCommand.Execute(cue);
            }
        }

        /// <summary>The actions menu acts on the slide it was opened on (and the other selected ones).</summary>
        private void OnSlideMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ViewModel.CustomSlideMenuVM.SelectedSlide = ((FrameworkElement)sender).DataContext as ArrangedCue;
            ViewModel.CustomSlideMenuVM.MenuTarget = sender;
            ((Thumbnail)sender).Source = ViewModel.CustomSlideMenuVM.SelectedSlide;
        }

        private void OnSlidePressed(object sender, MouseButtonEventArgs e) => _dragStart = e.GetPosition((IInputElement)sender);

        /// <summary>The list's selected slides are dragged once the mouse moves far enough with the button down.</summary>
        private void OnSlideDragged(object sender, MouseEventArgs e)
        {
            var slides = ((ListBox)sender).SelectedItems.OfType<ArrangedCue>().ToArray();
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed || slides.Length == 0)
            {
                return;
            }
            var moved = e.GetPosition((IInputElement)sender) - _dragStart.Value;
            if (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                _dragStart = null;
                DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(typeof(ArrangedCue[]), slides), DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        /// <summary>Slides dragged onto a slide move before or after it (copied with Ctrl), or are copied in from another presentation;
        /// kinds dragged from the action palette, or media files: onto a slide they go to it, elsewhere in the list they make new slides.</summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var thumbnail = (e.OriginalSource as DependencyObject)?.FindVisualParent<Thumbnail>(true);
            var cue = thumbnail?.DataContext as ArrangedCue;
            var document = (IDocumentCue)((FrameworkElement)sender).DataContext;
            if (e.Data.GetData(typeof(ArrangedCue[])) is ArrangedCue[] slides)
            {
                var presentation = document.DocumentAction.Presentation;
                var copy = e.KeyStates.HasFlag(DragDropKeyStates.ControlKey);
                if (cue != null && (copy || !slides.Contains(cue)))
                {
                    var command = slides.All(s => s.Source.ParentPresentation == presentation) ? ViewModel.MoveToCommand : ViewModel.DroppedIntoCommand;
                    command.Execute(new DragDropCommandParameters<ArrangedCue, PresentationBase> { Items = slides, TargetItem = cue, Source = presentation, Copy = copy, DroppedBefore = e.GetPosition(thumbnail).X < thumbnail.ActualWidth / 2 });
                }
            }
            else if (e.Data.GetData(typeof(ActionType[])) is ActionType[] types)
            {
                ViewModel?.AddDroppedActionCommand.Execute((document, new ActionCommandParameters { TargetThumbnail = cue == null ? null : new Thumbnail { Source = cue }, ActionTypes = types }));
            }
            else if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                ViewModel?.DropMediaFilesCommand.Execute((document, new DropMediaFilesCommandParameters { Files = files.Select(f => new FileInfo(f)).ToList(), TargetItem = cue?.Source }));
            }
        }
    }
}
