using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.Controller
{
    public partial class OutputConfiguration
    {
        /// <summary>The layout each stage screen shows, kept beside the output configuration.</summary>
        public StageScreenLayoutMap StageScreenLayoutMap { get; } = StageScreenLayoutMap.Load();
    }
}
