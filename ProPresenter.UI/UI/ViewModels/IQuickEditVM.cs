using Pro.Common.Mathematics;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>Edits a slide's text in place, over its thumbnail.</summary>
    public interface IQuickEditVM
    {
        bool CanEdit(CustomSlide slide);
        void Edit(ArrangedCue cue, Vector2<double> position, Vector2<double> containerSize, Vector2<double> renderSize);
        void HideQuickEditWindow();
    }
}
