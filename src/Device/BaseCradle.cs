using System;
using System.IO.Ports;
using System.Threading;
using DockingE2.General;

namespace DockingE2.Device
{
    /// <summary>
    /// A USB cradle, seen as a serial port. Its own thread polls the port once a second with the ID
    /// command while EnablePolling is true, and keeps Device to the instrument docked in it.
    /// </summary>
    public class BaseCradle
    {
        public string CommPort;
        /// <summary>The USB instance id of the cradle.</summary>
        public string DeviceID;
        /// <summary>Set while the cradle is still found by the scan of the USB devices.</summary>
        public bool Confirm;
        public BaseDevice Device;
        public bool EnablePolling = true;
        private readonly object m_Lock = new object();
        private readonly Thread m_PollingThread;
        private SerialPort m_Port;
        private bool m_Abort;

        protected BaseCradle(string CommPort)
        {
            this.CommPort = CommPort;
            this.m_PollingThread = new Thread(new ThreadStart(this.Polling));
            this.m_PollingThread.IsBackground = true;
            this.m_PollingThread.Start();
        }

        /// <summary>Ends the polling thread and closes the port.</summary>
        public void AbortPolling()
        {
            this.m_Abort = true;
            this.m_PollingThread.Join();
            lock (this.m_Lock)
                this.ClosePort();
        }

        /// <summary>
        /// Sends one command line and returns the answer line, opening the port first when it is
        /// closed. Returns "" when the port does not open or does not answer; it is opened again
        /// on the next command.
        /// </summary>
        public string SendCommand(string Command)
        {
            lock (this.m_Lock)
            {
                try
                {
                    if (this.m_Port == null)
                    {
                        this.m_Port = new SerialPort(this.CommPort, 9600, Parity.None, 8, StopBits.One);
                        this.m_Port.NewLine = "\r";
                        this.m_Port.ReadTimeout = 2000;
                        this.m_Port.Open();
                    }
                    this.m_Port.DiscardInBuffer();
                    this.m_Port.Write(Command + "\r");
                    return this.m_Port.ReadLine();
                }
                catch (Exception ex)
                {
                    mdlCalibrationStation.g_AppLog.WriteLine(AppLog.EnumLogMode.DEBUG, this.CommPort + " " + Command + ": " + ex.Message);
                    this.ClosePort();
                    return "";
                }
            }
        }

        private void ClosePort()
        {
            if (this.m_Port != null)
                this.m_Port.Dispose();
            this.m_Port = null;
        }

        private void Polling()
        {
            while (!this.m_Abort)
            {
                if (this.EnablePolling)
                {
                    try
                    {
                        this.Poll();
                    }
                    catch (Exception ex)
                    {
                        mdlCalibrationStation.g_AppLog.WriteLine(AppLog.EnumLogMode.RELEASE, ex.Message + "\r\n" + ex.StackTrace);
                    }
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Asks the cradle which instrument is docked: a new one becomes Device in Standby, one
        /// taken out closes its window and leaves Device null. A Standby instrument then waits for
        /// the automatic calibration or bump test that it has not had yet.
        /// </summary>
        private void Poll()
        {
            string[] Answer = this.SendCommand("ID").Split(',');
            if (Answer[0] != "ID" || this.m_Abort)
                return;
            BaseDevice Device = this.Device;
            if (Device != null && (Answer.Length < 3 || Device.SerialNo != Answer[2]))
            {
                this.Device = null;
                mdlCalibrationStation.g_frmMain.CheckDeviceWin(Device.SerialNo, Device.Model);
                mdlCalibrationStation.g_frmMain.RefreshDeviceList();
                Device = null;
            }
            if (Answer.Length < 3)
                return;
            if (Device == null)
            {
                Device = new BaseDevice(this, Answer[1], Answer[2]);
                this.Device = Device;
                mdlCalibrationStation.g_frmMain.RefreshDeviceList();
            }
            if (Device.Status != BaseDevice.EnumStatus.Standby)
                return;
            if (mdlCalibrationStation.g_Setting.AutoCalibration && !Device.AutoCalProcDone)
                Device.Status = BaseDevice.EnumStatus.CalibrationStandby;
            else if (mdlCalibrationStation.g_Setting.AutoBump && !Device.AutoBumpProcDone)
                Device.Status = BaseDevice.EnumStatus.BumpStandby;
            else
                return;
            mdlCalibrationStation.g_frmMain.RefreshDeviceListStatus();
        }
    }
}
