using System.IO;

namespace ProPresenter.DO.Preferences
{
    public partial class Services
    {
        /// <summary>The folder the Planning Center stand-in keeps its plans in; under the base folder when unset.</summary>
        public string PlanningCenterFolder { get; set; }

        public string PlanningCenterFolderPath => PlanningCenterFolder ?? Path.Combine(CommonPaths.Base, "PlanningCenter");
    }
}
