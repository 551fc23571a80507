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
            foreach (BaseDevice device in Devices)
                this.lstResult.Items.Add(device.Cradle.CommPort + "  " + device.Model + "  " + device.SerialNo + "  " + device.Result);
            this.lstResult.Dock = DockStyle.Fill;
            this.Controls.Add(this.lstResult);
            this.ClientSize = new Size(560, 160);
            this.ShowInTaskbar = false;
            this.Text = "Result";
        }
    }
}
