/*
 * Lets an admin add or rename a category inside the project being edited. The query string drives
 * the page: idx marks edit mode and is the index into the controller's EditCategories list, and p
 * names the project to return to. Saving changes only that in-memory list, then reuses the cancel
 * handler to redirect back to the project page. The AdminController is created on first use and
 * released on unload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MiveRa.BLL;
using MiveRa.Controller;
using MiveRa.Utils;

public partial class Admin_AddEditCat : System.Web.UI.Page
{
	#region Fields

	AdminController _Controller;

		/// <summary>
		/// Created on first use and bound to the current page's user state and settings; OnUnload
		/// calls Uninit only if this getter has run.
		/// </summary>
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
	/// Required by both buttons: a missing p throws here, and a non-numeric p also throws from
	/// Convert.ToInt64.
	/// </summary>
	long EditProjectID
	{
	    get
	    {
            string id = Request.Params["p"];
            if(id == null)
            {
                throw new Exception("Projet ID cannot be 0.");
            }
            return  Convert.ToInt64(id);
        }
	}
	/// <summary>
	/// Any unparseable idx falls back to 0, so idx=abc still edits the first category instead of
	/// failing.
	/// </summary>
	int EditCategoryIdx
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

	long CategoryID
	{
	    get
	    {
            string id = Request.Params["id"];
            if(id == null)
            {
                return 0;
            }
            return  Convert.ToInt64(id);
        }
	}

	
	/// <summary>
	/// Only the presence of idx matters here, not whether it parses.
	/// </summary>
	bool IsEditMode
	{
	    get
	    {
            string id = Request.Params["idx"];
            return (id != null);
        }
	}
	#endregion
	

	#region Event Handlers
	protected override void OnInit(EventArgs e)
	{

        if(IsEditMode)
        {
            Title = "Edit Category";
            Master.SubTitle = "Edit Category";
        }
        else
        {
            Title = "New Category";
            Master.SubTitle = "Add New Category";
        }


        this.Load += new System.EventHandler(Page_Load);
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

        // Filled only on first load, so a name typed by the user is not overwritten on postback
        // before the save handler reads it.
        if(!IsPostBack && IsEditMode)
        {
            Category category =
                    Controller.EditCategories[EditCategoryIdx];
            _txtName.Text = category.Name ;
        }
    }

	protected void _btnSave_Click(object sender, EventArgs e)
	{
        Category category;
        // Edit mode updates the existing entry at idx; add mode appends a fresh Category to the
        // controller's list and names it below.
        if(IsEditMode)
        {
            category =
                    Controller.EditCategories[EditCategoryIdx];
        }
        else
        {
            category = new Category();
            Controller.EditCategories.Add(category);
        }
        category.Name = _txtName.Text ;
        
        // Redirecting through the cancel handler sends save and cancel back to the same project
        // URL.
        _btnCancel_Click(null, null);
    }


	protected void _btnCancel_Click(object sender, EventArgs e)
	{
		string url = string.Format("AddEditPrj.aspx?id={0}", EditProjectID);
            url = this.ResolveUrl(url);
            Response.Redirect(url);    
	}

	#endregion
}
