using ProPresenter.DO.Output;

namespace ProPresenter.Controller.Outputs
{
    public partial class ssAPIOutput
    {
        /// <summary>The controller's output configuration.</summary>
        public OutputConfiguration OutputConfiguration => Manager.OutputConfiguration;
    }
}
