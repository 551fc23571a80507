using System.Windows.Forms;

namespace DockingE2
{
    public partial class frmMain
    {
        private MenuStrip mnuMain;
        private ToolStripMenuItem mnuSetting;
        private ToolStripMenuItem mnuGasGroup;
        private Panel pnlCommand;
        internal Button btnBump;
        internal ListView lvwDevice;
        internal ListBox lstLog;
        private StatusStrip stsMain;
        private ToolStripStatusLabel tslStatus;

        private void InitializeComponent()
        {
            this.mnuMain = new MenuStrip();
            this.mnuSetting = new ToolStripMenuItem();
            this.mnuGasGroup = new ToolStripMenuItem();
            this.pnlCommand = new Panel();
            this.btnBump = new Button();
            this.lvwDevice = new ListView();
            this.lstLog = new ListBox();
            this.stsMain = new StatusStrip();
            this.tslStatus = new ToolStripStatusLabel();
            this.mnuMain.SuspendLayout();
            this.pnlCommand.SuspendLayout();
            this.stsMain.SuspendLayout();
            this.SuspendLayout();
            // mnuMain
            this.mnuMain.Items.AddRange(new ToolStripItem[] { this.mnuSetting });
            this.mnuSetting.DropDownItems.AddRange(new ToolStripItem[] { this.mnuGasGroup });
            this.mnuSetting.Text = "&Setting";
            this.mnuGasGroup.Text = "&Gas Group...";
            this.mnuGasGroup.Click += new System.EventHandler(this.mnuGasGroup_Click);
            // pnlCommand
            this.pnlCommand.Controls.Add(this.btnBump);
            this.pnlCommand.Dock = DockStyle.Top;
            this.pnlCommand.Height = 36;
            this.btnBump.Location = new System.Drawing.Point(6, 6);
            this.btnBump.Size = new System.Drawing.Size(90, 25);
            this.btnBump.Text = "&Bump";
            this.btnBump.Click += new System.EventHandler(this.btnBump_Click);
            // lvwDevice
            this.lvwDevice.Columns.Add("Port", 110);
            this.lvwDevice.Columns.Add("Model", 90);
            this.lvwDevice.Columns.Add("Serial No", 90);
            this.lvwDevice.Columns.Add("Status", 120);
            this.lvwDevice.Columns.Add("Result", 330);
            this.lvwDevice.Dock = DockStyle.Fill;
            this.lvwDevice.FullRowSelect = true;
            this.lvwDevice.HideSelection = false;
            this.lvwDevice.View = View.Details;
            this.lvwDevice.DoubleClick += new System.EventHandler(this.lvwDevice_DoubleClick);
            // lstLog
            this.lstLog.Dock = DockStyle.Bottom;
            this.lstLog.Height = 160;
            // stsMain
            this.stsMain.Items.AddRange(new ToolStripItem[] { this.tslStatus });
            // frmMain
            this.ClientSize = new System.Drawing.Size(760, 480);
            this.Controls.Add(this.lvwDevice);
            this.Controls.Add(this.lstLog);
            this.Controls.Add(this.pnlCommand);
            this.Controls.Add(this.stsMain);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Text = "DockingE2";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mnuMain.ResumeLayout(false);
            this.pnlCommand.ResumeLayout(false);
            this.stsMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
