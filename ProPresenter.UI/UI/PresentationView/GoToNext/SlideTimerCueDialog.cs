using System.Windows.Controls;
using System.Windows.Data;

namespace ProPresenter.UI.PresentationView.GoToNext
{
    /// <summary>The content of the go-to-next timer dialog: after how many seconds, and whether to loop to the first slide.</summary>
    public class SlideTimerCueDialog : StackPanel
    {
        public SlideTimerCueDialog()
        {
            DataContext = this;
            var seconds = new TextBox();
            seconds.SetBinding(TextBox.TextProperty, new Binding(nameof(Duration)));
            var loop = new CheckBox { Content = "Loop to beginning" };
            loop.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(LoopToBeginning)));
            loop.SetBinding(IsEnabledProperty, new Binding(nameof(LoopToBeginningAvailable)));
            Children.Add(seconds);
            Children.Add(loop);
        }

        public double Duration { get; set; }

        public bool LoopToBeginning { get; set; }

        public bool LoopToBeginningAvailable { get; set; }
    }
}
