/*
 * Lists the categories of the project given by the "p" request parameter in a grid. The add and
 * edit actions redirect to AddEditCat.aspx and carry the project ID, and a delete removes the
 * category and rebinds the grid. The controller is created on first use and released when the page
 * unloads.
 */
namespace NorroVik.Web
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using NorroVik;
	using MiveRa.Controller;
	using MiveRa.BLL;

	public partial class CategoriesPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
	{

		#region " Fields "
        protected CategoryController _Controller;
		#endregion

		#region " Properties "

		public new TabPage Master {
			get { return ((TabPage)base.Master); }
		}

		/// <summary>
		/// Created once per page instance and bound to this page's user state and the site
		/// settings.
		/// </summary>
		private CategoryController Controller {
			get {
				if (_Controller == null) {
					_Controller = new CategoryController();
					AspUserState UserState = new AspUserState(this);
					_Controller.Init(UserState, NorroVik.Utils.Settings);
				}

				return _Controller;
			}
		}
		#endregion

		#region " Methods "

		private void BindCtrl()
		{
			_lblError.Visible = false;
			Categories categories = Controller.GetCategories(ProjectID);
			_gridCats.DataSource = categories;
			_gridCats.DataBind();
		}

		/// <summary>
		/// Read from Request.Params, so the query string, form, cookies or server variables can
		/// supply it. A missing value throws, and a non-numeric one fails in Convert.ToInt64.
		/// </summary>
		private long ProjectID {
			get {
				string sKey = Request.Params["p"];
				if (sKey == null) {
                    throw new Exception("Invalid parameter.");
				}
				return Convert.ToInt64(sKey);
			}
		}
		#endregion

		#region " Overrides "

		protected override void OnInit(System.EventArgs e)
		{
			Master.SubTitle = "Manage Categories";
			Master.PageDescription = "Add new, edit or delete categories.";

			this.Load += new System.EventHandler(Page_Load);
			base.OnInit(e);
		}

		protected override void OnUnload(EventArgs e)
		{
			if (_Controller != null)
				_Controller.Uninit();

			base.OnUnload(e);
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Binds only on the first request; postbacks rely on view state.
			if (!IsPostBack) {
				BindCtrl();
			}
		}

		protected void _btnAdd_Click(object sender, System.EventArgs e)
		{
			string sURL = string.Format("AddEditCat.aspx?p={0}", ProjectID);
			sURL = ResolveUrl(sURL);
			Response.Redirect(sURL);
		}

		/// <summary>
		/// Inline editing is replaced by a redirect to the edit page; the row's data key must hold
		/// a long for the cast to succeed.
		/// </summary>
		protected void _gridCats_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
		{

			if (e.NewEditIndex < 0)
				return;
			long nID = (long) _gridCats.DataKeys[e.NewEditIndex].Value;
			string sURL = string.Format("AddEditCat.aspx?id={0}&p={1}", nID, ProjectID);
			sURL = ResolveUrl(sURL);
			Response.Redirect(sURL);
		}

		/// <summary>
		/// Deletes by the row's data key, then rebinds so the grid drops the removed row.
		/// </summary>
		protected void _gridCats_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
		{
			if (e.RowIndex < 0)
				return;

			long nID = (long) _gridCats.DataKeys[e.RowIndex].Value;
			Controller.DeleteCategory(nID);

			BindCtrl();
		}

		/// <summary>
		/// Cell style is applied to every row, including the header and footer, whose RowIndex is
		/// negative. For data rows, the last cell is treated as the delete cell when it has child
		/// controls, and a confirm box is attached to it.
		/// </summary>
		protected void _gridCats_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{

			NorroVik.Utils.SetGridViewCellStyle(e.Row.Cells);

			if (e.Row.RowIndex < 0)
				return;

			if (e.Row.Controls.Count > 0) {
				Control ctrl = e.Row.Controls[e.Row.Controls.Count - 1];
				if (ctrl.Controls.Count >= 1) {
					WebControl delCtrl = (WebControl) ctrl;
					NorroVik.Utils.RegisterConfirmBox(this, delCtrl);
				}
			}
		}

		#endregion


	}

}
