using System.ComponentModel;
using Pro.Common.Time;
using Pro.DO.Transitions;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Builds
{
    /// <summary>One step of a slide's builds: an element (or a part of its text) coming in or going out.</summary>
    public interface IBuild : INotifyPropertyChanged
    {
        SlideElementBase Element { get; }
        StartMode Start { get; set; }
        TimeSlice Delay { get; set; }
        TransitionParameters SelectedTransition { get; set; }
    }
}
