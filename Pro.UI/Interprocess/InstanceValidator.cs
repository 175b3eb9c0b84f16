using System;
using System.IO;

namespace Pro.Interprocess
{
    /// <summary>
    /// Tells whether this is the only running instance of the program: the first one holds an exclusive lock
    /// on a file in the temp folder until it is disposed.
    /// </summary>
    public class InstanceValidator : IDisposable
    {
        private readonly FileStream _lock;

        public InstanceValidator(string name = "ProPresenter")
        {
            try
            {
                _lock = new FileStream(Path.Combine(Path.GetTempPath(), name + ".instance.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                _lock = null;
            }
        }

        public bool IsFirstInstance => _lock != null;

        public void Dispose()
        {
            _lock?.Dispose();
        }
    }
}
