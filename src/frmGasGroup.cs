/*
 * Edits a copy of the shared gas group table in a grid. OK commits any pending cell and row edits,
 * writes the copy with its schema to the gas group file and only then makes it the shared table;
 * Cancel closes and leaves the shared table as it was.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DockingE2
{
    /// <summary>
    /// The gas groups, one row a cylinder, to edit: OK saves them to GasGroup.xml, Cancel drops the edits.
    /// </summary>
    public class frmGasGroup : Form
    {
        internal DataGridView grdGasGroup = new DataGridView();
        internal Button btnOK = new Button();
        internal Button btnCancel = new Button();
        /// <summary>
        /// Copy of structure and data taken once, so grid edits touch only it until OK.
        /// </summary>
        private readonly DataTable m_GasGroup = mdlCalibrationStation.dtbGasGroup.Copy();

        public frmGasGroup()
        {
            FlowLayoutPanel pnlCommand = new FlowLayoutPanel();
            pnlCommand.Dock = DockStyle.Bottom;
            pnlCommand.FlowDirection = FlowDirection.RightToLeft;
            pnlCommand.Height = 36;
            // With right-to-left flow the first control added sits rightmost, so Cancel ends up
            // right of OK.
            pnlCommand.Controls.Add(this.btnCancel);
            pnlCommand.Controls.Add(this.btnOK);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.grdGasGroup.Dock = DockStyle.Fill;
            // Attached before the grid is bound, so the first binding's completion is caught.
            this.grdGasGroup.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.grdGasGroup_DataBindingComplete);
            this.grdGasGroup.DataSource = this.m_GasGroup;
            this.Controls.Add(this.grdGasGroup);
            this.Controls.Add(pnlCommand);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(640, 240);
            this.ShowInTaskbar = false;
            this.Text = "Gas Group";
        }

        private void grdGasGroup_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Each grid column is matched to its table column by DataPropertyName and shows that
            // column's Caption.
            foreach (DataGridViewColumn column in this.grdGasGroup.Columns)
                column.HeaderText = this.m_GasGroup.Columns[column.DataPropertyName].Caption;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Both are needed: EndEdit commits the cell being typed in, EndCurrentEdit commits the
            // row to the table before it is written.
            this.grdGasGroup.EndEdit();
            this.BindingContext[this.m_GasGroup].EndCurrentEdit();
            // WriteSchema keeps captions and types, which LoadGasGroup's ReadXml restores and
            // setSolenoidGas needs for gas names.
            this.m_GasGroup.WriteXml(mdlCalibrationStation.g_GasGroupFile, XmlWriteMode.WriteSchema);
            // Swapped in only after the write, so a failing WriteXml leaves the shared table
            // unchanged.
            mdlCalibrationStation.dtbGasGroup = this.m_GasGroup;
            this.DialogResult = DialogResult.OK;
        }
    }
}
