namespace Nova.trAccess
{
    partial class Form_Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label_Source = new System.Windows.Forms.Label();
            this.textBox_SourcePath = new System.Windows.Forms.TextBox();
            this.button_OpenSource = new System.Windows.Forms.Button();
            this.label_ScreenSize = new System.Windows.Forms.Label();
            this.label_CabinetCols = new System.Windows.Forms.Label();
            this.numericUpDown_CabinetCols = new System.Windows.Forms.NumericUpDown();
            this.label_CabinetRows = new System.Windows.Forms.Label();
            this.numericUpDown_CabinetRows = new System.Windows.Forms.NumericUpDown();
            this.button_CreateGrid = new System.Windows.Forms.Button();
            this.label_Zoom = new System.Windows.Forms.Label();
            this.hScrollBar_ZoomRatio = new System.Windows.Forms.HScrollBar();
            this.label_zoom = new System.Windows.Forms.Label();
            this.label_Resolution = new System.Windows.Forms.Label();
            this.numericUpDown_ResolutionCols = new System.Windows.Forms.NumericUpDown();
            this.label_ResolutionRows = new System.Windows.Forms.Label();
            this.numericUpDown_ResolutionRows = new System.Windows.Forms.NumericUpDown();
            this.btn_SetResolution = new System.Windows.Forms.Button();
            this.button_Avg = new System.Windows.Forms.Button();
            this.radioButton_Manual = new System.Windows.Forms.RadioButton();
            this.radioButton_Auto = new System.Windows.Forms.RadioButton();
            this.comboBox_SetCabinetNameMode = new System.Windows.Forms.ComboBox();
            this.comboBox_SelectStartVertex = new System.Windows.Forms.ComboBox();
            this.textBox_CabinetName = new System.Windows.Forms.TextBox();
            this.button_SetCabinetName = new System.Windows.Forms.Button();
            this.label_Target = new System.Windows.Forms.Label();
            this.textBox_FilePath = new System.Windows.Forms.TextBox();
            this.comboBox_SaveFileMode = new System.Windows.Forms.ComboBox();
            this.button_StartDividing = new System.Windows.Forms.Button();
            this.flowLayoutPanel_Top = new System.Windows.Forms.FlowLayoutPanel();
            this.correctDataGrideView = new Nova.Control.CorrectDataGridView.CorrectCommonDataGridView();
            this.contextMenuStrip_Grid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem_avgCol = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_avgRow = new System.Windows.Forms.ToolStripMenuItem();
            this.listBox_Record = new System.Windows.Forms.ListBox();
            this.label_CheckInfo = new System.Windows.Forms.Label();
            this.statusStrip_State = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_State = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel_Process = new System.Windows.Forms.Panel();
            this.label_ProcessText = new System.Windows.Forms.Label();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.flowLayoutPanel_Top.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.correctDataGrideView)).BeginInit();
            this.contextMenuStrip_Grid.SuspendLayout();
            this.statusStrip_State.SuspendLayout();
            this.panel_Process.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel_Top
            // 
            this.flowLayoutPanel_Top.AutoSize = true;
            this.flowLayoutPanel_Top.Controls.Add(this.label_Source);
            this.flowLayoutPanel_Top.Controls.Add(this.textBox_SourcePath);
            this.flowLayoutPanel_Top.Controls.Add(this.button_OpenSource);
            this.flowLayoutPanel_Top.Controls.Add(this.label_ScreenSize);
            this.flowLayoutPanel_Top.Controls.Add(this.label_CabinetCols);
            this.flowLayoutPanel_Top.Controls.Add(this.numericUpDown_CabinetCols);
            this.flowLayoutPanel_Top.Controls.Add(this.label_CabinetRows);
            this.flowLayoutPanel_Top.Controls.Add(this.numericUpDown_CabinetRows);
            this.flowLayoutPanel_Top.Controls.Add(this.button_CreateGrid);
            this.flowLayoutPanel_Top.Controls.Add(this.label_Zoom);
            this.flowLayoutPanel_Top.Controls.Add(this.hScrollBar_ZoomRatio);
            this.flowLayoutPanel_Top.Controls.Add(this.label_zoom);
            this.flowLayoutPanel_Top.Controls.Add(this.label_Resolution);
            this.flowLayoutPanel_Top.Controls.Add(this.numericUpDown_ResolutionCols);
            this.flowLayoutPanel_Top.Controls.Add(this.label_ResolutionRows);
            this.flowLayoutPanel_Top.Controls.Add(this.numericUpDown_ResolutionRows);
            this.flowLayoutPanel_Top.Controls.Add(this.btn_SetResolution);
            this.flowLayoutPanel_Top.Controls.Add(this.button_Avg);
            this.flowLayoutPanel_Top.Controls.Add(this.radioButton_Manual);
            this.flowLayoutPanel_Top.Controls.Add(this.radioButton_Auto);
            this.flowLayoutPanel_Top.Controls.Add(this.comboBox_SetCabinetNameMode);
            this.flowLayoutPanel_Top.Controls.Add(this.comboBox_SelectStartVertex);
            this.flowLayoutPanel_Top.Controls.Add(this.textBox_CabinetName);
            this.flowLayoutPanel_Top.Controls.Add(this.button_SetCabinetName);
            this.flowLayoutPanel_Top.Controls.Add(this.label_Target);
            this.flowLayoutPanel_Top.Controls.Add(this.textBox_FilePath);
            this.flowLayoutPanel_Top.Controls.Add(this.comboBox_SaveFileMode);
            this.flowLayoutPanel_Top.Controls.Add(this.button_StartDividing);
            this.flowLayoutPanel_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel_Top.Name = "flowLayoutPanel_Top";
            this.flowLayoutPanel_Top.SetFlowBreak(this.label_ScreenSize, true);
            this.flowLayoutPanel_Top.SetFlowBreak(this.label_zoom, true);
            this.flowLayoutPanel_Top.SetFlowBreak(this.button_Avg, true);
            this.flowLayoutPanel_Top.SetFlowBreak(this.button_SetCabinetName, true);
            // 
            // label_Source
            // 
            this.label_Source.AutoSize = true;
            this.label_Source.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_Source.Text = "Source database";
            this.label_Source.Name = "label_Source";
            // 
            // textBox_SourcePath
            // 
            this.textBox_SourcePath.Size = new System.Drawing.Size(320, 21);
            this.textBox_SourcePath.Name = "textBox_SourcePath";
            // 
            // button_OpenSource
            // 
            this.button_OpenSource.Text = "Open";
            this.button_OpenSource.Name = "button_OpenSource";
            this.button_OpenSource.Click += new System.EventHandler(this.button_OpenSource_Click);
            // 
            // label_ScreenSize
            // 
            this.label_ScreenSize.AutoSize = true;
            this.label_ScreenSize.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_ScreenSize.Text = "Screen: 0 x 0";
            this.label_ScreenSize.Name = "label_ScreenSize";
            // 
            // label_CabinetCols
            // 
            this.label_CabinetCols.AutoSize = true;
            this.label_CabinetCols.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_CabinetCols.Text = "Cabinets: columns";
            this.label_CabinetCols.Name = "label_CabinetCols";
            // 
            // numericUpDown_CabinetCols
            // 
            this.numericUpDown_CabinetCols.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_CabinetCols.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.numericUpDown_CabinetCols.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_CabinetCols.Size = new System.Drawing.Size(60, 21);
            this.numericUpDown_CabinetCols.Name = "numericUpDown_CabinetCols";
            // 
            // label_CabinetRows
            // 
            this.label_CabinetRows.AutoSize = true;
            this.label_CabinetRows.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_CabinetRows.Text = "rows";
            this.label_CabinetRows.Name = "label_CabinetRows";
            // 
            // numericUpDown_CabinetRows
            // 
            this.numericUpDown_CabinetRows.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_CabinetRows.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.numericUpDown_CabinetRows.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_CabinetRows.Size = new System.Drawing.Size(60, 21);
            this.numericUpDown_CabinetRows.Name = "numericUpDown_CabinetRows";
            // 
            // button_CreateGrid
            // 
            this.button_CreateGrid.Text = "Create grid";
            this.button_CreateGrid.Name = "button_CreateGrid";
            this.button_CreateGrid.Click += new System.EventHandler(this.button_CreateGrid_Click);
            // 
            // label_Zoom
            // 
            this.label_Zoom.AutoSize = true;
            this.label_Zoom.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_Zoom.Text = "Zoom";
            this.label_Zoom.Name = "label_Zoom";
            // 
            // hScrollBar_ZoomRatio
            // 
            this.hScrollBar_ZoomRatio.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.hScrollBar_ZoomRatio.Minimum = 1;
            this.hScrollBar_ZoomRatio.Maximum = 30;
            this.hScrollBar_ZoomRatio.LargeChange = 1;
            this.hScrollBar_ZoomRatio.Value = 10;
            this.hScrollBar_ZoomRatio.Size = new System.Drawing.Size(150, 17);
            this.hScrollBar_ZoomRatio.Name = "hScrollBar_ZoomRatio";
            this.hScrollBar_ZoomRatio.ValueChanged += new System.EventHandler(this.hScrollBar_ZoomRatio_ValueChanged);
            // 
            // label_zoom
            // 
            this.label_zoom.AutoSize = true;
            this.label_zoom.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_zoom.Text = "1";
            this.label_zoom.Name = "label_zoom";
            // 
            // label_Resolution
            // 
            this.label_Resolution.AutoSize = true;
            this.label_Resolution.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_Resolution.Text = "Resolution: columns";
            this.label_Resolution.Name = "label_Resolution";
            // 
            // numericUpDown_ResolutionCols
            // 
            this.numericUpDown_ResolutionCols.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown_ResolutionCols.Size = new System.Drawing.Size(70, 21);
            this.numericUpDown_ResolutionCols.Name = "numericUpDown_ResolutionCols";
            // 
            // label_ResolutionRows
            // 
            this.label_ResolutionRows.AutoSize = true;
            this.label_ResolutionRows.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_ResolutionRows.Text = "rows";
            this.label_ResolutionRows.Name = "label_ResolutionRows";
            // 
            // numericUpDown_ResolutionRows
            // 
            this.numericUpDown_ResolutionRows.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDown_ResolutionRows.Size = new System.Drawing.Size(70, 21);
            this.numericUpDown_ResolutionRows.Name = "numericUpDown_ResolutionRows";
            // 
            // btn_SetResolution
            // 
            this.btn_SetResolution.Text = "Set resolution";
            this.btn_SetResolution.AutoSize = true;
            this.btn_SetResolution.Name = "btn_SetResolution";
            this.btn_SetResolution.Click += new System.EventHandler(this.btn_SetResolution_Click);
            // 
            // button_Avg
            // 
            this.button_Avg.Text = "Average all";
            this.button_Avg.AutoSize = true;
            this.button_Avg.Name = "button_Avg";
            this.button_Avg.Click += new System.EventHandler(this.button_Avg_Click);
            // 
            // radioButton_Manual
            // 
            this.radioButton_Manual.Text = "Name by hand";
            this.radioButton_Manual.AutoSize = true;
            this.radioButton_Manual.Checked = true;
            this.radioButton_Manual.Name = "radioButton_Manual";
            this.radioButton_Manual.CheckedChanged += new System.EventHandler(this.radioButton_Manual_CheckedChanged);
            // 
            // radioButton_Auto
            // 
            this.radioButton_Auto.Text = "Number automatically";
            this.radioButton_Auto.AutoSize = true;
            this.radioButton_Auto.Name = "radioButton_Auto";
            this.radioButton_Auto.CheckedChanged += new System.EventHandler(this.radioButton_Auto_CheckedChanged);
            // 
            // comboBox_SetCabinetNameMode
            // 
            this.comboBox_SetCabinetNameMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SetCabinetNameMode.Items.AddRange(new object[] {
            "By rows", "By columns"});
            this.comboBox_SetCabinetNameMode.Name = "comboBox_SetCabinetNameMode";
            // 
            // comboBox_SelectStartVertex
            // 
            this.comboBox_SelectStartVertex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SelectStartVertex.Items.AddRange(new object[] {
            "Top left", "Top right", "Bottom left", "Bottom right"});
            this.comboBox_SelectStartVertex.Name = "comboBox_SelectStartVertex";
            // 
            // textBox_CabinetName
            // 
            this.textBox_CabinetName.Size = new System.Drawing.Size(120, 21);
            this.textBox_CabinetName.Name = "textBox_CabinetName";
            // 
            // button_SetCabinetName
            // 
            this.button_SetCabinetName.Text = "Set name";
            this.button_SetCabinetName.AutoSize = true;
            this.button_SetCabinetName.Name = "button_SetCabinetName";
            this.button_SetCabinetName.Click += new System.EventHandler(this.button_SetCabinetName_Click);
            // 
            // label_Target
            // 
            this.label_Target.AutoSize = true;
            this.label_Target.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label_Target.Text = "Target file / folder";
            this.label_Target.Name = "label_Target";
            // 
            // textBox_FilePath
            // 
            this.textBox_FilePath.Size = new System.Drawing.Size(320, 21);
            this.textBox_FilePath.Name = "textBox_FilePath";
            // 
            // comboBox_SaveFileMode
            // 
            this.comboBox_SaveFileMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SaveFileMode.Size = new System.Drawing.Size(200, 20);
            this.comboBox_SaveFileMode.Items.AddRange(new object[] {
            "New file", "Existing file", "One file a cabinet in a folder"});
            this.comboBox_SaveFileMode.Name = "comboBox_SaveFileMode";
            this.comboBox_SaveFileMode.SelectedIndexChanged += new System.EventHandler(this.comboBox_SaveFileMode_SelectedIndexChanged);
            // 
            // button_StartDividing
            // 
            this.button_StartDividing.Text = "Start";
            this.button_StartDividing.Name = "button_StartDividing";
            this.button_StartDividing.Click += new System.EventHandler(this.button_StartDividing_Click);
            // 
            // correctDataGrideView
            // 
            this.correctDataGrideView.ContextMenuStrip = this.contextMenuStrip_Grid;
            this.correctDataGrideView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.correctDataGrideView.Name = "correctDataGrideView";
            // 
            // contextMenuStrip_Grid
            // 
            this.contextMenuStrip_Grid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_avgCol,
            this.ToolStripMenuItem_avgRow});
            this.contextMenuStrip_Grid.Name = "contextMenuStrip_Grid";
            // 
            // ToolStripMenuItem_avgCol
            // 
            this.ToolStripMenuItem_avgCol.Name = "ToolStripMenuItem_avgCol";
            this.ToolStripMenuItem_avgCol.Text = "Share the width along this row";
            this.ToolStripMenuItem_avgCol.Click += new System.EventHandler(this.ToolStripMenuItem_avgCol_Click);
            // 
            // ToolStripMenuItem_avgRow
            // 
            this.ToolStripMenuItem_avgRow.Name = "ToolStripMenuItem_avgRow";
            this.ToolStripMenuItem_avgRow.Text = "Share the height down this column";
            this.ToolStripMenuItem_avgRow.Click += new System.EventHandler(this.ToolStripMenuItem_avgRow_Click);
            // 
            // listBox_Record
            // 
            this.listBox_Record.Dock = System.Windows.Forms.DockStyle.Right;
            this.listBox_Record.IntegralHeight = false;
            this.listBox_Record.Name = "listBox_Record";
            this.listBox_Record.Width = 280;
            // 
            // label_CheckInfo
            // 
            this.label_CheckInfo.AutoSize = true;
            this.label_CheckInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label_CheckInfo.Name = "label_CheckInfo";
            this.label_CheckInfo.Padding = new System.Windows.Forms.Padding(3);
            // 
            // statusStrip_State
            // 
            this.statusStrip_State.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_State});
            this.statusStrip_State.Name = "statusStrip_State";
            // 
            // toolStripStatusLabel_State
            // 
            this.toolStripStatusLabel_State.Name = "toolStripStatusLabel_State";
            // 
            // panel_Process
            // 
            this.panel_Process.BackColor = System.Drawing.SystemColors.Info;
            this.panel_Process.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_Process.Controls.Add(this.label_ProcessText);
            this.panel_Process.Controls.Add(this.button_Cancel);
            this.panel_Process.Location = new System.Drawing.Point(300, 260);
            this.panel_Process.Name = "panel_Process";
            this.panel_Process.Size = new System.Drawing.Size(400, 90);
            this.panel_Process.Visible = false;
            // 
            // label_ProcessText
            // 
            this.label_ProcessText.Location = new System.Drawing.Point(10, 10);
            this.label_ProcessText.Name = "label_ProcessText";
            this.label_ProcessText.Size = new System.Drawing.Size(378, 40);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(310, 55);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // Form_Main
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.panel_Process);
            this.Controls.Add(this.correctDataGrideView);
            this.Controls.Add(this.listBox_Record);
            this.Controls.Add(this.label_CheckInfo);
            this.Controls.Add(this.flowLayoutPanel_Top);
            this.Controls.Add(this.statusStrip_State);
            this.Name = "Form_Main";
            this.Text = "Screen database to cabinet databases";
            this.flowLayoutPanel_Top.ResumeLayout(false);
            this.flowLayoutPanel_Top.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.correctDataGrideView)).EndInit();
            this.contextMenuStrip_Grid.ResumeLayout(false);
            this.statusStrip_State.ResumeLayout(false);
            this.statusStrip_State.PerformLayout();
            this.panel_Process.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_Source;
        private System.Windows.Forms.TextBox textBox_SourcePath;
        private System.Windows.Forms.Button button_OpenSource;
        private System.Windows.Forms.Label label_ScreenSize;
        private System.Windows.Forms.Label label_CabinetCols;
        private System.Windows.Forms.NumericUpDown numericUpDown_CabinetCols;
        private System.Windows.Forms.Label label_CabinetRows;
        private System.Windows.Forms.NumericUpDown numericUpDown_CabinetRows;
        private System.Windows.Forms.Button button_CreateGrid;
        private System.Windows.Forms.Label label_Zoom;
        private System.Windows.Forms.HScrollBar hScrollBar_ZoomRatio;
        private System.Windows.Forms.Label label_zoom;
        private System.Windows.Forms.Label label_Resolution;
        private System.Windows.Forms.NumericUpDown numericUpDown_ResolutionCols;
        private System.Windows.Forms.Label label_ResolutionRows;
        private System.Windows.Forms.NumericUpDown numericUpDown_ResolutionRows;
        private System.Windows.Forms.Button btn_SetResolution;
        private System.Windows.Forms.Button button_Avg;
        private System.Windows.Forms.RadioButton radioButton_Manual;
        private System.Windows.Forms.RadioButton radioButton_Auto;
        private System.Windows.Forms.ComboBox comboBox_SetCabinetNameMode;
        private System.Windows.Forms.ComboBox comboBox_SelectStartVertex;
        private System.Windows.Forms.TextBox textBox_CabinetName;
        private System.Windows.Forms.Button button_SetCabinetName;
        private System.Windows.Forms.Label label_Target;
        private System.Windows.Forms.TextBox textBox_FilePath;
        private System.Windows.Forms.ComboBox comboBox_SaveFileMode;
        private System.Windows.Forms.Button button_StartDividing;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Top;
        private Nova.Control.CorrectDataGridView.CorrectCommonDataGridView correctDataGrideView;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Grid;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_avgCol;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_avgRow;
        private System.Windows.Forms.ListBox listBox_Record;
        private System.Windows.Forms.Label label_CheckInfo;
        private System.Windows.Forms.StatusStrip statusStrip_State;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_State;
        private System.Windows.Forms.Panel panel_Process;
        private System.Windows.Forms.Label label_ProcessText;
        private System.Windows.Forms.Button button_Cancel;
    }
}
