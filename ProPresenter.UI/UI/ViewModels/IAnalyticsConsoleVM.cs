using System.Collections.ObjectModel;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The analytics console: the usage events as they are published.</summary>
    public interface IAnalyticsConsoleVM
    {
        ObservableCollection<string> Events { get; }

        void AddEvent(string text);

        void Show();
    }
}
