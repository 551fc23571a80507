using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DockingE2.Device;
using Xunit;

namespace DockingE2.Tests
{
    /// <summary>
    /// The program as Program starts it: frmMain running on its own UI thread, its Load starting the
    /// cradle monitoring and the automatic processing. The stand-ins' registry and USB device folder
    /// lie in a new temporary folder; the cradles are CradleSim processes.
    /// </summary>
    public sealed class Station
    {
        public readonly string UsbFolder;
        public frmMain Main;

        public Station()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dockinge2-tests-" + Guid.NewGuid().ToString("N"));
            this.UsbFolder = Path.Combine(folder, "usb");
            Directory.CreateDirectory(this.UsbFolder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
            Environment.SetEnvironmentVariable("WMI_USB_DEVICES", this.UsbFolder);
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                this.Main = new frmMain();
                this.Main.Shown += (sender, e) => shown.Set();
                Application.Run(this.Main);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(60000), "the main window did not open");
        }

        /// <summary>Runs Function with the main form on its UI thread.</summary>
        public T Ui<T>(Func<frmMain, T> Function)
        {
            return (T) this.Main.Invoke(new Func<T>(() => Function(this.Main)));
        }

        public static void WaitFor(Func<bool> Condition, string What)
        {
            DateTime deadline = DateTime.Now.AddSeconds(40);
            while (!Condition())
            {
                Assert.True(DateTime.Now < deadline, "timed out waiting for " + What);
                Thread.Sleep(100);
            }
        }

        /// <summary>Waits for the instrument SerialNo to be docked and to meet Condition.</summary>
        public static BaseDevice WaitFor(string SerialNo, Func<BaseDevice, bool> Condition, string What)
        {
            Func<BaseDevice> device = () => mdlCalibrationStation.g_Cradles.Cast<BaseCradle>().Select(cradle => cradle.Device).FirstOrDefault(docked => docked != null && docked.SerialNo == SerialNo);
            Station.WaitFor(() => device() != null && Condition(device()), What);
            return device();
        }

        public bool LogHas(string Line)
        {
            return this.Ui(main => main.lstLog.Items.Cast<object>().Any(item => item.ToString().EndsWith(Line)));
        }

        /// <summary>Plugs a simulated cradle with an instrument docked; Dispose unplugs it.</summary>
        public static SimCradle Plug(string InstanceId, string Model, string SerialNo, string Sensors)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "CradleSim.exe \"" + InstanceId + "\" \"" + Model + "\" " + SerialNo + " " + Sensors);
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            return new SimCradle(Process.Start(start));
        }
    }

    public sealed class SimCradle : IDisposable
    {
        private readonly Process m_Process;

        public SimCradle(Process Process)
        {
            this.m_Process = Process;
        }

        public void Send(string Line)
        {
            this.m_Process.StandardInput.WriteLine(Line);
        }

        public void Dispose()
        {
            this.Send("quit");
            this.m_Process.WaitForExit(20000);
        }
    }
}
