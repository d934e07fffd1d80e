// Stand-in for RJCP.IO.Ports (SerialPortStream, not served by NuGet here): a serial port read
// through its device file, with the members that WeightScaleReaderService calls. Mono's own
// SerialPort refuses a pseudo-terminal, which the scale stand-in in stubs/scale provides.
using System.Diagnostics;
using System.Text;

namespace RJCP.IO.Ports
{
    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPortStream : IDisposable
    {
        private readonly string _port;
        private readonly int _baud;
        private readonly StringBuilder _received = new StringBuilder();
        private FileStream? _stream;
        private volatile bool _isOpen;

        public event EventHandler<SerialDataReceivedEventArgs>? DataReceived;

        public string NewLine { get; set; } = "\n";

        /// <summary>
        /// Milliseconds that ReadLine waits for a whole line; -1 waits for ever.
        /// </summary>
        public int ReadTimeout { get; set; } = -1;

        public bool IsOpen => _isOpen;

        public SerialPortStream(string port, int baud)
        {
            _port = port;
            _baud = baud;
        }

        public static string[] GetPortNames() => System.IO.Ports.SerialPort.GetPortNames();

        public void Open()
        {
            // Raw bytes at the given speed, as the scale sends them.
            using (var stty = Process.Start(new ProcessStartInfo("stty", $"-F {_port} {_baud} raw -echo") { UseShellExecute = false }))
            {
                stty.WaitForExit();
                if (stty.ExitCode != 0)
                    throw new IOException($"Cannot set up serial port {_port}");
            }

            _stream = new FileStream(_port, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            _isOpen = true;
            new Thread(ReadLoop) { IsBackground = true, Name = "SerialPortStream " + _port }.Start(_stream);
        }

        /// <summary>
        /// Collects the bytes as they arrive and raises DataReceived on the thread pool for each
        /// chunk, so a handler may wait in ReadLine for the rest of its line.
        /// </summary>
        private void ReadLoop(object state)
        {
            var stream = (FileStream)state;
            var buffer = new byte[1024];
            try
            {
                int read;
                while (_isOpen && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (_received)
                    {
                        _received.Append(Encoding.ASCII.GetString(buffer, 0, read));
                        Monitor.PulseAll(_received);
                    }
                    ThreadPool.QueueUserWorkItem(_ => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs()));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // The port was closed or the device went away; nothing more arrives.
            }
        }

        public string ReadExisting()
        {
            lock (_received)
            {
                string text = _received.ToString();
                _received.Clear();
                return text;
            }
        }

        public string ReadLine()
        {
            var deadline = ReadTimeout < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(ReadTimeout);
            lock (_received)
            {
                while (true)
                {
                    string text = _received.ToString();
                    int end = text.IndexOf(NewLine, StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        _received.Remove(0, end + NewLine.Length);
                        return text.Substring(0, end);
                    }

                    var wait = deadline - DateTime.Now;
                    if (wait <= TimeSpan.Zero)
                        throw new TimeoutException($"No line from {_port} within {ReadTimeout} ms");
                    Monitor.Wait(_received, wait > TimeSpan.FromDays(1) ? TimeSpan.FromDays(1) : wait);
                }
            }
        }

        public void Close()
        {
            _isOpen = false;
            _stream?.Dispose();
            _stream = null;
        }

        public void Dispose() => Close();
    }
}
