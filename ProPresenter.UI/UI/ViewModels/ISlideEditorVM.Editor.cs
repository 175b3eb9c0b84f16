using Pro.Editor.Canvas;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using Pro.UI.Components;
using ProPresenter.UI.SlideEditor.Pens;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>What the editor view drives: the slide shown, its viewport, selection and the pen.</summary>
    public partial interface ISlideEditorVM
    {
        CustomSlide SelectedSlide { get; }

        ViewportRequestor ViewportRequestor { get; }

        IPenTool ActivePen { get; set; }

        ICommand<CustomSlide> SelectSlideCommand { get; }

        ICommand<SlideElementBase> SelectElementCommand { get; }

        ICommand<ClosedBezierPath> FitToTextCommand { get; }
    }
}
