using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Collections;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    public partial class CustomSlide
    {
        /// <summary>Makes each element of the collection, and each added later, know this slide.</summary>
        private ObservableCollection<T> Track<T>(ObservableCollection<T> elements) where T : SlideElement
        {
            elements.ForEach(e => e.Slide = this);
            elements.CollectionChanged += (s, e) => e.NewItems?.OfType<SlideElement>().ForEach(n => n.Slide = this);
            return elements;
        }
    }
}
