/*
 * Collects analytics event texts for a console window bound to this view model.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>The analytics console's events, shown in their own window.</summary>
    public class AnalyticsConsoleVM : IAnalyticsConsoleVM
    {
        public ObservableCollection<string> Events { get; } = new ObservableCollection<string>();

        public void AddEvent(string text)
        {
            // Posted to the dispatcher so the bound collection changes on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(() => Events.Add(text));
        }

        public void Show()
        {
            // Each call opens another window.
            new AnalyticsConsoleWindow { DataContext = this }.Show();
        }
    }
}
