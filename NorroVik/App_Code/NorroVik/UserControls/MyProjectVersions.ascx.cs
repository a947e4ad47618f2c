namespace NorroVik.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MiveRa.BLL ;

	using MiveRa.DAL;

	public delegate void CurVersionChanged(long PrjID, long VerID); 
	/// <summary>
	///		MyProjectVersions 的摘要说明。
	/// </summary>
	public class MyProjectVersions : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList MyPrjVersions;
		protected Versions _Versions ; 
		private long _nCurVersionID = 0 ; 
		private CurVersionChanged _CurVersionChanged ; 
 
		#region Events
 
		/// <summary>
		/// add event to version selection changed
		/// </summary>
		public event CurVersionChanged OnCurVersionChanged
		{
			add
			{
				_CurVersionChanged += value ; 
			}
			remove
			{
				_CurVersionChanged -= value ; 
			}
		}
		#endregion

		public long CurrentVersionID
		{
			set 
			{
				_nCurVersionID = value ; 
 			}
		}

		/// <summary>
		///  Bind all data to the projects controls
		/// </summary>
		public void BindVersionData() 
		{
			if( _nCurVersionID > 0 )  // bound one project version 
			{ 
				// set select index to the current version 
				for (int j = 0; j < _Versions.Count; j++)
				{
					if( _Versions[j].ID == _nCurVersionID )
					{
						MyPrjVersions.SelectedIndex = j ; 
						break ; 
					}
 				}
 			}
			// set all version controls 
			MyPrjVersions.DataSource = _Versions ; 
			MyPrjVersions.DataBind() ; 
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
				BindVersionData() ; 
		}

		public long ProjectID
		{
			get 
			{
				if( ViewState["ProjectID"] == null )
					return 0 ; 
				else return (long)ViewState["ProjectID"] ; 
			}
			set 
			{
 				ViewState["ProjectID"] = value ; 
				
			}
		}

		public Versions ProjectVersion
		{
			set 
			{
				_Versions = value ; 	
			}
		}

		/// <summary>
		/// version clicked  
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnItemClick(object sender, System.EventArgs e)
		{
			Type tp = sender.GetType() ; 
			if( tp.Name == "LinkButton" && _CurVersionChanged != null )   
			{ 
				LinkButton btn = (LinkButton)sender ;
				long ID = Convert.ToInt64( btn.CommandName ) ;

				// Fire event 
				_CurVersionChanged(ProjectID,ID) ; 
			}		
				
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
