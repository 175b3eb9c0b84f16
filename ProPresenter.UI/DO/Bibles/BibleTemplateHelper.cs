using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Bibles
{
    public static class BibleTemplateHelper
    {
        /// <summary>
        /// The template's element that stands for the given one (same ID, else same name). When none does, null if
        /// clearWhenMissing, else the given one is kept (another template may have it). With none given, the element
        /// named "Verse" (findVerse) or "Reference" (findReference), if any.
        /// </summary>
        public static SlideElementBase FindElement(IEnumerable<ClosedBezierPath> elements, SlideElementBase element, bool clearWhenMissing, bool findVerse, bool findReference)
        {
            var list = elements.ToList();
            if (element == null)
            {
                var name = findVerse ? "Verse" : findReference ? "Reference" : null;
                return list.FirstOrDefault(e => e.Name == name);
            }
            var found = list.FirstOrDefault(e => e.ID == element.ID) ?? list.FirstOrDefault(e => !string.IsNullOrEmpty(e.Name) && e.Name == element.Name);
            return found ?? (clearWhenMissing ? null : element);
        }
    }
}
