using System.Collections.Generic;
using System.ComponentModel;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>Where the text style commands find their style and targets in the view that is shown.</summary>
    public interface ITextStyleFacade : INotifyPropertyChanged
    {
        bool CanShowTextStylePopover { get; }
        TextStyle GetCurrentTextStyle(TargetStrategy strategy = TargetStrategy.AutomaticAll);
        bool CanCopyTextStyle(TargetStrategy strategy = TargetStrategy.AutomaticAll);
        IEnumerable<ClosedBezierPath> GetTargetElements(TargetStrategy targetStrategy);
        void ApplyTemplate(TemplateSlide template);
    }
}
