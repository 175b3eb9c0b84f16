namespace ProPresenter.DO.Preferences
{
    public partial class Services
    {
        private string _resiServiceFolder;

        /// <summary>The folder of the Resi service's data (the stand-in of its server); under the base folder when unset.</summary>
        public string ResiServiceFolder
        {
            get => _resiServiceFolder ?? System.IO.Path.Combine(CommonPaths.Base, "Resi Service");
            set => SetValue(ref _resiServiceFolder, value, nameof(ResiServiceFolder));
        }
    }
}
