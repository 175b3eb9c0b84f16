using System;
using Pro.Common.Time;
using Pro.DO.Transitions;

namespace ProPresenter.DO.Slide.Builds
{
    /// <summary>A build as a slide saves it: its element by ID, in or out, and its settings.</summary>
    public record SavedBuild(Guid ElementID, bool IsBuildIn, StartMode Start, TimeSlice Delay, TransitionParameters SelectedTransition);
}
