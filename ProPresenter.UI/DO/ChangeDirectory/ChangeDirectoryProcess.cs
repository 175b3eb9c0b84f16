using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pro.Common.Components;
using Pro.Common.Logging;

namespace ProPresenter.DO.ChangeDirectory
{
    /// <summary>
    /// Moves every document of the base folder to a new one, file by file, then makes it the base folder.
    /// Completed comes on the thread that started the move, also when it failed (<see cref="Error"/>): then the
    /// files moved go back and the base folder stays. The logs (whose file is open) stay where they are.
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

        /// <summary>Why the move failed; null when it succeeded.</summary>
        public Exception Error { get; private set; }

        public void Start()
        {
            var context = SynchronizationContext.Current;
            Task = Task.Run(() =>
            {
                try
                {
                    Move();
                }
                catch (Exception ex)
                {
                    Error = ex;
                    Log.Error(ex);
                }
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
            var logs = Path.Combine(source, "Logs") + Path.DirectorySeparatorChar;
            var files = Directory.Exists(source) ? Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.StartsWith(logs)).ToArray() : Array.Empty<string>();
            var moved = 0;
            try
            {
                for (; moved < files.Length; moved++)
                {
                    CurrentFile = Path.GetRelativePath(source, files[moved]);
                    var target = Path.Combine(_targetFolder, CurrentFile);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Move(files[moved], target, true);
                    Progress = (moved + 1) / (double)files.Length;
                }
            }
            catch
            {
                for (var i = 0; i < moved; i++)
                {
                    File.Move(Path.Combine(_targetFolder, Path.GetRelativePath(source, files[i])), files[i], true);
                }
                throw;
            }
            Log.Info("Moved {0} files from {1} to {2}", files.Length, source, _targetFolder);
        }

        private void Finish()
        {
            if (Error == null)
            {
                CommonPaths.ChangeBaseFolder(_targetFolder);
            }
            Progress = 1;
            Completed?.Invoke(this);
        }
    }
}
