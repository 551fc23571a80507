using System;
using System.Collections.Generic;
using System.Globalization;

namespace DockingE2.Device
{
    /// <summary>
    /// An instrument docked in a cradle, with its state in the station and its last result.
    /// </summary>
    public class BaseDevice
    {
        public enum EnumStatus { Standby, BumpStandby, Bumping, CalibrationStandby, Calibrating, Calibrated, Burn }

        public string Model;
        public string SerialNo;
        public EnumStatus Status = EnumStatus.Standby;
        public bool IsSelected;
        public BaseCradle Cradle;
        public bool AutoBumpProcDone;
        public bool AutoCalProcDone;
        /// <summary>A status kept to be given back later.</summary>
        public int SavedStatus;
        public string Result = "";

        public BaseDevice(BaseCradle Cradle, string Model, string SerialNo)
        {
            this.Cradle = Cradle;
            this.Model = Model;
            this.SerialNo = SerialNo;
        }

        /// <summary>Bump-tests the instrument with Gas ("gas=value,..."); true when it passed.</summary>
        public bool Bump(string Gas)
        {
            return this.JudgeBump(Gas, this.Cradle.SendCommand("BUMP," + Gas));
        }

        /// <summary>
        /// Passes when every applied gas that the instrument has a sensor for reads within 10 % of
        /// its value; fails when one does not or when none was tested. Keeps the readings in Result.
        /// </summary>
        internal bool JudgeBump(string Gas, string Answer)
        {
            Dictionary<string, double> Readings = BaseDevice.ParseGas(Answer.StartsWith("BUMP,") ? Answer.Substring(5) : "");
            bool Pass = true;
            int Tested = 0;
            string Detail = "";
            foreach (KeyValuePair<string, double> Applied in BaseDevice.ParseGas(Gas))
            {
                double Reading;
                if (!Readings.TryGetValue(Applied.Key, out Reading))
                    continue;
                Tested++;
                bool Within = Math.Abs(Reading - Applied.Value) <= Applied.Value * 0.1;
                Pass = Pass && Within;
                Detail += " " + Applied.Key + "=" + Reading.ToString(CultureInfo.InvariantCulture) + (Within ? " OK" : " NG");
            }
            Pass = Pass && Tested > 0;
            this.Result = (Pass ? "Bump PASS" : "Bump FAIL") + Detail;
            return Pass;
        }

        /// <summary>Calibrates the instrument with Gas ("gas=value,..."); true when it answered OK.</summary>
        public bool Calibrate(string Gas)
        {
            bool Ok = this.Cradle.SendCommand("CAL," + Gas) == "CAL,OK";
            this.Result = Ok ? "Calibration OK" : "Calibration NG";
            return Ok;
        }

        private static Dictionary<string, double> ParseGas(string Gas)
        {
            Dictionary<string, double> Values = new Dictionary<string, double>();
            foreach (string Item in Gas.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] Pair = Item.Split('=');
                Values[Pair[0]] = double.Parse(Pair[1], CultureInfo.InvariantCulture);
            }
            return Values;
        }
    }
}
