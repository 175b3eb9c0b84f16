using ProPresenter.DO.Macros;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static MacroCollection _macros;

        public static MacroCollection Macros => _macros ??= new MacroCollection();
    }
}
