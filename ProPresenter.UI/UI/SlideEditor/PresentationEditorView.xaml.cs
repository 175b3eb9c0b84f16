using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.Common.Mathematics;
using Pro.Editor.Canvas;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.SlideEditor
{
    /// <summary>
    /// The slide editor: its slides, the selected slide's elements on a canvas that shows the whole slide (so the viewport is the slide),
    /// and the commands of its menus. A click selects; with the pen active, it adds a point (a double click ends the path).
    /// </summary>
    public partial class PresentationEditorView : UserControl
    {
        public PresentationEditorView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.OldValue is INotifyPropertyChanged old)
                {
                    old.PropertyChanged -= OnEditorChanged;
                }
                if (e.NewValue is INotifyPropertyChanged editor)
                {
                    editor.PropertyChanged += OnEditorChanged;
                }
                UpdateViewport();
            };
        }

        private ISlideEditorVM Editor => DataContext as ISlideEditorVM;

        private void OnEditorChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISlideEditorVM.SelectedSlide))
            {
                // The canvas shows another slide: what was selected on the last one is no longer.
                Editor?.SelectedCanvasElements.Clear();
                UpdateViewport();
            }
        }

        private void UpdateViewport()
        {
            if (Editor?.SelectedSlide != null)
            {
                Editor.ViewportRequestor.Viewport = new CanvasViewport(Vector2<double>.Zero, Editor.SelectedSlide.Size);
            }
        }

        private void OnSlideClicked(object sender, SelectionChangedEventArgs e)
        {
            if (SlideList.SelectedItem is CustomSlide slide && slide != Editor?.SelectedSlide)
            {
                Editor?.SelectSlideCommand.Execute(slide);
            }
        }

        // Slides dragged onto another slide move after it (copied with Ctrl).
        private void OnSlideDragged(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && Editor?.SelectedSlides.Any() == true)
            {
                DragDrop.DoDragDrop(SlideList, new DataObject(typeof(CustomSlide[]), Editor.SelectedSlides.ToArray()), DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        private void OnSlideDropped(object sender, DragEventArgs e)
        {
            var copy = e.KeyStates.HasFlag(DragDropKeyStates.ControlKey);
            if (e.Data.GetData(typeof(CustomSlide[])) is CustomSlide[] slides && (e.OriginalSource as FrameworkElement)?.DataContext is CustomSlide target && (copy || !slides.Contains(target)))
            {
                Editor.MoveSlidesCommand.Execute(new DragDropCommandParameters<CustomSlide, PresentationBase> { Items = slides, TargetItem = target, Copy = copy });
            }
        }

        // Media files dropped on the slide become elements centred where they fall.
        private void OnCanvasDropped(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                var point = e.GetPosition(SlideCanvas);
                Editor?.ImportMediaCommand.Execute((files.Select(f => new FileInfo(f)).ToArray(), new Vector2<double>(point.X, point.Y)));
            }
        }

        private void OnElementClicked(object sender, MouseButtonEventArgs e)
        {
            if (Editor?.ActivePen == null && ((FrameworkElement)sender).DataContext is SlideElementBase element)
            {
                Editor.SelectElementCommand.Execute(element);
                e.Handled = true;
            }
        }

        private void OnCanvasClicked(object sender, MouseButtonEventArgs e)
        {
            var pen = Editor?.ActivePen;
            if (pen == null)
            {
                Editor?.SelectedCanvasElements.Clear();
                return;
            }
            var point = e.GetPosition(SlideCanvas);
            pen.AddPoint(new Vector2<double>(point.X, point.Y));
            if (e.ClickCount > 1)
            {
                pen.Complete(Editor.SelectedSlide);
                Editor.ActivePen = null;
            }
        }
    }
}
