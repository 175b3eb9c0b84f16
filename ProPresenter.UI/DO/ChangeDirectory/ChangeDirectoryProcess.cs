using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pro.Common.Components;
using Pro.Common.Logging;

namespace ProPresenter.DO.ChangeDirectory
{
    /// <summary>
    /// Moves every document of the base folder to a new one, file by file, then makes it the base folder.
    /// Completed comes on the thread that started the move.
    /// </summary>
    public class ChangeDirectoryProcess : NotifyPropertyChangedBase
    {
        private readonly string _targetFolder;
        private readonly string _sourceFolder;
        private double _progress;
        private string _currentFile;

        public ChangeDirectoryProcess(string targetFolder, string sourceFolder)
        {
            _targetFolder = targetFolder;
            _sourceFolder = sourceFolder ?? CommonPaths.Base;
        }

        public event Action<ChangeDirectoryProcess> Started;

        public event Action<ChangeDirectoryProcess> Completed;

        /// <summary>The share of the files moved, 0 to 1.</summary>
        public double Progress
        {
            get => _progress;
            private set => SetValue(ref _progress, value, nameof(Progress));
        }

        public string CurrentFile
        {
            get => _currentFile;
            private set => SetValue(ref _currentFile, value, nameof(CurrentFile));
        }

        public Task Task { get; private set; }

        public void Start()
        {
            var context = SynchronizationContext.Current;
            Task = Task.Run(() =>
            {
                Move();
                if (context != null)
                {
                    context.Post(_ => Finish(), null);
                }
                else
                {
                    Finish();
                }
            });
            Started?.Invoke(this);
        }

        private void Move()
        {
            var source = Path.GetFullPath(_sourceFolder);
            var files = Directory.Exists(source) ? Directory.GetFiles(source, "*", SearchOption.AllDirectories) : Array.Empty<string>();
            for (var i = 0; i < files.Length; i++)
            {
                CurrentFile = Path.GetRelativePath(source, files[i]);
                var target = Path.Combine(_targetFolder, CurrentFile);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Move(files[i], target, true);
                Progress = (i + 1) / (double)files.Length;
            }
            Log.Info("Moved {0} files from {1} to {2}", files.Length, source, _targetFolder);
        }

        private void Finish()
        {
            CommonPaths.ChangeBaseFolder(_targetFolder);
            Progress = 1;
            Completed?.Invoke(this);
        }
    }
}
