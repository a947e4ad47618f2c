/*
 * Creates or edits a role and the rights it grants, shown as check box lists for bugs, features,
 * tasks and management. A present id in the query string means edit mode and gives the role ID.
 * The controller supplies one RightInfoList per area, and the Bind methods lay each out in a fixed
 * item order that the GetRight methods later read back by position. Choosing a right template
 * rebinds every list from that template. Saving rebuilds the four lists from the check boxes and
 * passes them with the role name to the controller.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MiveRa;
using NorroVik;
using NorroVik.UserControls;
using MiveRa.BLL;
using MiveRa.Utils;
using MiveRa.Code;
using MiveRa.Controller;


public partial class Admin_AddEditRole : System.Web.UI.Page
{
	#region Fields

	AdminController _Controller;

		AdminController Controller
		{
            get
            {
                if (_Controller == null)
                {
                    _Controller = new AdminController();
		            AspUserState userState = new AspUserState(this);
                    _Controller.Init(userState, NorroVik.Utils.Settings);
                }
		        return _Controller;
		    }
		}
	/// <summary>
	/// Edit mode depends only on id being present; EditRoleID may still fall back to 0 if the value
	/// does not parse.
	/// </summary>
	bool IsEditMode
	{
	    get
	    {
            string id = Request.Params["id"];
            return (id != null);
        }
	}

    /// <summary>
    /// Returns 0 when id is missing or not a number, and that 0 is what gets used as the role ID
    /// when loading rights and when saving.
    /// </summary>
    long EditRoleID
    {
        get
        {
            string id = Request.Params["id"];
            if(id == null)
            {
                return 0;
            }
            try
            {
                return  Convert.ToInt64(id);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
	#endregion

	#region Methods
    /// <summary>
    /// Bug, feature and task each get two lists: a fixed read/add/delete list and a list of their
    /// remaining rights plus attachment. Management gets only the second kind, and without the
    /// attachment item.
    /// </summary>
    void BindRight()
    {

        RightInfoList bugrights;
        RightInfoList featureRights;
        RightInfoList taskRights;
        RightInfoList managementRights;
        Controller.GetRoleRightInfo(EditRoleID, out bugrights, out featureRights, out taskRights, out managementRights);

        BindRightMiscCheckList(this._chkBug,  bugrights);
        BindRightCheckList(this._chkEditBug,  bugrights, false);

        BindRightMiscCheckList(this._chkFeature,  featureRights);
        BindRightCheckList(this._chkEditFeature,  featureRights, false);

        BindRightMiscCheckList(this._chkTask,  taskRights);
        BindRightCheckList(this._chkEditTask,  taskRights, false);

        BindRightCheckList(this._chkManagement,  managementRights, true);
    }
    /// <summary>
    /// Items are added in the order read, add, delete, each valued with its MetaDataId;
    /// GetMiscRightFromPage reads them back by index 0, 1 and 2, so this order must not change.
    /// </summary>
    void BindRightMiscCheckList(CheckBoxList list, RightInfoList  rightInfo)
    {
        list.Items.Clear();

        ListItem item = new ListItem();
        item.Text = rightInfo.ReadRight.Name;
        item.Selected = rightInfo.ReadRight.Has;
        item.Value= rightInfo.ReadRight.MetaDataId.ToString();
        list.Items.Add(item);

        item = new ListItem();
        item.Text = rightInfo.AddRight.Name;
        item.Selected = rightInfo.AddRight.Has;
        item.Value = rightInfo.AddRight.MetaDataId.ToString();
        list.Items.Add(item);

        item = new ListItem();
        item.Text = rightInfo.DeleteRight.Name;
        item.Selected = rightInfo.DeleteRight.Has;
        item.Value = rightInfo.DeleteRight.MetaDataId.ToString();
        list.Items.Add(item);
    }

    /// <summary>
    /// Adds one item per right in the list, then, unless this is management, one last item for the
    /// attachment right; GetRightFromPage relies on the attachment being last.
    /// </summary>
    void BindRightCheckList(CheckBoxList list, RightInfoList ris, bool isManagement) 
	{
	    list.Items.Clear();
	    foreach(RightInfo rightInfo in ris)
        {
            ListItem item = new ListItem();
            item.Text = rightInfo.Name;
            item.Selected = rightInfo.Has;
            item.Value= rightInfo.MetaDataId.ToString();
            list.Items.Add(item);
        }
        
	    if(!isManagement)
        {
            ListItem item = new ListItem();
            item.Text = ris.AttachmentRight.Name;
            item.Selected = ris.AttachmentRight.Has;
            item.Value = ris.AttachmentRight.MetaDataId.ToString();
            list.Items.Add(item);
        }
        
    }


    /// <summary>
    /// Pairs each misc list with its matching edit list exactly as BindRight does, so both parts of
    /// one area end up in a single RightInfoList.
    /// </summary>
    void GetRightsFromPage(out RightInfoList Bug, out RightInfoList Feature, out RightInfoList Task, out RightInfoList Management)
    {
        Bug = new RightInfoList();
        Feature = new RightInfoList();
        Task = new RightInfoList();
        Management = new RightInfoList();

        GetMiscRightFromPage(_chkBug, Bug);
        GetRightFromPage(this._chkEditBug, Bug, false);

        GetMiscRightFromPage( this._chkFeature, Feature);
        GetRightFromPage(this._chkEditFeature,  Feature, false);

        GetMiscRightFromPage(this._chkTask, Task);
        GetRightFromPage(this._chkEditTask,  Task, false);

        GetRightFromPage(this._chkManagement,  Management, true);
    }

    /// <summary>
    /// Only the Has flags are set here; names and IDs of the read, add and delete rights are not
    /// read from the page.
    /// </summary>
    void GetMiscRightFromPage(CheckBoxList cb, RightInfoList ris)
    {
        ListItem item = cb.Items[0];
        ris.ReadRight.Has = item.Selected;
        

        item = cb.Items[1];
        ris.AddRight.Has = item.Selected;

        item = cb.Items[2];
        ris.DeleteRight.Has = item.Selected;
    }

    void GetRightFromPage(CheckBoxList cb, RightInfoList ris, bool isManagement)
    {
        ris.Clear();
        // For a non-management list the last item is the attachment, so the loop stops one short.
        // For example, three rights plus attachment give four items: i runs 0 to 2, and item 3
        // sets AttachmentRight.
        int itemCount = cb.Items.Count-1;
        if(isManagement)
        {
            itemCount = cb.Items.Count;
        }
        for (int i = 0; i < itemCount; i++)
        {
            ListItem item = cb.Items[i];
            // The value was written from MetaDataId during binding; a non-numeric value would make
            // int.Parse throw.
            int metaId = int.Parse(item.Value);
            RightInfo ri = new RightInfo(metaId, item.Text, item.Selected);
            ris.Add(ri);
        }
        if(!isManagement)
        {
            ListItem item = cb.Items[cb.Items.Count-1];
            ris.AttachmentRight.Has = item.Selected;
        }
        
    }

    /// <summary>
    /// Returns false and shows a message when the controller reports failure or throws a
    /// BLLException; any other exception propagates to the caller.
    /// </summary>
    bool SaveRole()
    {
        try
        {
            RightInfoList bugRights;
            RightInfoList featureRights;
            RightInfoList taskRights;
            RightInfoList managementRights;
            GetRightsFromPage(out bugRights, out featureRights, out taskRights, out managementRights);

            Role role = new Role();
            role.ID = EditRoleID;
            role.Name = this._txtName.Text;

            if(!Controller.SaveRole(role,  bugRights, featureRights, taskRights, managementRights))
            {
                SetErrorInfo("Save role failed!");
                return false;
            }
        }
        catch(BLLException bllEx)
        {
            SetErrorInfo(bllEx.Message);
            return false;
        }
        return true;
    }

	#endregion

	#region Event Handlers


    protected void SetErrorInfo(string strErr)
    {
        // The trailing line break keeps the message on its own line inside the label.
        _lblError.Text = strErr + "<br>";
        _lblError.Visible = true;
    }


	protected override void OnInit(EventArgs e)
	{
		// Marks the Roles tab as current on the master page before loading starts.
		this.Master.TabsCtrl.CurrentPage = "Roles";
        this.Load += new System.EventHandler(this.Page_Load);
        base.OnInit(e);
	}

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
        {
            _Controller.Uninit();
        }
        base.OnUnload(e);
    }

	protected void Page_Load(object sender, EventArgs e)
	{
	    if(IsEditMode)
	    {
	        Title = "Edit Role";
	        Master.SubTitle = "Edit Role";
	        Master.PageDescription = "Change role's name or privilege";
	    }
	    else
	    {
	        Title = "New Role";
	        Master.SubTitle = "New Role";
	        Master.PageDescription = "Create a new role and set the role's privilege";
	    }
    
	    // The name, templates and rights are bound only on first load, so check box changes made
	    // by the user survive postbacks until a save reads them.
	    if(!IsPostBack)
	    {
	        if(IsEditMode)
	        {
	            Role role = Controller.GetRoleInfo(EditRoleID);
	            _txtName.Text = role.Name;
	        }

	        _dropRightTemplate.DataSource = Controller.RightTemplates;
	        _dropRightTemplate.DataBind();
	        
	        // In add mode EditRoleID is 0, so the controller is asked for the rights of role 0.
	        BindRight();
	    }
    }

    protected void _btnSaveClose_Click(object sender, EventArgs e)
    {
        if(SaveRole())
        {
            string url = this.ResolveUrl(@"~\Admin\Roles.aspx");
            Response.Redirect(url);
        }
    }

    protected void _btnSave_Click(object sender, EventArgs e)
    {
        if(SaveRole())
        {
            // Reloads the page without an id, which opens an empty form for a new role.
            string url = this.ResolveUrl(@"~\Admin\AddEditRole.aspx");            
            Response.Redirect(url);
        }
    }

    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        string url = this.ResolveUrl(@"~\Admin\Roles.aspx");            
        Response.Redirect(url);

    }


    protected void _dropRightTemplate_SelectedIndexChanged(object sender, EventArgs e)
    {
        RightInfoList bugrights;
        RightInfoList featureRights;
        RightInfoList taskRights;
        RightInfoList managementRights;

        // The drop-down's position is passed rather than its value; it lines up with
        // Controller.RightTemplates because the list was bound from it. This replaces all check
        // box states but saves nothing.
        Controller.GetRightInfoFromTemplate(_dropRightTemplate.SelectedIndex, out bugrights, out featureRights, out taskRights, out managementRights );

        BindRightMiscCheckList(this._chkBug,  bugrights);
        BindRightCheckList(this._chkEditBug,  bugrights, false);

        BindRightMiscCheckList(this._chkFeature,  featureRights);
        BindRightCheckList(this._chkEditFeature,  featureRights, false);

        BindRightMiscCheckList(this._chkTask,  taskRights);
        BindRightCheckList(this._chkEditTask,  taskRights, false);

        BindRightCheckList(this._chkManagement, managementRights, true);
    }

	#endregion
}
