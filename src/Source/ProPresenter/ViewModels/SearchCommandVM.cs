/*
 * Holds the label and the two commands for one action in a search preview, plus a visibility flag
 * that the search page toggles per context mode.
 */
using Pro.Common.Components;
using ProPresenter.UI.ViewModels;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public class SearchCommandVM : NotifyPropertyChangedBase, ISearchCommandVM
    {
        public string Text { get; }

        public ICommand BindCommand { get; }

        public ICommand ExecuteCommand { get; }

        public bool IsVisible
        {
            get => _isVisible;
            set => this.SetValue(nameof(IsVisible), ref _isVisible, value);
        }

        /// <summary>
        /// Visible by default. MultiTracksSearchPageVM hides one of its two commands depending on
        /// the context mode.
        /// </summary>
        private bool _isVisible = true;

        public SearchCommandVM(string text, ICommand bindCommand, ICommand executeCommand)
        {
            Text = text;
            BindCommand = bindCommand;
            ExecuteCommand = executeCommand;
        }
    }
}
