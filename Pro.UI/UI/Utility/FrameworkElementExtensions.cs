using System.Windows;

namespace Pro.UI.Utility
{
    public static class FrameworkElementExtensions
    {
        /// <summary>Sets the element's data context and hands the element back.</summary>
        public static T WithDataContext<T>(this T element, object dataContext) where T : FrameworkElement
        {
            element.DataContext = dataContext;
            return element;
        }
    }
}
