using ProPresenter.DO.Looks;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO.Output
{
    public partial class OutputConfiguration
    {
        private AudienceLook _liveLook;

        public AudienceLookCollection AudienceLooks { get; } = new AudienceLookCollection();

        /// <summary>The look the audience screens show.</summary>
        public AudienceLook LiveLook
        {
            get => _liveLook;
            set => _liveLook = value;
        }

    }
}
