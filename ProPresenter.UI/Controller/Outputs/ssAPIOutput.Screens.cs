namespace ProPresenter.Controller.Outputs
{
    public partial class ssAPIOutput
    {
        public OutputConfiguration OutputConfiguration => Manager.OutputConfiguration;

        /// <summary>Whether every display shows its name over what it shows.</summary>
        public bool IdentifyScreens
        {
            get => Manager.ProCore.IdentifyScreens;
            set
            {
                Manager.ProCore.IdentifyScreens = value;
                OnPropertyChanged(nameof(IdentifyScreens));
            }
        }

        /// <summary>Whether every video output shows its name over what it shows.</summary>
        public bool IdentifyOutputs
        {
            get => Manager.ProCore.IdentifyOutputs;
            set
            {
                Manager.ProCore.IdentifyOutputs = value;
                OnPropertyChanged(nameof(IdentifyOutputs));
            }
        }

        /// <summary>Whether every audience screen shows which look part it is.</summary>
        public bool IdentifyLook
        {
            get => Manager.ProCore.IdentifyLook;
            set
            {
                Manager.ProCore.IdentifyLook = value;
                OnPropertyChanged(nameof(IdentifyLook));
            }
        }
    }
}
