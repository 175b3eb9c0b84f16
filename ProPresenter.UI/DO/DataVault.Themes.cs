using ProPresenter.DO.Themes;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        /// <summary>The themes of CommonPaths.Themes, read again when the base folder moves.</summary>
        private static ThemeCollection LoadThemes()
        {
            var themes = new ThemeCollection(CommonPaths.Themes);
            CommonPaths.BaseFolderChanged += f => themes.Load(CommonPaths.Themes);
            return themes;
        }
    }
}
