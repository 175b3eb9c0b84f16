using System.IO;
using ProPresenter.DO.Macros;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static MacroCollection _macros;

        /// <summary>The file the macros are kept in.</summary>
        public static string MacrosPath => Path.Combine(CommonPaths.Base, "Configuration", "Macros.json");

        /// <summary>The macros, loaded from their file on first use, and again when the base folder moves.</summary>
        public static MacroCollection Macros => _macros?.FilePath == MacrosPath ? _macros : _macros = MacroCollection.Load(MacrosPath);
    }
}
