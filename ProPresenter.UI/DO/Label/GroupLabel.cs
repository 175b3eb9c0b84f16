using Pro.DO.Label;

namespace ProPresenter.DO.Label
{
    /// <summary>The label a group of cues is given.</summary>
    public class GroupLabel : LabelBase
    {
        public GroupLabel(string text)
            : base(text)
        {
        }

        public GroupLabel(string text, System.Windows.Media.Color color)
            : base(text)
        {
            ColorCode = color.ToString();
        }
    }
}
