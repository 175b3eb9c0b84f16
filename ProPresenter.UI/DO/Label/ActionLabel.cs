/*
 * A slide label that can be given a color when it is made.
 */
using System.Windows.Media;
using Pro.DO.Label;

namespace ProPresenter.DO.Label
{
    /// <summary>The label a slide is given.</summary>
    public class ActionLabel : LabelBase
    {
        public ActionLabel(string text)
            : base(text)
        {
        }

        public ActionLabel(string text, Color color)
            : base(text)
        {
            // Color.ToString gives a hex string such as "#FFFF0000" for opaque red.
            ColorCode = color.ToString();
        }
    }
}
