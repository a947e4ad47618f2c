namespace Admin
{
    partial class MetaDataEditControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tableLayoutMain = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.MetaDataTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this._listMeta = new System.Windows.Forms.ListBox();
            this.panelUpDownButton = new System.Windows.Forms.Panel();
            this._btnUp = new System.Windows.Forms.Button();
            this._btnDown = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._btnAddMetaData = new System.Windows.Forms.Button();
            this._btnEditMetaData = new System.Windows.Forms.Button();
            this._btnDelMetaData = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this._btnNewGroup = new System.Windows.Forms.Button();
            this._btnEditGroup = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this._listGroup = new System.Windows.Forms.ListBox();
            this.tableLayoutMain.SuspendLayout();
            this.MetaDataTableLayout.SuspendLayout();
            this.panelUpDownButton.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutMain
            // 
            this.tableLayoutMain.ColumnCount = 2;
            this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutMain.Controls.Add(this.label1, 1, 0);
            this.tableLayoutMain.Controls.Add(this.label2, 0, 0);
            this.tableLayoutMain.Controls.Add(this.MetaDataTableLayout, 1, 1);
            this.tableLayoutMain.Controls.Add(this.flowLayoutPanel1, 1, 2);
            this.tableLayoutMain.Controls.Add(this.flowLayoutPanel2, 0, 2);
            this.tableLayoutMain.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutMain.Name = "tableLayoutMain";
            this.tableLayoutMain.RowCount = 3;
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutMain.Size = new System.Drawing.Size(515, 328);
            this.tableLayoutMain.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(209, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Meta Data";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Group";
            // 
            // MetaDataTableLayout
            // 
            this.MetaDataTableLayout.ColumnCount = 2;
            this.MetaDataTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MetaDataTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.MetaDataTableLayout.Controls.Add(this._listMeta, 0, 0);
            this.MetaDataTableLayout.Controls.Add(this.panelUpDownButton, 1, 0);
            this.MetaDataTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MetaDataTableLayout.Location = new System.Drawing.Point(206, 13);
            this.MetaDataTableLayout.Margin = new System.Windows.Forms.Padding(0);
            this.MetaDataTableLayout.Name = "MetaDataTableLayout";
            this.MetaDataTableLayout.RowCount = 1;
            this.MetaDataTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MetaDataTableLayout.Size = new System.Drawing.Size(309, 280);
            this.MetaDataTableLayout.TabIndex = 5;
            // 
            // _listMeta
            // 
            this._listMeta.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listMeta.FormattingEnabled = true;
            this._listMeta.Location = new System.Drawing.Point(3, 3);
            this._listMeta.Name = "_listMeta";
            this._listMeta.Size = new System.Drawing.Size(227, 264);
            this._listMeta.TabIndex = 15;
            this._listMeta.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._listMeta_MouseDoubleClick);
            this._listMeta.SelectedIndexChanged += new System.EventHandler(this._listMeta_SelectedIndexChanged);
            // 
            // panelUpDownButton
            // 
            this.panelUpDownButton.AutoSize = true;
            this.panelUpDownButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelUpDownButton.Controls.Add(this._btnUp);
            this.panelUpDownButton.Controls.Add(this._btnDown);
            this.panelUpDownButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelUpDownButton.Location = new System.Drawing.Point(236, 3);
            this.panelUpDownButton.Name = "panelUpDownButton";
            this.panelUpDownButton.Size = new System.Drawing.Size(70, 274);
            this.panelUpDownButton.TabIndex = 14;
            // 
            // _btnUp
            // 
            this._btnUp.Location = new System.Drawing.Point(6, 97);
            this._btnUp.Name = "_btnUp";
            this._btnUp.Size = new System.Drawing.Size(61, 23);
            this._btnUp.TabIndex = 12;
            this._btnUp.Text = "Up";
            this._btnUp.UseVisualStyleBackColor = true;
            this._btnUp.Click += new System.EventHandler(this._btnUp_Click);
            // 
            // _btnDown
            // 
            this._btnDown.Location = new System.Drawing.Point(6, 126);
            this._btnDown.Name = "_btnDown";
            this._btnDown.Size = new System.Drawing.Size(61, 24);
            this._btnDown.TabIndex = 11;
            this._btnDown.Text = "Down";
            this._btnDown.UseVisualStyleBackColor = true;
            this._btnDown.Click += new System.EventHandler(this._btnDown_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._btnAddMetaData);
            this.flowLayoutPanel1.Controls.Add(this._btnEditMetaData);
            this.flowLayoutPanel1.Controls.Add(this._btnDelMetaData);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(209, 296);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(303, 29);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // _btnAddMetaData
            // 
            this._btnAddMetaData.AutoSize = true;
            this._btnAddMetaData.Location = new System.Drawing.Point(3, 3);
            this._btnAddMetaData.Name = "_btnAddMetaData";
            this._btnAddMetaData.Size = new System.Drawing.Size(114, 23);
            this._btnAddMetaData.TabIndex = 3;
            this._btnAddMetaData.Text = "New Meta Data";
            this._btnAddMetaData.UseVisualStyleBackColor = true;
            this._btnAddMetaData.Click += new System.EventHandler(this._btnAddMetaData_Click);
            // 
            // _btnEditMetaData
            // 
            this._btnEditMetaData.AutoSize = true;
            this._btnEditMetaData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnEditMetaData.Location = new System.Drawing.Point(123, 3);
            this._btnEditMetaData.Name = "_btnEditMetaData";
            this._btnEditMetaData.Size = new System.Drawing.Size(44, 23);
            this._btnEditMetaData.TabIndex = 4;
            this._btnEditMetaData.Text = "Edit...";
            this._btnEditMetaData.UseVisualStyleBackColor = true;
            this._btnEditMetaData.Click += new System.EventHandler(this._btnEditMetaData_Click);
            // 
            // _btnDelMetaData
            // 
            this._btnDelMetaData.AutoSize = true;
            this._btnDelMetaData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnDelMetaData.Location = new System.Drawing.Point(173, 3);
            this._btnDelMetaData.Name = "_btnDelMetaData";
            this._btnDelMetaData.Size = new System.Drawing.Size(57, 23);
            this._btnDelMetaData.TabIndex = 5;
            this._btnDelMetaData.Text = "Delete...";
            this._btnDelMetaData.UseVisualStyleBackColor = true;
            this._btnDelMetaData.Click += new System.EventHandler(this._btnDelMetaData_Click);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this._btnNewGroup);
            this.flowLayoutPanel2.Controls.Add(this._btnEditGroup);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 296);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(200, 29);
            this.flowLayoutPanel2.TabIndex = 7;
            // 
            // _btnNewGroup
            // 
            this._btnNewGroup.Location = new System.Drawing.Point(3, 3);
            this._btnNewGroup.Name = "_btnNewGroup";
            this._btnNewGroup.Size = new System.Drawing.Size(75, 23);
            this._btnNewGroup.TabIndex = 4;
            this._btnNewGroup.Text = "New Group";
            this._btnNewGroup.UseVisualStyleBackColor = true;
            this._btnNewGroup.Click += new System.EventHandler(this._btnNewGroup_Click);
            // 
            // _btnEditGroup
            // 
            this._btnEditGroup.AutoSize = true;
            this._btnEditGroup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnEditGroup.Location = new System.Drawing.Point(84, 3);
            this._btnEditGroup.Name = "_btnEditGroup";
            this._btnEditGroup.Size = new System.Drawing.Size(44, 23);
            this._btnEditGroup.TabIndex = 5;
            this._btnEditGroup.Text = "Edit...";
            this._btnEditGroup.UseVisualStyleBackColor = true;
            this._btnEditGroup.Click += new System.EventHandler(this._btnEditGroup_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._listGroup);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 274);
            this.panel1.TabIndex = 8;
            // 
            // _listGroup
            // 
            this._listGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listGroup.FormattingEnabled = true;
            this._listGroup.Location = new System.Drawing.Point(0, 0);
            this._listGroup.Name = "_listGroup";
            this._listGroup.Size = new System.Drawing.Size(200, 264);
            this._listGroup.TabIndex = 5;
            this._listGroup.SelectedIndexChanged += new System.EventHandler(this._listGroup_SelectedIndexChanged);
            // 
            // MetaDataEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutMain);
            this.Name = "MetaDataEditControl";
            this.Size = new System.Drawing.Size(515, 328);
            this.Load += new System.EventHandler(this.MetaDataEditControl_Load);
            this.tableLayoutMain.ResumeLayout(false);
            this.tableLayoutMain.PerformLayout();
            this.MetaDataTableLayout.ResumeLayout(false);
            this.MetaDataTableLayout.PerformLayout();
            this.panelUpDownButton.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutMain;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel MetaDataTableLayout;
        private System.Windows.Forms.ListBox _listMeta;
        private System.Windows.Forms.Panel panelUpDownButton;
        private System.Windows.Forms.Button _btnUp;
        private System.Windows.Forms.Button _btnDown;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button _btnAddMetaData;
        private System.Windows.Forms.Button _btnEditMetaData;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button _btnNewGroup;
        private System.Windows.Forms.Button _btnEditGroup;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListBox _listGroup;
        private System.Windows.Forms.Button _btnDelMetaData;
    }
}
