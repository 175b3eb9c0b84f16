using System.IO;
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static ClearGroupCollection _clearGroups;

        /// <summary>The file the clear groups are kept in.</summary>
        public static string ClearGroupsPath => Path.Combine(CommonPaths.Base, "Configuration", "ClearGroups.json");

        /// <summary>The clear groups, loaded from their file on first use; read again from the new place when the base folder moves.</summary>
        public static ClearGroupCollection ClearGroups
        {
            get
            {
                if (_clearGroups == null)
                {
                    _clearGroups = ClearGroupCollection.Load(ClearGroupsPath);
                    CommonPaths.BaseFolderChanged += f => _clearGroups.LoadFrom(ClearGroupsPath);
                }
                return _clearGroups;
            }
        }
    }
}
