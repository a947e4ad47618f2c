/*
 * Adds a version to, or edits a version of, the project being edited, working by index on the
 * controller's EditVersions list. In the query string, idx marks edit mode and picks the entry,
 * and p names the project to return to. Saving writes the name and description into that list,
 * then goes back through the cancel handler to the project page. The AdminController is created on
 * first use and released on unload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MiveRa.BLL;
using NorroVik;
using MiveRa.Controller;
using Version = MiveRa.BLL.Version;

public partial class Admin_AddEditVersion : System.Web.UI.Page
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

	bool IsEditMode
	{
	    get
	    {
            string id = Request.Params["idx"];
            return (id != null);
        }
	}
	/// <summary>
	/// A missing or unparseable idx gives 0; since edit mode checks only that idx is present, a bad
	/// idx edits the first version.
	/// </summary>
	int EditVersionIdx
	{
	    get
	    {
            string id = Request.Params["idx"];
            if(id == null)
            {
                return 0;
            }
            try
            {
                return  Convert.ToInt32(id);
            }
            catch (Exception)
            {
                return 0;
            }
        }
	}

    /// <summary>
    /// A missing p throws. A non-numeric or out-of-int-range value is caught and yields 0, which
    /// sends the user back to the project page without an id.
    /// </summary>
    long ProjectID
    {
        get
        {
            string projectIDStr = Request.Params["p"];
            if(projectIDStr == null)
            {
                throw new Exception("No project is specified when add or edit version");
            }

            try
            {
                return  Convert.ToInt32(projectIDStr);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
	#endregion
	



	#region Event Handlers
	protected override void OnInit(EventArgs e)
	{
		// Marks the Projects tab as current on the master page.
		this.Master.TabsCtrl.CurrentPage = "Projects";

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
		// Fields are filled only on first load, so text posted back is kept for the save handler.
		if(!IsPostBack)
		{
			if(IsEditMode)
			{
				Version version =
                        Controller.EditVersions[EditVersionIdx];
                _txtName.Text = version.Name ;
                _txtDescription.Text = version.Description ;

				Master.SubTitle = "Edit Version";
			}
			else
			{
				Master.SubTitle = "New Version";
				Master.PageDescription = "Create a new version for project" ;
			}
		}
        	
	}

	protected void _btnSave_Click(object sender, EventArgs e)
	{
        Version version;
        // Edit mode changes the entry at idx; add mode appends a new Version and fills it below.
        if(IsEditMode)
        {
            version =
                    Controller.EditVersions[EditVersionIdx];
        }
        else
        {
            version = new Version();
            Controller.EditVersions.Add(version);
        }
        version.Name = _txtName.Text ;
        version.Description = _txtDescription.Text ;
        

		// Reusing cancel's redirect makes both buttons return to the same project URL.
		_btnCancel_Click(sender, e);
	}


	protected void _btnCancel_Click(object sender, EventArgs e)
	{
	    string url;
        // A ProjectID of 0 comes from an unparseable p and leads to the project page with no id.
        if(ProjectID == 0)
        {
		    url = this.ResolveUrl(@"~\Admin\AddEditPrj.aspx");            
		}
		else
		{
            url = this.ResolveUrl(@"~\Admin\AddEditPrj.aspx?id=" + ProjectID.ToString());
        }
        
        Response.Redirect(url);
	}

	#endregion
	
}
