using ProPresenter.DO.Themes;

namespace ProPresenter.UI.Thumbnails
{
    /// <summary>A theme's template slide in the theme editor's slide list.</summary>
    public class TemplateSlideContainer : SlideContainerBase
    {
        public TemplateSlideContainer(TemplateSlide template) : base(template.Slide)
        {
            Template = template;
        }

        public TemplateSlide Template { get; }
    }
}
