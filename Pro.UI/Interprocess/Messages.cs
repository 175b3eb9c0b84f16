using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Pro.Interprocess
{
    /// <summary>
    /// Messages (the values of T) from one instance of the program to the one that listens, over a named pipe.
    /// Each value has a message number: a registered window message on Windows, so that window procedures can pass
    /// theirs to <see cref="TryHandleMessage"/> too.
    /// </summary>
    public class Messages<T> : IDisposable where T : struct, Enum
    {
        private readonly string _pipeName;
        private readonly T[] _values = Enum.GetValues(typeof(T)).Cast<T>().ToArray();
        private readonly int[] _ids;
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();

        public Messages(string name = "ProPresenter")
        {
            _pipeName = $"{name}.{typeof(T).Name}";
            _ids = _values.Select((v, i) => RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                ? (int)NativeMethods.RegisterWindowMessage($"{_pipeName}.{v}")
                : 0xC000 + i).ToArray();
        }

        public event Action<T> Received;

        /// <summary>Starts taking the messages that other instances send.</summary>
        public void Listen()
        {
            new Thread(ListenLoop) { IsBackground = true, Name = _pipeName }.Start();
        }

        /// <summary>Sends the message to the listening instance; false when none listens.</summary>
        public bool Send(T message, int timeoutMilliseconds = 5000)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out))
                {
                    client.Connect(timeoutMilliseconds);
                    using (var writer = new BinaryWriter(client))
                    {
                        writer.Write(_ids[Array.IndexOf(_values, message)]);
                    }
                }
                return true;
            }
            catch (Exception ex) when (ex is TimeoutException || ex is IOException)
            {
                return false;
            }
        }

        /// <summary>Raises <see cref="Received"/> when the number is one of these messages'.</summary>
        public bool TryHandleMessage(int msg)
        {
            var index = Array.IndexOf(_ids, msg);
            if (index < 0)
            {
                return false;
            }
            Received?.Invoke(_values[index]);
            return true;
        }

        public void Dispose()
        {
            _stop.Cancel();
        }

        private void ListenLoop()
        {
            while (!_stop.IsCancellationRequested)
            {
                try
                {
                    using (var server = new NamedPipeServerStream(_pipeName, PipeDirection.In, 1))
                    {
                        server.WaitForConnectionAsync(_stop.Token).Wait();
                        using (var reader = new BinaryReader(server))
                        {
                            TryHandleMessage(reader.ReadInt32());
                        }
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    if (_stop.IsCancellationRequested)
                    {
                        return;
                    }
                    Pro.Common.Logging.Log.Warning("Message pipe {0}: {1}", _pipeName, ex.Message);
                }
            }
        }
    }

    internal static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern uint RegisterWindowMessage(string message);
    }
}
