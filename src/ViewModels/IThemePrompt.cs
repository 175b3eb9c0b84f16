using System.Collections.Generic;
using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.ViewModels
{
    /// <summary>The questions the theme list asks: a new theme's name, a taken name, a delete, an export.</summary>
    public interface IThemePrompt
    {
        void SaveNewTheme(ICommand<string> saveCommand);

        bool ConfirmDelete(Theme theme);

        bool Export(out IEnumerable<Theme> themes, out string path);

        void ResolveConflict(out bool overwrite, out bool abort);
    }
}
