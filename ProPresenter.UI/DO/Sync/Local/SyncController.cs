/*
 * Runs one sync in a chosen direction. It picks the source and target repositories, asks the
 * action provider which relative paths to copy, and copies each one with overwrite, creating the
 * target folder first. A file it may not write is reported through the message service and
 * skipped. Other exceptions are not caught here and stop the sync before Completed is raised.
 */
using System;
using System.IO;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.Common.MessageService;
using Pro.Common.ServiceManager;

namespace ProPresenter.DO.Sync.Local
{
    /// <summary>Copies the included documents between this machine and the sync folder.</summary>
    public class SyncController : ISyncController
    {
        private readonly RemoteFileRepository _remote;
        private readonly LocalFileRepository _local;
        private readonly SyncActionProvider _actions;

        public SyncController(RemoteFileRepository remote, LocalFileRepository local, SyncActionProvider actions)
        {
            _remote = remote;
            _local = local;
            _actions = actions;
        }

        public event Action Completed;

        public void Sync(bool up, bool replaceFiles)
        {
            // Up copies local to remote; down copies remote to local.
            FileRepository source = up ? _local : _remote;
            FileRepository target = up ? _remote : _local;
            foreach (var file in _actions.GetFilesToCopy(source, target, replaceFiles))
            {
                var to = target.GetFullPath(file);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                try
                {
                    File.Copy(source.GetFullPath(file), to, true);
                }
                catch (UnauthorizedAccessException)
                {
                    ServiceManager.GetInstance<IMessageService>()?.SendMessage(new SyncMessage(new FileSyncResult { FilePath = to, Status = IOResult.Unauthorized }));
                }
            }
            Log.Info("Synced {0} {1}", up ? "up to" : "down from", _remote.Root);
            Completed?.Invoke();
        }
    }
}
