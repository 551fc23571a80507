using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DockingE2.Device;
using Microsoft.Win32;
using Xunit;

namespace DockingE2.Tests
{
    public class StationTests : IClassFixture<Station>
    {
        private readonly Station m_Station;

        /// <summary>Each test starts with no cradle plugged, no window open and nothing automatic.</summary>
        public StationTests(Station Station)
        {
            this.m_Station = Station;
            Station.WaitFor(() => mdlCalibrationStation.g_Cradles.Count == 0, "the cradles of the test before to be gone");
            Station.Ui(() => { foreach (Form owned in Station.Main.OwnedForms) owned.Close(); return 0; });
            mdlCalibrationStation.g_Setting.AutoBump = false;
            mdlCalibrationStation.g_Setting.AutoCalibration = false;
        }

        private static string Message(string Key, string Port)
        {
            return mdlCalibrationStation.g_ClsStringHandler.FormatMessage(mdlCalibrationStation.g_ClsAppMessage.GetMessage(Key), Port, "", "");
        }

        [Fact]
        public void GetCommPortAddsEachKindOfCradleAndDropsOneThatIsGone()
        {
            MethodInfo getCommPort = typeof (frmMain).GetMethod("GetCommPort", BindingFlags.NonPublic | BindingFlags.Instance);
            Dictionary<string, Type> kinds = new Dictionary<string, Type>
            {
                { "USB\\dummyE2\\K1", typeof (CradleEAGLE2) }, { "USB\\VID_23B1&PID_0003\\K2", typeof (CradleGX2012) },
                { "USB\\VID_23B1&PID_0004\\K3", typeof (CradleGX2009) }, { "USB\\VID_23B1&PID_0005\\K4", typeof (CradleCX2) },
                { "USB\\VID_23B1&PID_0006\\K5", typeof (Cradle03) },
            };
            mdlCalibrationStation.g_EnableComCheck = false;
            try
            {
                foreach (string id in kinds.Keys)
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + id + "\\Device Parameters"))
                    {
                        key.SetValue("PortName", "PORT-" + id.Substring(id.Length - 2));
                        key.Flush();
                    }
                    File.WriteAllText(Path.Combine(this.m_Station.UsbFolder, id.Substring(id.Length - 2)), id);
                }
                Assert.True((bool) getCommPort.Invoke(this.m_Station.Main, null));
                foreach (KeyValuePair<string, Type> kind in kinds)
                    Assert.IsType(kind.Value, mdlCalibrationStation.g_Cradles.get_CradleByPort("PORT-" + kind.Key.Substring(kind.Key.Length - 2)));
                Assert.Equal(5, mdlCalibrationStation.g_Cradles.Count);

                File.Delete(Path.Combine(this.m_Station.UsbFolder, "K3"));
                Assert.False((bool) getCommPort.Invoke(this.m_Station.Main, null));
                Assert.Null(mdlCalibrationStation.g_Cradles.get_CradleByPort("PORT-K3"));
                Assert.Equal(4, mdlCalibrationStation.g_Cradles.Count);
                Assert.True(this.m_Station.LogHas(StationTests.Message("Message620", "PORT-K3")));
            }
            finally
            {
                foreach (string file in Directory.GetFiles(this.m_Station.UsbFolder))
                    File.Delete(file);
                mdlCalibrationStation.g_EnableComCheck = true;
            }
        }

        [Fact]
        public void DockedInstrumentIsListedAndGoneAfterEject()
        {
            using (SimCradle cradle = Station.Plug("USB\\VID_23B1&PID_0003\\P1", "GX-2012", "G-POLL", "CH4 O2"))
            {
                Station.WaitFor(() => Station.Device("G-POLL") != null, "the instrument to be docked");
                BaseDevice device = Station.Device("G-POLL");
                Assert.Equal("GX-2012", device.Model);
                Assert.Equal(BaseDevice.EnumStatus.Standby, device.Status);
                Assert.True(this.m_Station.LogHas(StationTests.Message("Message625", device.Cradle.CommPort)));
                Station.WaitFor(() => this.m_Station.Ui(() => this.m_Station.Main.lvwDevice.Items[0].SubItems[2].Text) == "G-POLL", "the list to show it");

                cradle.Send("eject");
                Station.WaitFor(() => device.Cradle.Device == null, "the instrument to be taken out");
                Station.WaitFor(() => this.m_Station.Ui(() => this.m_Station.Main.lvwDevice.Items[0].SubItems[2].Text) == "", "the list to clear it");
            }
        }
    }
}
