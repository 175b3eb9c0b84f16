using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>A button of a quick search preview.</summary>
    public interface ISearchCommandVM
    {
        string Text { get; }
        ICommand ExecuteCommand { get; }
        bool IsVisible { get; }
    }
}
