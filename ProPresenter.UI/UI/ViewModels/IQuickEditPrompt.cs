using Pro.Common.Mathematics;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The window in which quick edit shows a slide's text.</summary>
    public interface IQuickEditPrompt
    {
        void Show(Vector2<double> position);
        void Hide();
    }
}
