using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO
{
    /// <summary>The program's output setup: its audience and stage screen arrangements.</summary>
    public static partial class OutputVault
    {
        public static AudienceScreenArrangementCollection AudienceScreenArrangementCollection { get; } = new AudienceScreenArrangementCollection();

        public static StageScreenArrangementCollection StageScreenArrangementCollection { get; } = new StageScreenArrangementCollection();
    }
}
