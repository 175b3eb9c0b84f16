/*
 * Finds the child element bound to a scrim source, compared by reference; returns null when no
 * FrameworkElement child matches.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ProPresenter.DO.Actions;

namespace ProPresenter.UI
{
    /// <summary>The panel of a slide's action items (scrims).</summary>
    public class ScrimPanel : StackPanel
    {
        public FrameworkElement GetScrimItem(IScrimSource source)
        {
            return Children.OfType<FrameworkElement>().FirstOrDefault(c => c.DataContext == source);
        }
    }
}
