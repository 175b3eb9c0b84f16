using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProPresenter.DO.Arrangements;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.PresentationView
{
    /// <summary>The show view's slides: selecting them (for the edit buttons) and triggering one with a plain click.</summary>
    public partial class PresentationPanel : UserControl
    {
        public PresentationPanel()
        {
            InitializeComponent();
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
    }
}
