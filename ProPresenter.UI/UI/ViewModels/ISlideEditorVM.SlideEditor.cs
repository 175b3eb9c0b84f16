using System.IO;
using Pro.Common.Mathematics;
using Pro.UI.Components;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.UI.Thumbnails;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ISlideEditorVM
    {
        /// <summary>Slides dropped on a slide: moved, or copied, after it.</summary>
        ICommand<DragDropCommandParameters<CustomSlide, PresentationBase>> MoveSlidesCommand { get; }

        /// <summary>Media files dropped on the slide, at a point of it.</summary>
        ICommand<(FileInfo[] Files, Vector2<double> Position)> ImportMediaCommand { get; }
    }
}
