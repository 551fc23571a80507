/*
 * Shows one docked instrument's port, model and serial number in a small window that OK or Enter
 * closes; CloseByDeviceEject closes it the same way from outside the class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DockingE2.Device;

namespace DockingE2
{
    /// <summary>
    /// The window of a docked EAGLE2: its port, model and serial number.
    /// </summary>
    public class frmDevice : Form
    {
        internal Button btnOK = new Button();
        /// <summary>
        /// Copied when the form is built, so it stays readable after the instrument is dropped.
        /// </summary>
        internal readonly string SerialNo;

        public frmDevice(BaseDevice Device)
        {
            this.SerialNo = Device.SerialNo;
            Label lblDevice = new Label();
            lblDevice.AutoSize = true;
            lblDevice.Location = new Point(12, 12);
            // Device.Cradle must be set, since the port is read from it.
            lblDevice.Text = "Port: " + Device.Cradle.CommPort + "\r\nModel: " + Device.Model + "\r\nSerial No: " + Device.SerialNo;
            this.btnOK.Location = new Point(12, 80);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.Controls.Add(lblDevice);
            this.Controls.Add(this.btnOK);
            // Enter presses OK, which closes the window.
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(280, 120);
            this.ShowInTaskbar = false;
            this.Text = Device.Model + " " + Device.SerialNo;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>Closes the window because its instrument was taken out of the cradle.</summary>
        internal void CloseByDeviceEject()
        {
            this.Close();
        }
    }
}
