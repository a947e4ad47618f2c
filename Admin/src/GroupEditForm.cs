/*
 * Dialog with one text box that GroupName reads and writes; OK and Cancel close it through their
 * DialogResult, Enter and Esc press them, and no check is made here.
 */
using System;
using System.Windows.Forms;

namespace Admin
{
    /// <summary>
    /// Asks for the name of a meta data group; the caller checks and stores it on OK.
    /// </summary>
    public class GroupEditForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _txtGroupName;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;

        public GroupEditForm()
        {
            InitializeComponent();
        }

        public string GroupName
        {
            // Returned untrimmed, so it can be empty or only spaces.
            get { return _txtGroupName.Text; }
            set { _txtGroupName.Text = value; }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this._txtGroupName = new System.Windows.Forms.TextBox();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Group Name:";
            // 
            // _txtGroupName
            // 
            this._txtGroupName.Location = new System.Drawing.Point(90, 12);
            this._txtGroupName.Name = "_txtGroupName";
            this._txtGroupName.Size = new System.Drawing.Size(200, 20);
            this._txtGroupName.TabIndex = 0;
            // 
            // _btnOK
            // 
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(134, 45);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 1;
            this._btnOK.Text = "OK";
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(215, 45);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 2;
            this._btnCancel.Text = "Cancel";
            // 
            // GroupEditForm
            // 
            this.AcceptButton = this._btnOK;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 80);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._txtGroupName);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GroupEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Meta Data Group";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
