using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using DockingE2.Device;
using DockingE2.General;

namespace DockingE2
{
    /// <summary>
    /// The globals of the station: the cradles, the messages, the settings and the gas groups.
    /// </summary>
    internal static class mdlCalibrationStation
    {
        internal static readonly string g_GasGroupFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GasGroup.xml");
        internal static AppLog g_AppLog = new AppLog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DockingE2.log"));
        internal static Cradles g_Cradles = new Cradles();
        internal static ClsStringHandler g_ClsStringHandler = new ClsStringHandler();
        internal static ClsAppMessage g_ClsAppMessage = new ClsAppMessage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Message.txt"));
        internal static ClsOther g_ClsOther = new ClsOther();
        internal static ClsSetting g_Setting = ClsSetting.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setting.xml"));
        internal static DataTable dtbGasGroup = mdlCalibrationStation.LoadGasGroup();
        internal static frmMain g_frmMain;
        internal static bool g_EnableComCheck;
        internal static bool g_InAutoProcess;
        internal static short g_SHisDryGasZero;
        internal static short g_SHisDryGasSpan;
        /// <summary>1 while an automatic bump runs, 0 while an automatic calibration runs.</summary>
        internal static byte g_AutoProcessType;
        /// <summary>The gases that flow from the opened cylinders, as "gas=value,..." for BUMP and CAL.</summary>
        internal static string g_SolenoidGas = "";

        private static DataTable LoadGasGroup()
        {
            DataTable Table = new DataTable();
            Table.ReadXml(mdlCalibrationStation.g_GasGroupFile);
            return Table;
        }

        /// <summary>
        /// Opens the cylinders of gas group Gas1 and, when it is 0 or more, of Gas2: each filled cell
        /// of their rows is applied, named by the first word of its column's caption.
        /// </summary>
        internal static void setSolenoidGas(short Gas1, short Gas2)
        {
            List<string> Gases = new List<string>();
            foreach (short Gas in new short[] { Gas1, Gas2 })
            {
                if (Gas < 0)
                    continue;
                DataRow Row = mdlCalibrationStation.dtbGasGroup.Rows[Gas];
                for (int Index = 1; Index < mdlCalibrationStation.dtbGasGroup.Columns.Count; Index++)
                {
                    if (Row.IsNull(Index))
                        continue;
                    string Name = mdlCalibrationStation.dtbGasGroup.Columns[Index].Caption.Split(' ')[0];
                    Gases.Add(Name + "=" + Convert.ToDouble(Row[Index]).ToString(CultureInfo.InvariantCulture));
                }
            }
            mdlCalibrationStation.g_SolenoidGas = string.Join(",", Gases);
        }
    }
}
