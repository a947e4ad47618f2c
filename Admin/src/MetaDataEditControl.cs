/*
 * Lets a user manage metadata fields for one list type: the left list shows groups and the right
 * list shows the fields of the selected group. The host must set DataAccess, and optionally
 * ListType, before Load. Load reads groups and fields through the data access and selects the
 * first group. Each change goes through a dialog or a data-access call and then
 * RefreshMetaDataGroup, which reloads from the database and rebinds the group list.
 * _SelectedMetaDataGroupIndex carries the group selection across rebinds, and each handler then
 * restores the field selection by position.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MiveRa.DAL;
using MiveRa.Utils;
using MiveRa.UI;
using MiveRa.BLL;

namespace Admin
{
    public partial class MetaDataEditControl : UserControl
    {
        Logger _logger = Logger.GetLogger("AdminLog");

        public MetaDataEditControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays null until a refresh succeeds, which is why Load checks it before indexing.
        /// </summary>
        MetaDataGroups _groups;
        MetaDatas _metaDatas = new MetaDatas();

        /// <summary>
        /// Write-only; the type is passed to every load, insert and edit-form call, so set it
        /// before Load to work on a list type other than Bug.
        /// </summary>
        EnumListType _listType = EnumListType.Bug;
        public EnumListType ListType
        {
            set { _listType = value; }
        }

        /// <summary>
        /// Write-only; if it is still null when Load runs, the refresh returns early and both lists
        /// stay empty.
        /// </summary>
        IDataAccess _da;
        public IDataAccess DataAccess
        {
            set { _da = value; }
        }

        /// <summary>
        /// Rebinding the group list by setting SelectedIndex raises
        /// _listGroup_SelectedIndexChanged, which rebinds the field list to the reloaded group
        /// object.
        /// </summary>
        private void RefreshMetaDataGroup()
        {
            if (_da == null)
                return;

            Pair<MetaDatas, MetaDataGroups> db_metadata_group = _da.GetMetaDatasFromDB(_listType);

            _metaDatas = db_metadata_group.First;
            _groups = db_metadata_group.Second;
            
            BindGroupListCtrl();
        }

        /// <summary>
        /// Starts at -1, so the first rebind selects nothing, and Load has to pick group 0 itself.
        /// </summary>
        int _SelectedMetaDataGroupIndex = -1;

        private void BindGroupListCtrl()
        {
            // Read before rebinding because clearing and resetting DataSource can raise
            // SelectedIndexChanged, and its handler overwrites this field with whatever index the
            // rebind lands on.
            int index = _SelectedMetaDataGroupIndex;

            //
            // use null trick to refresh list bindings
            //
            _listGroup.DataSource = null;
            _listGroup.DisplayMember = "GroupName";
            _listGroup.ValueMember = "GroupId";
            _listGroup.DataSource = _groups;
            _listGroup.SelectedIndex = index;

            // Written back because a handler fired during the rebind may have changed the field.
            _SelectedMetaDataGroupIndex = index;
        }

        private void MetaDataEditControl_Load(object sender, EventArgs e)
        {
            RefreshMetaDataGroup();

            if (_groups != null && _groups.Count > 0)
            { 
                int index = 0;
                MetaDataGroup g = _groups[index];
                // Setting the index should already bind the fields through the handler; the
                // explicit call below makes sure the first group's fields are shown.
                _listGroup.SelectedIndex = index;  // trigger selected index changed
                BindMetaDataList(g);
            }

        }

        private void BindMetaDataList(MetaDataGroup g)
        {
            // The group itself is the item list, so the field list shows exactly that group's
            // MetaData objects in the group's order.
            _listMeta.DataSource = g;
            _listMeta.DisplayMember = "DisplayName";
            _listMeta.ValueMember = "ID";
        }

        private void _btnEditMetaData_Click(object sender, EventArgs e)
        {
            if (_listMeta.SelectedIndex < 0)
                return;

            int idx = _listMeta.SelectedIndex;
            MetaData md = (MetaData)_listMeta.SelectedItem;
            // The list is reloaded after the dialog closes whatever the result, so a cancelled
            // edit costs only a round trip.
            MetaDataEditForm f = MetaDataEditForm.CreateEditMetaDataForm(md, _da, _listType);
            f.ShowDialog(this);
            f.Dispose();
            
            RefreshMetaDataGroup();
            // The refresh rebinds the meta list to a fresh group object, so the old index is
            // reapplied by position, or the last one if the field left the group.
            _listMeta.SelectedIndex = Math.Min(idx, _listMeta.Items.Count - 1);  // try to keep the selection
        }

        private void _btnAddMetaData_Click(object sender, EventArgs e)
        {
            if (_listGroup.SelectedIndex == -1)
                return;
            
            // Remembered before the dialog so the same position can be reselected after the
            // reload.
            int idx = _listMeta.SelectedIndex;
            MetaDataGroup g = (MetaDataGroup)_listGroup.SelectedItem; 

            MetaDataEditForm f = MetaDataEditForm.CreateNewMetaDataForm(g, _da, _listType);
            f.ShowDialog(this);
            f.Dispose();

            RefreshMetaDataGroup();
            _listMeta.SelectedIndex = idx;  // try to keep the selection
        }

        private void _listMeta_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void _listGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_listGroup.SelectedIndex < 0)
                return;

            // Recorded so BindGroupListCtrl can reselect this group after the next reload.
            _SelectedMetaDataGroupIndex = _listGroup.SelectedIndex;

            MetaDataGroup g = (MetaDataGroup)_listGroup.SelectedItem;  
            BindMetaDataList(g);
        }

        private void _listMeta_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a field opens the same edit dialog as the Edit button.
            _btnEditMetaData_Click(sender, e);  
        }

        private void _btnUp_Click(object sender, EventArgs e)
        {
            if (_listGroup.SelectedIndex == -1)
                return;

            MetaDataGroup g = (MetaDataGroup)_listGroup.SelectedItem;
            int index = _listMeta.SelectedIndex;
            if (index == -1)
                return;

            // The first field has no neighbour above, and this guard also keeps g[index-1] in
            // range.
            if (index == 0)
                return;

            MetaData anchor = g[index];
            MetaData upper = g[index-1];

            try
            {
                // The database swaps the two display positions. After the reload the moved field
                // sits one slot higher, so the selection follows it. For example, selecting index
                // 3 gives index 2.
                _da.SwapMetaDataDisplayOrder(anchor.ID, upper.ID);
                RefreshMetaDataGroup();
                _listMeta.SelectedIndex = index-1; // keep selection
            }
            catch (Exception ex)
            {
                _logger.Error("SwapMetaDataDisplayOrder failed", ex);
                DatabaseForm.ShowErrorMsgBox(this, "Move meta data position failed");
            }

        }

        private void _btnDown_Click(object sender, EventArgs ev)
        {
            if (_listGroup.SelectedIndex == -1)
                return;

            MetaDataGroup g = (MetaDataGroup)_listGroup.SelectedItem;
            int index = _listMeta.SelectedIndex;
            if (index == -1)
                return;

            // The last field has no neighbour below, and this guard also keeps g[index + 1] in
            // range.
            if (index == g.Count-1)
                return;

            MetaData anchor = g[index];
            MetaData lower = g[index + 1];

            try
            {
                _da.SwapMetaDataDisplayOrder(anchor.ID, lower.ID);
                RefreshMetaDataGroup();
                // The moved field now sits one slot lower, so the selection follows it to index +
                // 1.
                _listMeta.SelectedIndex = index + 1; // keep selection
            }
            catch (Exception ex)
            {
                _logger.Error("SwapMetaDataDisplayOrder failed", ex);
                DatabaseForm.ShowErrorMsgBox(this, "Move meta data position failed");
            }
        }

        private void _btnNewGroup_Click(object sender, EventArgs ev)
        {
            GroupEditForm gef = new GroupEditForm();
            using (gef)
            if(gef.ShowDialog(this) == DialogResult.OK)
            {
                 // The name is checked against the groups cached at the last refresh, before
                 // anything is written.
                 if(_groups.IsNameExist(gef.GroupName))
                 {
                     DatabaseForm.ShowErrorMsgBox(this, "Duplicate Group Name");
                     return;
                 }

                 MetaDataGroup g = new MetaDataGroup(gef.GroupName);
                 try
                 {
                     _da.InsertMetaDataGroup(g, _listType);
                     RefreshMetaDataGroup();
                 }
                 catch (Exception ex)
                 {
                     string msg = "Create new MetaData group failed";
                     _logger.Error(msg, ex);
                     DatabaseForm.ShowErrorMsgBox(this, msg);
                 }
            }
            
        }

        private void _btnEditGroup_Click(object sender, EventArgs ev)
        {
            if (_listGroup.SelectedIndex == -1)
                return;

            MetaDataGroup g = (MetaDataGroup)_listGroup.SelectedItem;
            GroupEditForm gef = new GroupEditForm();
            // Pre-fills the dialog so the user edits the current name.
            gef.GroupName = g.GroupName;
            using (gef)
            if (gef.ShowDialog(this) == DialogResult.OK)
            {
                if(_groups.IsNameExist(gef.GroupName))
                 {
                     DatabaseForm.ShowErrorMsgBox(this, "Duplicate Group Name");
                     return;
                 }

                 // A new object with the same id carries the new name, so the bound item is left
                 // alone until the refresh replaces the whole list.
                 g = new MetaDataGroup(g.GroupId,gef.GroupName);
                 try
                 {
                     _da.UpdateMetaDataGroup(g);
                     RefreshMetaDataGroup();
                 }
                 catch (Exception ex)
                 {
                     string msg = "Edit MetaData group failed";
                     _logger.Error(msg, ex);
                     DatabaseForm.ShowErrorMsgBox(this, msg);
                 }
            }
            
        }

        private void _btnDelMetaData_Click(object sender, EventArgs ev)
        {
            if (_listMeta.SelectedIndex == -1)
                return;

            MetaData md = (MetaData)_listMeta.SelectedItem;
            // Non-customizable fields are refused before the confirmation prompt, so no database
            // call is made for them.
            if (!md.Customizable)
            {
                MessageBox.Show(this, "You cannot delete a non-customizable meta data", 
                    "Warn", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DialogResult r = MessageBox.Show(this, "Do you really want to delete this MetaData?", "Confirm", MessageBoxButtons.YesNo);
            if (r == DialogResult.Yes)
            {
                try
                {
                    // Refresh runs only if the delete succeeds. On failure the error is logged, a
                    // message is shown, and the list stays as it was.
                    _da.DeleteMetaData(md);
                    RefreshMetaDataGroup();
                    
                }
                catch (Exception ex)
                {
                    string msg = "Delete MetaData failed";
                    _logger.Error(msg, ex);
                    DatabaseForm.ShowErrorMsgBox(this, msg);
                }
            }
        }


    }
}
