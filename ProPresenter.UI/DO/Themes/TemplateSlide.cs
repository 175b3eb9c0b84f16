using System;

namespace ProPresenter.DO.Themes
{
    /// <summary>A slide of a theme, used as the look of what is shown with it (a message, ...).</summary>
    public class TemplateSlide
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
