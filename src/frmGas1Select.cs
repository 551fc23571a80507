using System.Windows.Forms;

namespace DockingE2
{
    /// <summary>
    /// The choice of the gas groups of a bump test or a calibration: gas 1 and, where used, gas 2.
    /// </summary>
    public class frmGas1Select : Form
    {
        private short m_Gas1;
        private short m_Gas2;

        /// <summary>
        /// Makes the choice without showing the form: gas 1 is the first gas group and gas 2 the
        /// second; -1 for gas 1 and -3 for gas 2 where there is none.
        /// </summary>
        internal void BackGroundSetup()
        {
            int count = mdlCalibrationStation.dtbGasGroup.Rows.Count;
            this.m_Gas1 = count > 0 ? (short) 0 : (short) -1;
            this.m_Gas2 = count > 1 ? (short) 1 : (short) -3;
        }

        internal void BackGroundOk(ref short Gas1, ref short Gas2)
        {
            Gas1 = this.m_Gas1;
            Gas2 = this.m_Gas2;
        }
    }
}
