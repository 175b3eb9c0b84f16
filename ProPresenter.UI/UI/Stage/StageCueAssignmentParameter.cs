using ProPresenter.DO.Cues;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.UI.Stage
{
    /// <summary>A stage screen and the layout it is to show.</summary>
    public class StageCueAssignmentParameter
    {
        public StageCueAssignmentParameter(ScreenArrangementBase screenArrangement, SlideCue stageCue)
        {
            ScreenArrangement = screenArrangement;
            StageCue = stageCue;
        }

        public ScreenArrangementBase ScreenArrangement { get; }

        public SlideCue StageCue { get; }
    }
}
