namespace NorroVik.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MiveRa.BLL;
	using MiveRa.DAL;

	public delegate void CurProjectChanged(long PrjID, long VerID); 

	/// <summary>
	///		UserProjects 的摘要说明。
	/// </summary>
	public class MyProjects : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList UserProjects;
		protected Projects _Projects;
		protected System.Web.UI.WebControls.LinkButton _CloseBtn;
		private int _VersionBindIndex = 0; 
		private long _nCurPrjID = 0;
		private long _nCurVerID = 0;	
		private CurProjectChanged _CurProjectChanged ; 
		private EventHandler _CurProjectClose ; 
		
		#region Events
 
		/// <summary>
		/// add event to project selection changed
		/// </summary>
		public event CurProjectChanged OnProjectChanged
		{
			add
			{
				_CurProjectChanged += value ; 
			}
			remove
			{
				_CurProjectChanged -= value ; 
			}
		}
		/// <summary>
		/// add event to project close clicked 
		/// </summary>
		public event EventHandler OnProjectClose
		{
			add
			{
				_CurProjectClose += value ; 
			}
			remove
			{
				_CurProjectClose -= value ; 
			}
		}
		#endregion
		public long CurrentProjectID
		{
			set 
			{
				_nCurPrjID = value ; 
 			}
		}
		public long CurrectVersionID
		{
			set
			{
				_nCurVerID = value ; 
			}
		}

		
		/// <summary>
		/// Bind project name to controls
		/// </summary>
		public void BindProjectData() 
		{
			if( _nCurVerID == 0 )
			{
				// 
				// set current pushed project value 
				//
				for(int i = 0 ; _Projects != null && i < _Projects.Count ; i++)
				{
					if( _nCurPrjID == _Projects[i].ID )
					{ 
						UserProjects.SelectedIndex = i ; // set selected index show pushed button
						break ; 
					}
				}
			}
			else // no push button
			{
				UserProjects.SelectedIndex = -1 ; 
			}
			//
			// bind projects
			//			
			if( _Projects != null )	
			{
				// 
				// bind project version data when DataListItem created
				//
				UserProjects.ItemDataBound += new DataListItemEventHandler(OnDataListItemBind );
				UserProjects.DataSource = _Projects ; 
				UserProjects.DataBind() ;
			}

		}

		/// <summary>
		/// Bind project version data to controls
		/// </summary>
		public void BindProjectVersionData()
		{
			// 
			// find all projects 
			// 
			int i = 0 ; 
			foreach(DataListItem di in UserProjects.Items)
			{
				MyProjectVersions ver = (MyProjectVersions)di.Controls[3] ;
				ver.ProjectID = _Projects[i].ID; 
				ver.ProjectVersion = _Projects[i].Versions ; 
				ver.OnCurVersionChanged += new CurVersionChanged(OnVersionChanged); 
				if( _Projects[i].ID == _nCurPrjID )
				{
					ver.CurrentVersionID = _nCurVerID ; 
				}
				ver.BindVersionData() ; 

				i++ ; 
			}
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
				BindProjectData() ; 
			foreach(DataListItem di in UserProjects.Items)
			{
				MyProjectVersions ver = (MyProjectVersions)di.Controls[3] ;
				ver.OnCurVersionChanged += new CurVersionChanged(OnVersionChanged) ; 
			}

		}

		/// <summary>
		/// create MyProjectVersions controls 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDataListItemBind(object sender, DataListItemEventArgs e)
		{
			
			if( e.Item.ItemIndex < 0 )
				return ; 
			
			//
			// find first MyProjectVersion control in MyProject content template
			//
			if( e.Item.FindControl("MyPrjVersions") == null )
				throw new Exception("Cannot find project version control") ; 

			MyProjectVersions ver = (MyProjectVersions)e.Item.FindControl("MyPrjVersions") ;
			
			// 
			// check if has finished binding
			//
			if( _VersionBindIndex < _Projects.Count )
			{
				ver.ProjectID = _Projects[_VersionBindIndex].ID; 
				ver.ProjectVersion = _Projects[_VersionBindIndex].Versions ; 
				ver.OnCurVersionChanged += new CurVersionChanged(OnVersionChanged); 
				if( _Projects[_VersionBindIndex].ID == _nCurPrjID )
				{
					ver.CurrentVersionID = _nCurVerID ; 
				}

				// point to next bind index 
				_VersionBindIndex++ ; 
			}
		}



		protected void OnPrjClick(object sender, System.EventArgs e)
		{
			Type tp = sender.GetType() ; 
			if( tp.Name == "LinkButton" && _CurProjectChanged != null )  
			{
				LinkButton btn = (LinkButton)sender ;  

				// Fire event 
				long nID = 0 ;
				if( btn.CommandArgument.Length > 0 )
					nID = Convert.ToInt64( btn.CommandArgument ) ; 

				_CurProjectChanged(nID, 0 ) ; 
			}		
		}

		protected void OnVersionChanged(long PrjID, long VerID)
		{
			_CurProjectChanged(PrjID, VerID ) ; 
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
		public Projects Projects 
		{
			set 
			{
				_Projects = value ; 
			}
		}

		protected void _CloseBtn_Click(object sender, System.EventArgs e)
		{
			if( _CurProjectClose != null )
				_CurProjectClose(sender, e ) ; 
		}
	}
}
