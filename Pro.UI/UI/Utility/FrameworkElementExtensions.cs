using System.Windows;

namespace Pro.UI.Utility
{
    public static class FrameworkElementExtensions
    {
        /// <summary>Sets the element's DataContext and returns the element.</summary>
        public static T WithDataContext<T>(this T element, object dataContext) where T : FrameworkElement
        {
            element.DataContext = dataContext;
            return element;
        }
    }
}
