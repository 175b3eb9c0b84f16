using System;
using System.IO;

namespace ProPresenter.DO.Preferences
{
    public partial class Import
    {
        private string _proPresenter6Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ProPresenter6");

        /// <summary>Where the welcome wizard looks for ProPresenter 6 libraries (one library per folder of .pro6 files).</summary>
        public string ProPresenter6Folder
        {
            get => _proPresenter6Folder;
            set => SetValue(ref _proPresenter6Folder, value, nameof(ProPresenter6Folder));
        }
    }
}
