/*
 * Contract for a text element's scrolling settings, which raise change notices. UndoStack is
 * get-only here, so the implementer decides which stack is used.
 */
using System.ComponentModel;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Slide.Custom.Elements.Scrollers;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>How a text element's text scrolls across it.</summary>
    public interface ITextScroller : INotifyPropertyChanged
    {
        bool ShouldScrollText { get; set; }
        double ScrollRate { get; set; }
        bool ShouldRepeat { get; set; }
        double RepeatDistance { get; set; }
        ScrollingType ScrollDirection { get; set; }
        bool StartsOffScreen { get; set; }
        double FadeLeft { get; set; }
        double FadeRight { get; set; }
        UndoStack UndoStack { get; }
    }
}
