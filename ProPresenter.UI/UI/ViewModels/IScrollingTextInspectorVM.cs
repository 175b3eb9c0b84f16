/*
 * Inspector settings for scrolling text: whether it scrolls, its rate, its ScrollingType
 * direction, whether it repeats and at what distance, left and right fades, and an off-screen
 * start.
 */
using System.Windows.Input;
using ProPresenter.DO.Slide.Custom.Elements.Scrollers;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IScrollingTextInspectorVM
    {
        bool ShouldScrollText { get; set; }
        double ScrollRate { get; set; }
        bool ShouldRepeat { get; set; }
        double RepeatDistance { get; set; }
        ScrollingType ScrollDirection { get; set; }
        bool StartsOffScreen { get; set; }
        double FadeLeft { get; set; }
        double FadeRight { get; set; }
        /// <summary>
        /// A pair of parameterless commands that switch the start-position setting on and off.
        /// </summary>
        ICommand EnableStartPositionCommand { get; }
        ICommand DisableStartPositionCommand { get; }
    }
}
