using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation of custom slides that the user builds in the editor.</summary>
    public class CustomPresentation : PresentationBase
    {
        public CustomPresentation()
        {
        }

        /// <summary>A presentation whose new slides are made from the template.</summary>
        public CustomPresentation(TemplateSlide template)
        {
            Template = template;
        }

        public TemplateSlide Template { get; set; }
    }
}
