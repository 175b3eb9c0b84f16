using System.Linq;

namespace ProPresenter.DO.Themes
{
    public partial class ThemeCollection
    {
        /// <summary>The name of the theme whose templates stage layouts are made from.</summary>
        public const string StageThemeName = "Stage";

        /// <summary>The theme stage layouts are made from: the one named Stage, or the first when there is none.</summary>
        public Theme StageTheme => this.FirstOrDefault(t => t.Name == StageThemeName) ?? this.FirstOrDefault();
    }
}
