/*
 * These xUnit tests drive a running calibration-station window through the shared Station fixture:
 * they plug simulated cradles, wait for the app's background state to change, and then check the
 * global mdlCalibrationStation state, the log and the UI. Every UI read or action goes through
 * Station.Ui or a BeginInvoke on Main, so that form controls are touched only on their own thread.
 * Tests that change globals (the gas-group table and file, the COM-check flag, the USB folder)
 * restore them in finally blocks, because the fixture and its globals are shared by every test in
 * the class.
 */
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
    /// <summary>
    /// The Station fixture is created once and shared, so each test must leave the station as it
    /// found it.
    /// </summary>
    public class StationTests : IClassFixture<Station>
    {
        private readonly Station m_Station;

        /// <summary>Each test starts with no cradle plugged, no window open and nothing automatic.</summary>
        public StationTests(Station Station)
        {
            this.m_Station = Station;
            // Waits rather than asserts, because cradles from the test before may still be leaving
            // asynchronously after their SimCradle was disposed.
            Station.WaitFor(() => mdlCalibrationStation.g_Cradles.Count == 0, "the cradles of the test before to be gone");
            // Closes result, device and dialog windows left open by the test before; the lambda
            // returns 0 only because Ui takes a function.
            Station.Ui(main => { foreach (Form owned in main.OwnedForms) owned.Close(); return 0; });
            mdlCalibrationStation.g_Setting.AutoBump = false;
            mdlCalibrationStation.g_Setting.AutoCalibration = false;
        }

        private static string Message(string Key, string Port)
        {
            // Builds the expected log text: the message template for Key with Port put in as its
            // first argument and the two others empty, matching what the tests look for with
            // LogHas.
            return mdlCalibrationStation.g_ClsStringHandler.FormatMessage(mdlCalibrationStation.g_ClsAppMessage.GetMessage(Key), Port, "", "");
        }

        [Fact]
        public void GetCommPortAddsEachKindOfCradleAndDropsOneThatIsGone()
        {
            // GetCommPort is non-public, so it is reached through reflection; its bool result is
            // true when the cradle set grew and false when one was dropped, as the asserts below
            // show.
            MethodInfo getCommPort = typeof (frmMain).GetMethod("GetCommPort", BindingFlags.NonPublic | BindingFlags.Instance);
            // Maps each device instance path to the cradle class it must produce; the last two
            // characters (K1 to K5) become both the port suffix and the file name in UsbFolder.
            Dictionary<string, Type> kinds = new Dictionary<string, Type>
            {
                { "USB\\dummyE2\\K1", typeof (CradleEAGLE2) }, { "USB\\VID_23B1&PID_0003\\K2", typeof (CradleGX2012) },
                { "USB\\VID_23B1&PID_0004\\K3", typeof (CradleGX2009) }, { "USB\\VID_23B1&PID_0005\\K4", typeof (CradleCX2) },
                { "USB\\VID_23B1&PID_0006\\K5", typeof (Cradle03) },
            };
            // Turns the COM check off so the fake PORT-Kn names, which have no real serial port
            // behind them, are still accepted.
            mdlCalibrationStation.g_EnableComCheck = false;
            try
            {
                foreach (string id in kinds.Keys)
                {
                    // Writes PortName under the Enum registry path for each id, e.g.
                    // USB\VID_23B1&PID_0004\K3 gets PortName PORT-K3; this needs write access to
                    // HKEY_LOCAL_MACHINE.
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + id + "\\Device Parameters"))
                    {
                        key.SetValue("PortName", "PORT-" + id.Substring(id.Length - 2));
                        key.Flush();
                    }
                    // The file named K3 containing the full id is what makes that device look
                    // present; deleting it later makes it look unplugged.
                    File.WriteAllText(Path.Combine(this.m_Station.UsbFolder, id.Substring(id.Length - 2)), id);
                }
                Assert.True((bool) getCommPort.Invoke(this.m_Station.Main, null));
                foreach (KeyValuePair<string, Type> kind in kinds)
                    Assert.IsType(kind.Value, mdlCalibrationStation.g_Cradles.GetCradleByPort("PORT-" + kind.Key.Substring(kind.Key.Length - 2)));
                Assert.Equal(5, mdlCalibrationStation.g_Cradles.Count);

                // Removing only K3 should drop just the GX2009 cradle, so the count goes from 5 to
                // 4 and Message620 is logged for PORT-K3.
                File.Delete(Path.Combine(this.m_Station.UsbFolder, "K3"));
                Assert.False((bool) getCommPort.Invoke(this.m_Station.Main, null));
                Assert.Null(mdlCalibrationStation.g_Cradles.GetCradleByPort("PORT-K3"));
                Assert.Equal(4, mdlCalibrationStation.g_Cradles.Count);
                Assert.True(this.m_Station.LogHas(StationTests.Message("Message620", "PORT-K3")));
            }
            finally
            {
                // Empties the USB folder even when an assert failed, so the next GetCommPort call
                // finds no stale cradles.
                foreach (string file in Directory.GetFiles(this.m_Station.UsbFolder))
                    File.Delete(file);
                mdlCalibrationStation.g_EnableComCheck = true;
            }
        }

        [Fact]
        public void DockedInstrumentIsListedAndGoneAfterEject()
        {
            // The last argument lists the gases on the simulated instrument; disposing the
            // SimCradle unplugs it.
            using (SimCradle cradle = Station.Plug("USB\\VID_23B1&PID_0003\\P1", "GX-2012", "G-POLL", "CH4 O2"))
            {
                BaseDevice device = Station.WaitFor("G-POLL", docked => docked.Status == BaseDevice.EnumStatus.Standby, "the instrument to be docked");
                Assert.Equal("GX-2012", device.Model);
                Assert.True(this.m_Station.LogHas(StationTests.Message("Message625", device.Cradle.CommPort)));
                // The third column of the first list row holds the serial number, so it reads
                // G-POLL while docked and becomes empty after the eject.
                Station.WaitFor(() => this.m_Station.Ui(main => main.lvwDevice.Items[0].SubItems[2].Text) == "G-POLL", "the list to show it");

                cradle.Send("eject");
                // The Cradle object stays in place after the eject; only its Device goes to null.
                Station.WaitFor(() => device.Cradle.Device == null, "the instrument to be taken out");
                Station.WaitFor(() => this.m_Station.Ui(main => main.lvwDevice.Items[0].SubItems[2].Text) == "", "the list to clear it");
            }
        }

        [Fact]
        public void AutoBumpFailsOnTheGasReadLowAndPassesTheOthers()
        {
            mdlCalibrationStation.g_Setting.AutoBump = true;
            // CO=0.5 is the only channel given a value, and it is the one expected to read NG
            // while the others pass, which makes the whole bump FAIL.
            using (Station.Plug("USB\\VID_23B1&PID_0003\\B1", "GX-2012", "G-BUMP", "CH4 O2 H2S CO=0.5"))
            {
                BaseDevice device = Station.WaitFor("G-BUMP", docked => docked.AutoBumpProcDone, "the automatic bump test");
                Assert.Equal("Bump FAIL CH4=50 OK O2=12 OK H2S=25 OK CO=25 NG", device.Result);
                Assert.Equal(BaseDevice.EnumStatus.Standby, device.Status);
                Assert.True(device.Cradle.EnablePolling);
                // The newest result window entry must end with the device's Result text.
                Assert.EndsWith(device.Result, this.m_Station.Ui(main => ((frmResult) mdlCalibrationStation.g_ClsOther.GetOwnedFormByType(main, typeof (frmResult))).lstResult.Items[0].ToString()));
            }
        }

        [Fact]
        public void AutoBumpWithNoGasGroupPutsTheInstrumentBackInStandby()
        {
            DataTable gasGroup = mdlCalibrationStation.dtbGasGroup;
            // Clone copies only the table's columns, so the automatic bump finds an empty gas
            // group and must fall back to Standby with an empty Result and Message626 logged.
            mdlCalibrationStation.dtbGasGroup = gasGroup.Clone();
            mdlCalibrationStation.g_Setting.AutoBump = true;
            try
            {
                using (Station.Plug("USB\\VID_23B1&PID_0003\\N1", "GX-2012", "G-NOGAS", "CH4"))
                {
                    BaseDevice device = Station.WaitFor("G-NOGAS", docked => docked.AutoBumpProcDone, "the automatic bump test");
                    Assert.Equal(BaseDevice.EnumStatus.Standby, device.Status);
                    Assert.Equal("", device.Result);
                    Assert.True(this.m_Station.LogHas(mdlCalibrationStation.g_ClsAppMessage.GetMessage("Message626")));
                }
            }
            finally
            {
                // Puts the original table back so later tests see the full gas group.
                mdlCalibrationStation.dtbGasGroup = gasGroup;
            }
        }

        [Fact]
        public void AutoCalibrationCalibratesOrPutsBackInStandbyOnNG()
        {
            mdlCalibrationStation.g_Setting.AutoCalibration = true;
            // Two cradles at once: CO=0.5 lets G-CAL calibrate, while CO=0 makes G-CALNG end as
            // Calibration NG and go back to Standby.
            using (Station.Plug("USB\\VID_23B1&PID_0003\\C1", "GX-2012", "G-CAL", "CH4 CO=0.5"))
            using (Station.Plug("USB\\VID_23B1&PID_0004\\C2", "GX-2009", "G-CALNG", "CH4 CO=0"))
            {
                BaseDevice calibrated = Station.WaitFor("G-CAL", docked => docked.AutoCalProcDone, "the calibration");
                BaseDevice failed = Station.WaitFor("G-CALNG", docked => docked.AutoCalProcDone, "the calibration");
                Assert.Equal(BaseDevice.EnumStatus.Calibrated, calibrated.Status);
                Assert.True(calibrated.Cradle.EnablePolling);
                Assert.Equal(BaseDevice.EnumStatus.Standby, failed.Status);
                Assert.Equal("Calibration NG", failed.Result);
            }
        }

        [Fact]
        public void BumpPassesOnlyWithinTenPercentOfEveryAppliedGasTested()
        {
            BaseDevice device = new BaseDevice(null, "GX-2012", "RULE");
            // Limits are inclusive: 45 is exactly 90 percent of 50 and 55 exactly 110 percent; CO2
            // was applied but not in the reading, and it does not fail the test.
            Assert.True(device.JudgeBump("CH4=50,CO=50,CO2=2.5", "BUMP,CH4=45,CO=55"));
            // 44.9 is just under 90 percent of 50, so the bump fails even though CO is exact.
            Assert.False(device.JudgeBump("CH4=50,CO=50", "BUMP,CH4=44.9,CO=50"));
            Assert.False(device.JudgeBump("CH4=50,CO=50", "BUMP,CH4=50,CO=55.1"));
            // Fails when no applied gas appears in the reading, and an empty reading fails too.
            Assert.False(device.JudgeBump("CO2=2.5", "BUMP,CH4=0"));
            Assert.False(device.JudgeBump("CH4=50", ""));
        }

        [Fact]
        public void BumpCommandCancelledLeavesTheInstrumentAsItWasAndConfirmedBumpsIt()
        {
            using (Station.Plug("USB\\VID_23B1&PID_0003\\M1", "GX-2012", "G-MANUAL", "CH4 O2 H2S CO"))
            {
                BaseDevice device = Station.WaitFor("G-MANUAL", docked => true, "the instrument to be docked");
                // The first pass cancels and must restore Standby with polling on; the second
                // confirms and must end in a passing bump.
                foreach (bool confirm in new bool[] { false, true })
                {
                    this.m_Station.Ui(main => main.lvwDevice.Items[0].Selected = true);
                    // Posted with BeginInvoke rather than through Ui, so the test thread can go on
                    // and find the gas group dialog while the click handler may still be running.
                    this.m_Station.Main.BeginInvoke(new MethodInvoker(this.m_Station.Main.btnBump.PerformClick));
                    Station.WaitFor(() => this.m_Station.Ui(main => Application.OpenForms.OfType<frmGasGroup>().Any()), "the gas group dialog");
                    // While the dialog is open the device waits in BumpStandby with polling off.
                    Assert.Equal(BaseDevice.EnumStatus.BumpStandby, device.Status);
                    Assert.False(device.Cradle.EnablePolling);
                    this.m_Station.Ui(main => { frmGasGroup dialog = Application.OpenForms.OfType<frmGasGroup>().First(); (confirm ? dialog.btnOK : dialog.btnCancel).PerformClick(); return 0; });
                    if (!confirm)
                        Station.WaitFor(() => device.Status == BaseDevice.EnumStatus.Standby && device.Cradle.EnablePolling, "the instrument to be back as it was");
                }
                Station.WaitFor(() => device.Result.StartsWith("Bump PASS") && device.Cradle.EnablePolling, "the bump test");
            }
        }

        [Fact]
        public void GasGroupDialogSavesAnEditWithOK()
        {
            // Saves the file text and the table reference first, since OK writes the edit to the
            // gas group file.
            string saved = File.ReadAllText(mdlCalibrationStation.g_GasGroupFile);
            DataTable gasGroup = mdlCalibrationStation.dtbGasGroup;
            try
            {
                this.m_Station.Main.BeginInvoke(new MethodInvoker(((ToolStripMenuItem) this.m_Station.Main.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick));
                Station.WaitFor(() => this.m_Station.Ui(main => Application.OpenForms.OfType<frmGasGroup>().Any()), "the gas group dialog");
                this.m_Station.Ui(main =>
                {
                    frmGasGroup dialog = Application.OpenForms.OfType<frmGasGroup>().First();
                    // Edits column 1 of the first row through the editing control, as a user
                    // would, so the grid's own commit path runs on OK.
                    dialog.grdGasGroup.CurrentCell = dialog.grdGasGroup.Rows[0].Cells[1];
                    dialog.grdGasGroup.BeginEdit(true);
                    dialog.grdGasGroup.EditingControl.Text = "60";
                    dialog.btnOK.PerformClick();
                    return 0;
                });
                DataTable read = new DataTable();
                read.ReadXml(mdlCalibrationStation.g_GasGroupFile);
                Assert.Equal(60.0, read.Rows[0][1]);
                // The table held from before the dialog still reads 50, so the edit reaches the
                // file and not that table.
                Assert.Equal(50.0, gasGroup.Rows[0][1]);
            }
            finally
            {
                File.WriteAllText(mdlCalibrationStation.g_GasGroupFile, saved);
                mdlCalibrationStation.dtbGasGroup = gasGroup;
            }
        }

        [Fact]
        public void DeviceWindowsCloseOnEjectAndTheMenuComesBackAfterTheLast()
        {
            MethodInfo doubleClick = typeof (frmMain).GetMethod("lvwDevice_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // Lists open windows as Type:SerialNo, sorted, so the comparison does not depend on
            // the order the windows were opened in.
            Func<string> windows = () => this.m_Station.Ui(main => string.Join(",", main.OwnedForms.Select(form => form.GetType().Name + ":" + ((frmDevice) form).SerialNo).OrderBy(name => name)));
            Func<bool> menuOn = () => this.m_Station.Ui(main => main.MainMenuStrip.Items[0].Enabled && main.btnBump.Enabled);
            using (SimCradle eagle2 = Station.Plug("USB\\dummyE2\\W1", "EAGLE2", "E-WIN", "CH4"))
            using (SimCradle gx2012 = Station.Plug("USB\\VID_23B1&PID_0003\\W2", "GX-2012", "G-WIN", "CH4"))
            {
                Station.WaitFor("E-WIN", docked => true, "the EAGLE2 to be docked");
                Station.WaitFor("G-WIN", docked => true, "the GX-2012 to be docked");
                Station.WaitFor(() => this.m_Station.Ui(main => main.lvwDevice.Items.Count) == 2, "the list");
                this.m_Station.Ui(main =>
                {
                    foreach (ListViewItem item in main.lvwDevice.Items)
                    {
                        main.lvwDevice.SelectedItems.Clear();
                        item.Selected = true;
                        // Calls the double-click handler directly with a null sender once per
                        // selected row, which opens one device window per instrument.
                        doubleClick.Invoke(main, new object[] { null, EventArgs.Empty });
                    }
                    return 0;
                });
                Assert.Equal("frmDevice:E-WIN,frmDevice2012:G-WIN", windows());
                // The main menu and the Bump button stay off while any device window is open, and
                // they come back only after the last one closes.
                Assert.False(menuOn());

                gx2012.Send("eject");
                Station.WaitFor(() => windows() == "frmDevice:E-WIN", "the GX-2012 window to close");
                Assert.False(menuOn());
                eagle2.Send("eject");
                Station.WaitFor(() => windows() == "", "the EAGLE2 window to close");
                Assert.True(menuOn());
            }
        }
    }
}
