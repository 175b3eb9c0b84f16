using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.DO.Triggering;
using Pro.UI.Utility;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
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

        private IPresentationVM ViewModel => DataContext as IPresentationVM;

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
        }

        /// <summary>Kinds dragged from the action palette, or media files: onto a slide they go to it, elsewhere in the list they make new slides.</summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var cue = (e.OriginalSource as DependencyObject)?.FindVisualParent<Thumbnail>(true)?.DataContext as ArrangedCue;
            var document = (IDocumentCue)((FrameworkElement)sender).DataContext;
            if (e.Data.GetData(typeof(ActionType[])) is ActionType[] types)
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
