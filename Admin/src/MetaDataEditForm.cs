/*
 * Edits one meta data field in memory and writes it on OK. The two factory methods fill the
 * controls for an existing or a new field; the pick-list buttons change only the local _values,
 * _deletedValues and _defaultValue. The OK handler inserts or updates the field and then, when the
 * values box is enabled, replays those changes through SaveValues. Values with ID 0 exist only in
 * the form until saved. Field name and data type are locked when editing, and the values box is
 * enabled only for customizable pick lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiveRa;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.UI;
using MiveRa.Utils;

namespace Admin
{
    /// <summary>
    /// Adds or edits one meta data field: display name, field name and data type (new fields
    /// only), group, size and pick-list values. Everything is written on OK.
    /// </summary>
    public class MetaDataEditForm : System.Windows.Forms.Form
    {
        private Logger _logger = Logger.GetLogger("AdminLog");
        private IDataAccess _da;
        private EnumListType _listType;
        private MetaData _meta;              // null for a new field
        /// <summary>
        /// Working copy of the pick-list values in display order; entry i matches row i of
        /// _listValues, which BindValues keeps true by rebuilding the list. Entries with ID 0 are
        /// new.
        /// </summary>
        private List<IDName> _values = new List<IDName>();
        /// <summary>
        /// IDs of stored values removed in the form; they leave the database only when OK saves.
        /// </summary>
        private List<long> _deletedValues = new List<long>();
        /// <summary>
        /// Compared by reference with entries of _values, so it is one of those objects or null.
        /// </summary>
        private IDName _defaultValue;

        public static MetaDataEditForm CreateEditMetaDataForm(MetaData md, IDataAccess da, EnumListType listType)
        {
            MetaDataEditForm f = new MetaDataEditForm(da, listType, md.Group);
            f._meta = md;
            f.Text = "Edit Meta Data";
            f._txtDisplayName.Text = md.DisplayName;
            f._txtFieldName.Text = md.FieldName;
            f._txtFieldName.ReadOnly = true;
            // Setting the data type raises SelectedIndexChanged, which enables the values box for
            // pick lists; _meta is assigned above so that handler's Customizable check sees the
            // edited field.
            f._comboDataType.SelectedItem = md.DataType;
            f._comboDataType.Enabled = false;
            // NumericUpDown throws if a stored width or height lies outside 0..2000.
            f._numWidth.Value = md.Width;
            f._numHeight.Value = md.Height;
            if (md.CustomizableListValues != null)
                f._values.AddRange(md.CustomizableListValues);
            // BindValues marks as default the entry that is this same object.
            f._defaultValue = md.DefaultListValue;
            f.BindValues();
            return f;
        }

        public static MetaDataEditForm CreateNewMetaDataForm(MetaDataGroup group, IDataAccess da, EnumListType listType)
        {
            MetaDataEditForm f = new MetaDataEditForm(da, listType, group);
            f.Text = "New Meta Data";
            // String is preselected, so the values box stays disabled until PickList is chosen.
            f._comboDataType.SelectedItem = EnumDataType.String;
            return f;
        }

        private MetaDataEditForm(IDataAccess da, EnumListType listType, MetaDataGroup group)
        {
            InitializeComponent();
            _da = da;
            _listType = listType;
            foreach (EnumDataType t in Enum.GetValues(typeof(EnumDataType)))
                _comboDataType.Items.Add(t);

            // Groups are matched by GroupId, not reference, since the passed group and these can
            // be different objects; a null group leaves none selected.
            foreach (MetaDataGroup g in da.GetMetaDatasFromDB(listType).Second)
            {
                _comboGroup.Items.Add(g);
                if (group != null && g.GroupId == group.GroupId)
                    _comboGroup.SelectedItem = g;
            }
        }

        private void BindValues()
        {
            // Rebuilt in full after every change so rows stay in step with _values; the default
            // gets a suffix, e.g. "High (default)".
            _listValues.Items.Clear();
            foreach (IDName v in _values)
                _listValues.Items.Add(v == _defaultValue ? v.Name + " (default)" : v.Name);
        }

        private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // System pick lists (status and the like) keep their values elsewhere.
            _groupValues.Enabled = EnumDataType.PickList.Equals(_comboDataType.SelectedItem)
                && (_meta == null || _meta.Customizable);
        }

        private void _listValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_listValues.SelectedIndex < 0)
                return;
            IDName v = _values[_listValues.SelectedIndex];
            _txtValue.Text = v.Name;
            // Loads the row into the editor so Change and the checkbox act on it.
            _chkDefault.Checked = v == _defaultValue;
        }

        private void _btnAddValue_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only text adds nothing; the trimmed text becomes an entry with
            // ID 0, inserted only on save.
            if (_txtValue.Text.Trim() == string.Empty)
                return;
            IDName v = new IDName(0, _txtValue.Text.Trim());
            _values.Add(v);
            // The checkbox state applies to the added value: checked makes it the default in place
            // of any other.
            SetDefault(v);
            BindValues();
        }

        private void _btnChangeValue_Click(object sender, EventArgs e)
        {
            if (_listValues.SelectedIndex < 0 || _txtValue.Text.Trim() == string.Empty)
                return;
            int index = _listValues.SelectedIndex;
            IDName v = _values[index];
            // Changes the shared object in place, so its ID is kept and SaveValues updates rather
            // than inserts; the row is reselected after the rebuild.
            v.Name = _txtValue.Text.Trim();
            SetDefault(v);
            BindValues();
            _listValues.SelectedIndex = index;
        }

        private void _btnDeleteValue_Click(object sender, EventArgs e)
        {
            if (_listValues.SelectedIndex < 0)
                return;
            IDName v = _values[_listValues.SelectedIndex];
            _values.Remove(v);
            // Only values already stored need a delete; a new value just leaves the list.
            if (v.ID != 0)
                _deletedValues.Add(v.ID);
            // Deleting the default leaves the field without one.
            if (v == _defaultValue)
                _defaultValue = null;
            BindValues();
        }

        private void SetDefault(IDName v)
        {
            // Checked moves the default to v; unchecked clears it only when v was the default,
            // leaving another value's default alone.
            if (_chkDefault.Checked)
                _defaultValue = v;
            else if (v == _defaultValue)
                _defaultValue = null;
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            // Trimmed text is checked, so "  " counts as empty and the form stays open.
            if (_txtDisplayName.Text.Trim() == string.Empty || _txtFieldName.Text.Trim() == string.Empty)
            {
                DatabaseForm.ShowErrorMsgBox(this, "Display name and field name cannot be empty.");
                return;
            }

            MetaDataGroup group = (MetaDataGroup)_comboGroup.SelectedItem;
            try
            {
                if (_meta == null)
                {
                    // Kept as new until the insert succeeds, so OK after an error inserts again.
                    MetaData md = new MetaData(_listType);
                    md.FieldName = _txtFieldName.Text.Trim();
                    md.DataType = (EnumDataType)_comboDataType.SelectedItem;
                    md.Customizable = true;
                    SetMetaData(md);
                    _da.InsertMetaData(md, group.GroupId);
                    _meta = md;
                }
                else
                {
                    SetMetaData(_meta);
                    _da.UpdateMetaData(_meta, group.GroupId);
                }

                // Values are saved only while the box is enabled, that is for a customizable pick
                // list; values entered before switching a new field away from PickList are not
                // written.
                if (_groupValues.Enabled)
                    SaveValues();

                // Setting DialogResult closes the modal form only after everything was saved. A
                // failure in SaveValues after a successful insert leaves _meta set, so a second OK
                // updates the field instead of inserting it again.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                string msg = "Save meta data failed.";
                _logger.Error(msg, ex);
                DatabaseForm.ShowErrorMsgBox(this, msg + " " + ex.Message);
            }
        }

        private void SetMetaData(MetaData md)
        {
            md.DisplayName = _txtDisplayName.Text.Trim();
            md.Width = (int)_numWidth.Value;
            md.Height = (int)_numHeight.Value;
        }

        /// <summary>
        /// Making a value the default clears the field's other default flags, so stored values are
        /// updated first (the default one last) and new values inserted after them, in list order.
        /// </summary>
        private void SaveValues()
        {
            // Deletes run first and the list is cleared, so a retried OK does not delete the same
            // IDs twice.
            foreach (long id in _deletedValues)
                _da.DeletePickListValue(id);
            _deletedValues.Clear();

            // For example A (ID 5, default), B (ID 7) and new C give updates of B then A, then the
            // insert of C.
            List<IDName> stored = _values.FindAll(v => v.ID != 0);
            if (stored.Remove(_defaultValue))
                stored.Add(_defaultValue);
            foreach (IDName v in stored)
                _da.UpdatePickListValue(_meta.ID, v.ID, v.Name, v == _defaultValue);
            foreach (IDName v in _values.FindAll(v => v.ID == 0))
                _da.InsertPickListValue(_meta.ID, v.Name, v == _defaultValue);
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox _txtDisplayName;
        private System.Windows.Forms.TextBox _txtFieldName;
        private System.Windows.Forms.ComboBox _comboDataType;
        private System.Windows.Forms.ComboBox _comboGroup;
        private System.Windows.Forms.NumericUpDown _numWidth;
        private System.Windows.Forms.NumericUpDown _numHeight;
        private System.Windows.Forms.GroupBox _groupValues;
        private System.Windows.Forms.ListBox _listValues;
        private System.Windows.Forms.TextBox _txtValue;
        private System.Windows.Forms.CheckBox _chkDefault;
        private System.Windows.Forms.Button _btnAddValue;
        private System.Windows.Forms.Button _btnChangeValue;
        private System.Windows.Forms.Button _btnDeleteValue;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._txtDisplayName = new System.Windows.Forms.TextBox();
            this._txtFieldName = new System.Windows.Forms.TextBox();
            this._comboDataType = new System.Windows.Forms.ComboBox();
            this._comboGroup = new System.Windows.Forms.ComboBox();
            this._numWidth = new System.Windows.Forms.NumericUpDown();
            this._numHeight = new System.Windows.Forms.NumericUpDown();
            this._groupValues = new System.Windows.Forms.GroupBox();
            this._listValues = new System.Windows.Forms.ListBox();
            this._txtValue = new System.Windows.Forms.TextBox();
            this._chkDefault = new System.Windows.Forms.CheckBox();
            this._btnAddValue = new System.Windows.Forms.Button();
            this._btnChangeValue = new System.Windows.Forms.Button();
            this._btnDeleteValue = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._numWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeight)).BeginInit();
            this._groupValues.SuspendLayout();
            this.SuspendLayout();
            // 
            // labels
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Text = "Display Name:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Text = "Field Name:";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 69);
            this.label3.Text = "Data Type:";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 96);
            this.label4.Text = "Group:";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 123);
            this.label5.Text = "Width:";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(190, 123);
            this.label6.Text = "Height:";
            // 
            // _txtDisplayName
            // 
            this._txtDisplayName.Location = new System.Drawing.Point(110, 12);
            this._txtDisplayName.Name = "_txtDisplayName";
            this._txtDisplayName.Size = new System.Drawing.Size(260, 20);
            this._txtDisplayName.TabIndex = 0;
            // 
            // _txtFieldName
            // 
            this._txtFieldName.Location = new System.Drawing.Point(110, 39);
            this._txtFieldName.Name = "_txtFieldName";
            this._txtFieldName.Size = new System.Drawing.Size(260, 20);
            this._txtFieldName.TabIndex = 1;
            // 
            // _comboDataType
            // 
            this._comboDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboDataType.Location = new System.Drawing.Point(110, 66);
            this._comboDataType.Name = "_comboDataType";
            this._comboDataType.Size = new System.Drawing.Size(150, 21);
            this._comboDataType.TabIndex = 2;
            this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
            // 
            // _comboGroup
            // 
            this._comboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboGroup.Location = new System.Drawing.Point(110, 93);
            this._comboGroup.Name = "_comboGroup";
            this._comboGroup.Size = new System.Drawing.Size(150, 21);
            this._comboGroup.TabIndex = 3;
            this._comboGroup.DisplayMember = "GroupName";
            // 
            // _numWidth
            // 
            this._numWidth.Location = new System.Drawing.Point(110, 121);
            this._numWidth.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            this._numWidth.Name = "_numWidth";
            this._numWidth.Size = new System.Drawing.Size(60, 20);
            this._numWidth.TabIndex = 4;
            this._numWidth.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // _numHeight
            // 
            this._numHeight.Location = new System.Drawing.Point(250, 121);
            this._numHeight.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            this._numHeight.Name = "_numHeight";
            this._numHeight.Size = new System.Drawing.Size(60, 20);
            this._numHeight.TabIndex = 5;
            // 
            // _groupValues
            // 
            this._groupValues.Controls.Add(this._listValues);
            this._groupValues.Controls.Add(this._txtValue);
            this._groupValues.Controls.Add(this._chkDefault);
            this._groupValues.Controls.Add(this._btnAddValue);
            this._groupValues.Controls.Add(this._btnChangeValue);
            this._groupValues.Controls.Add(this._btnDeleteValue);
            this._groupValues.Enabled = false;
            this._groupValues.Location = new System.Drawing.Point(12, 150);
            this._groupValues.Name = "_groupValues";
            this._groupValues.Size = new System.Drawing.Size(360, 170);
            this._groupValues.TabIndex = 6;
            this._groupValues.TabStop = false;
            this._groupValues.Text = "Pick List Values";
            // 
            // _listValues
            // 
            this._listValues.Location = new System.Drawing.Point(8, 20);
            this._listValues.Name = "_listValues";
            this._listValues.Size = new System.Drawing.Size(200, 134);
            this._listValues.TabIndex = 0;
            this._listValues.SelectedIndexChanged += new System.EventHandler(this._listValues_SelectedIndexChanged);
            // 
            // _txtValue
            // 
            this._txtValue.Location = new System.Drawing.Point(215, 20);
            this._txtValue.Name = "_txtValue";
            this._txtValue.Size = new System.Drawing.Size(135, 20);
            this._txtValue.TabIndex = 1;
            // 
            // _chkDefault
            // 
            this._chkDefault.AutoSize = true;
            this._chkDefault.Location = new System.Drawing.Point(215, 46);
            this._chkDefault.Name = "_chkDefault";
            this._chkDefault.TabIndex = 2;
            this._chkDefault.Text = "Default value";
            // 
            // _btnAddValue
            // 
            this._btnAddValue.Location = new System.Drawing.Point(215, 72);
            this._btnAddValue.Name = "_btnAddValue";
            this._btnAddValue.Size = new System.Drawing.Size(75, 23);
            this._btnAddValue.TabIndex = 3;
            this._btnAddValue.Text = "Add";
            this._btnAddValue.Click += new System.EventHandler(this._btnAddValue_Click);
            // 
            // _btnChangeValue
            // 
            this._btnChangeValue.Location = new System.Drawing.Point(215, 100);
            this._btnChangeValue.Name = "_btnChangeValue";
            this._btnChangeValue.Size = new System.Drawing.Size(75, 23);
            this._btnChangeValue.TabIndex = 4;
            this._btnChangeValue.Text = "Change";
            this._btnChangeValue.Click += new System.EventHandler(this._btnChangeValue_Click);
            // 
            // _btnDeleteValue
            // 
            this._btnDeleteValue.Location = new System.Drawing.Point(215, 128);
            this._btnDeleteValue.Name = "_btnDeleteValue";
            this._btnDeleteValue.Size = new System.Drawing.Size(75, 23);
            this._btnDeleteValue.TabIndex = 5;
            this._btnDeleteValue.Text = "Delete";
            this._btnDeleteValue.Click += new System.EventHandler(this._btnDeleteValue_Click);
            // 
            // _btnOK
            // 
            this._btnOK.Location = new System.Drawing.Point(216, 330);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 7;
            this._btnOK.Text = "OK";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(297, 330);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 8;
            this._btnCancel.Text = "Cancel";
            // 
            // MetaDataEditForm
            // 
            this.AcceptButton = this._btnOK;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 365);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.label1, this.label2, this.label3, this.label4, this.label5, this.label6,
                this._txtDisplayName, this._txtFieldName, this._comboDataType, this._comboGroup,
                this._numWidth, this._numHeight, this._groupValues, this._btnOK, this._btnCancel});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MetaDataEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this._numWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeight)).EndInit();
            this._groupValues.ResumeLayout(false);
            this._groupValues.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
