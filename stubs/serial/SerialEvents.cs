// Stand-in for the event thread behind SerialPort.DataReceived, which Mono declares but never
// raises. Start(port) after port.Open(): while the port is open, a background thread raises the
// port's own DataReceived whenever input is waiting. Where the runtime raises the event itself
// (it has no internal OnDataReceived, as on Windows), this does nothing.
namespace HTS62_Programming_Tool
{
    using System;
    using System.IO.Ports;
    using System.Reflection;
    using System.Threading;

    internal static class SerialEvents
    {
        public static void Start(SerialPort port)
        {
            MethodInfo raise = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.Instance | BindingFlags.NonPublic,
                null, new Type[] { typeof(SerialDataReceivedEventArgs) }, null);
            if (raise == null)
            {
                return;
            }
            object args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic,
                null, new object[] { SerialData.Chars }, null);
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (port.IsOpen)
                    {
                        if (port.BytesToRead > 0)
                        {
                            raise.Invoke(port, new object[] { args });
                        }
                        Thread.Sleep(10);
                    }
                }
                catch (Exception)
                {
                    // The port was closed while it was being read: the thread ends with it.
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
