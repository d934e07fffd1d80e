/*
 * Locates the weighing scale's serial port by querying Windows device captions through CIM, opens
 * it at 9600 baud, and forwards each read as RawWeightDataReceived. The constructor opens the
 * port, then starts a one-second watchdog timer. When no non-blank data has arrived for more than
 * five seconds, the timer closes the port, looks for it again and reopens it. Connection problems
 * go out as text through UpdateDisconnectedUI. Dispose stops the timer before closing the port.
 */
using DRAMEVAN.Services.DTOs;
using RJCP.IO.Ports;
using System;
using System.Linq;
using System.Management;
using Microsoft.Management.Infrastructure;

namespace DRAMEVAN.Services.WeightServices;

public class WeightScaleReaderService : IDisposable
{
    public event Action<string>? UpdateDisconnectedUI;
    public event Action<string>? RawWeightDataReceived; //raw data event

    /// <summary>
    /// The timer is stopped first so that no further tick is scheduled to reopen the port after it
    /// closes.
    /// </summary>
    public void Dispose()
    {
        StopWatchdog();
        StopSerialPort();
    }

    /// <summary>
    /// Null when no port was found, and set back to null by StopSerialPort before each reconnect.
    /// </summary>
    private SerialPortStream? _serialPort;
    private System.Threading.Timer? _timer;   // explicit to avoid WinForms Timer mixing
    /// <summary>
    /// Written by the serial data thread and read by the timer callback thread.
    /// </summary>
    private DateTime lastDataReceived;
    private string? compatiblePort;
    private readonly ConfigService _configService;
    /// <summary>
    /// Set for the length of a reconnect, so that timer ticks overlapping a slow reopen return at
    /// once.
    /// </summary>
    private volatile bool _reconnecting;

    public WeightScaleReaderService(ConfigService configService)
    {
        _configService = configService;
        // The constructor succeeds even when no port is found, and the watchdog then keeps
        // retrying.
        InitializeSerialPort();
        StartWatchdog();
    }

    private void InitializeSerialPort()
    {
        // Each candidate port costs one CIM query inside GetPortDescription.
        compatiblePort = GetCompatiblePort(SerialPortStream.GetPortNames());

        if (string.IsNullOrEmpty(compatiblePort))
        {
            RaiseUiUpdate("USB cable not connected with PC");
            return;
        }

        try
        {
            // ReadLine uses the "\r\n" NewLine, and after 1000 ms without a full line it throws
            // the TimeoutException that ReadDataFromScale catches.
            _serialPort = new SerialPortStream(compatiblePort, 9600)
            {
                NewLine = "\r\n",
                ReadTimeout = 1000
            };

            // The handler is attached before Open so that the first bytes are not missed.
            _serialPort.DataReceived += SerialPort_DataReceived;
            _serialPort.Open();
        }
        catch (Exception ex)
        {
            // After a failure the port object can remain unopened. The watchdog's StopSerialPort
            // call disposes it before the next attempt.
            AppLogger.Error("Error opening port", ex);
            RaiseUiUpdate("Weighing scale not connected");
        }
    }

    /// <summary>
    /// Two passes are made. The first takes the first port whose caption contains a known
    /// USB-serial text, ignoring case. The second takes the first caption starting with
    /// "Communications Port (COM". The order of availablePorts breaks ties, and null is returned
    /// when neither pass matches.
    /// </summary>
    public string? GetCompatiblePort(string[] availablePorts)
    {
        string? resultPort = null;
        string[] preferredDescriptions =
        [
            // SCLE 300 etc.
            "Prolific USB-to-Serial Comm Port",
            // USB-SERIAL CH340
            "USB-SERIAL CH340"
        ];

        // loop through each available port to check its description
        foreach (var port in availablePorts)
        {
            // A port with no CIM match gets "Description not available", which satisfies neither
            // pass.
            var portDescription = GetPortDescription(port);
            if (preferredDescriptions.Any(k => portDescription.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                resultPort = port;
                break;
            }
        }

        // backup: choose a generic serial port if no known device found
        if (resultPort == null)
        {
            foreach (var port in availablePorts)
            {
                var description = GetPortDescription(port);
                if (description.StartsWith("Communications Port (COM", StringComparison.OrdinalIgnoreCase))
                {
                    resultPort = port;
                    break;
                }
            }
        }

        if (resultPort == null)
        {
            AppLogger.Error("No compatible port detected");
        }

        return resultPort;
    }

    public void StartWatchdog()
    {
        // Resetting the timestamp gives the first check a full five-second window. Ticks start
        // after one second and repeat every second.
        lastDataReceived = DateTime.Now;

        _timer = new System.Threading.Timer(_ =>
        {
            if (_reconnecting) return;   // block re-entrancy

            // Because of the strict "<= 5" test and the one-second ticks, a reconnect starts on
            // the first tick after five full seconds of silence, roughly 5 to 6 seconds after the
            // last data.
            if ((DateTime.Now - lastDataReceived).TotalSeconds <= 5) return;
            _reconnecting = true;
            try
            {
                RaiseUiUpdate("Weighing scale not connected");
                // Silence alone triggers this path, so even a port that is still open is torn down
                // before it is reopened.
                StopSerialPort();
                // StopSerialPort normally leaves _serialPort null, so this branch runs a fresh
                // port search and open.
                if (_serialPort == null || !_serialPort.IsOpen)
                    InitializeSerialPort();
                // The reopened port gets the full five seconds before the next reconnect.
                lastDataReceived = DateTime.Now;
            }
            finally
            {
                _reconnecting = false;
            }
        }, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
    }

    /// <summary>
    /// The handler is detached only while the port is open, but the object is always disposed.
    /// Errors are logged rather than thrown, so the watchdog and Dispose carry on.
    /// </summary>
    public void StopSerialPort()
    {
        try
        {
            if (_serialPort?.IsOpen == true)
            {
                _serialPort.DataReceived -= SerialPort_DataReceived;
                _serialPort.Close();
            }
            _serialPort?.Dispose();
            _serialPort = null;
        }
        catch (Exception ex)
        {
            AppLogger.Error("Error closing serial port", ex);
        }
    }

    private void StopWatchdog()
    {
        // The field is cleared before disposal. Change(Infinite) then cancels any further ticks of
        // the old timer.
        var t = _timer;
        _timer = null;
        t?.Change(Timeout.Infinite, Timeout.Infinite);
        t?.Dispose();
    }

    /// <summary>
    /// Only non-blank reads refresh the watchdog timestamp, but subscribers still receive null or
    /// blank text.
    /// </summary>
    private void SerialPort_DataReceived(object? sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            var message = ReadDataFromScale();

            if (!string.IsNullOrWhiteSpace(message))
            {
                lastDataReceived = DateTime.Now;
            }

            RawWeightDataReceived?.Invoke(message);
        }
        catch (Exception ex)
        {
            AppLogger.Error("Error reading from weighing scale", ex);
            RaiseUiUpdate("Error reading from weighing scale");
        }
    }

    private string? ReadDataFromScale()
    {
        if (_serialPort == null || !_serialPort.IsOpen)
        {
            return null;
        }

        try
        {
            // The big scale uses ReadExisting, which returns whatever is buffered, possibly
            // several '='-separated frames. The small scale uses ReadLine, which waits for one
            // "\r\n"-terminated line.
            return _configService.CurrentConfig.BigWeighingScale
                ? _serialPort.ReadExisting()
                : _serialPort.ReadLine();
        }
        catch (TimeoutException)
        {
            // A read timeout is treated as "no data", not as an error.
            return null;
        }
    }

    /// <summary>
    /// Backslashes and quotes are escaped for the WQL string literal. LIKE '%(COM3)%' matches
    /// device names that contain the port in parentheses.
    /// </summary>
    private static string GetPortDescription(string portName)
    {
        // WMI query to find ports
        var safePortName = portName.Replace("\\", "\\\\").Replace("'", "\\'");
        var query = $"SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%({safePortName})%'";


        using var session = CimSession.Create(null);
        var results = session.QueryInstances("root/cimv2", "WQL", query);

        // Only the first matching device's Caption is used.
        foreach (var port in results)
            return port.CimInstanceProperties["Caption"].Value.ToString() ?? string.Empty;

        // in the case where no description is found, return a default message of not available.
        return "Description not available";
    }

    //ui update trigger point
    private void RaiseUiUpdate(string message)
    {
        // Raised on whichever thread found the condition: the constructor, a timer tick or the
        // serial data event.
        UpdateDisconnectedUI?.Invoke(message);
    }
}
