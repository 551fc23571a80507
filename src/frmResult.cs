using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DockingE2.Device;

namespace DockingE2
{
    /// <summary>
    /// The results of one automatic bump test or calibration, one line an instrument.
    /// </summary>
    public class frmResult : Form
    {
        internal ListBox lstResult = new ListBox();

        public frmResult(List<BaseDevice> Devices)
        {
            foreach (BaseDevice g_Device in Devices)
                this.lstResult.Items.Add(g_Device.Cradle.CommPort + "  " + g_Device.Model + "  " + g_Device.SerialNo + "  " + g_Device.Result);
            this.lstResult.Dock = DockStyle.Fill;
            this.Controls.Add(this.lstResult);
            this.ClientSize = new Size(560, 160);
            this.ShowInTaskbar = false;
            this.Text = "Result";
        }
    }
}
