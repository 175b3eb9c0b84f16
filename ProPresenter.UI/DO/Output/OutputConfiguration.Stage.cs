using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO.Output
{
    public partial class OutputConfiguration
    {
        /// <summary>The layout each stage screen shows, kept beside the output configuration.</summary>
        public StageScreenLayoutMap StageScreenLayoutMap { get; } = StageScreenLayoutMap.Load();
    }
}
