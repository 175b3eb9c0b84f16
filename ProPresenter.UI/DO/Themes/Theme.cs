using System;
using System.Collections;
using System.Collections.Generic;

namespace ProPresenter.DO.Themes
{
    /// <summary>A named set of template slides.</summary>
    public class Theme : IEnumerable<TemplateSlide>
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public List<TemplateSlide> Slides { get; set; } = new List<TemplateSlide>();

        public IEnumerator<TemplateSlide> GetEnumerator() => Slides.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public TemplateSlide this[int index] => Slides[index];
    }
}
