using Pro.Common.Components;

namespace ProPresenter.DO.Migration
{
    /// <summary>A ProPresenter 6 library: a folder of .pro6 files, and whether to bring it over.</summary>
    public class MigrationLibrary : NotifyPropertyChangedBase
    {
        private bool _shouldImport = true;

        public MigrationLibrary(string name, string folder)
        {
            Name = name;
            Folder = folder;
        }

        public string Name { get; }

        public string Folder { get; }

        public bool ShouldImport
        {
            get => _shouldImport;
            set => SetValue(nameof(ShouldImport), ref _shouldImport, value);
        }
    }
}
