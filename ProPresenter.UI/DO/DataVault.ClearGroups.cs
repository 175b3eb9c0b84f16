using System.IO;
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static ClearGroupCollection _clearGroups;

        /// <summary>The file the clear groups are kept in.</summary>
        public static string ClearGroupsPath => Path.Combine(CommonPaths.Base, "Configuration", "ClearGroups.json");

        /// <summary>The clear groups, loaded from their file on first use.</summary>
        public static ClearGroupCollection ClearGroups => _clearGroups ??= ClearGroupCollection.Load(ClearGroupsPath);
    }
}
