namespace NorroVik.UserControls
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MiveRa.BLL ;
	using MiveRa.DAL ;
	using MiveRa.UI ; 

	

	/// <summary>
	///		DownloadCtrl 的摘要说明。
	/// </summary>
	public class DownloadCtrl : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataGrid _FileGrid;		
		protected System.Web.UI.WebControls.Label _lblUploadError;
		protected System.Web.UI.HtmlControls.HtmlInputFile _FileUpload;
		protected System.Web.UI.WebControls.Button btnAdd;

		protected Attachments _Attachments = new Attachments();
		
		protected static readonly int _nMaxUpdateFileSize = 3*1024*1024; 

		protected static readonly string _strSessionUploadFiles = "UploadFiles" ; 
		protected static readonly string _strSessionDeleteFiles = "DeleteFiles" ; 
		
		protected bool _bEnabled = true; 
		protected EnumListType _ListType = EnumListType.Feature ;
 
		public EnumListType ListType
		{ 
			set 
			{
				_ListType = value ; 
			}
		}
		public bool Enabled
		{
			get 
			{
				return _bEnabled ; 
			}
			set 
			{
				btnAdd.Visible = value ; 
				_FileUpload.Visible = value ; 

				_bEnabled = value ; 
			}
		}
		
		/// <summary>
		/// set and get attachment
		/// </summary>
		public Attachments Attachments
		{
			get 
			{
				return _Attachments ; 
			}
			set 
			{
				_Attachments = value ; 
			}
		}

		/// <summary>
		/// get new attachment collection stored in session
		/// </summary>
		public Attachments NewAttachments
		{
			get 
			{
				Object objRet = this.Session[_strSessionUploadFiles]  ; 
				if( objRet == null )
				{
					objRet = new Attachments() ; 
					this.Session[_strSessionUploadFiles] = objRet ; 
				}	
				return (Attachments)objRet ; 
			}
		}
		/// <summary>
		/// get deleted attachment collection stored in session
		/// </summary>
		public Attachments DeleteAttachments
		{
			get 
			{
				Object objRet = this.Session[_strSessionDeleteFiles]  ; 
				if( objRet == null )
				{
					objRet = new Attachments() ; 
					this.Session[_strSessionDeleteFiles] = objRet ; 
				}	
				return(Attachments) objRet ; 
			}
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// On postback the grid comes back from view state: rebinding here would replace the
			// Down/Del buttons before their click is raised (Mono then fails event validation).
			if (!IsPostBack)
				BindAttachment() ; 
		}

 		/// <summary>
		/// bind attachment display 
		/// </summary>
		protected void BindAttachment()
		{
			//
			// no bind session, so through attachments creates new attachments collection
			//
			Attachments attForBind = new Attachments() ; 
		
			if( _Attachments != null )
			{
				foreach( Attachment curAtt in _Attachments )
				{
					Attachments delAtt = DeleteAttachments ; 
					int i = 0 ;
					for( ; i < delAtt.Count ; i++)
						if( curAtt.ID == delAtt[i].ID )
							break ;

					// current attachment not found in session, so it exist in database and don't don't deleted
					// it needed display
					if( i == delAtt.Count )
						attForBind.Add( curAtt ) ; 
				}
			}
			
			foreach( Attachment curAtt in NewAttachments ) 
			{
				attForBind.Add( curAtt ) ; 
			}

			_FileGrid.DataSource = attForBind ; 
			_FileGrid.DataBind() ; 

			if( attForBind.Count == 0 )
				_FileGrid.Visible = false ; 
			else
				_FileGrid.Visible = true ; 
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			this._FileGrid.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._FileGrid_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		/// <summary>
		/// attachment upload 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnAdd_Click(object sender, System.EventArgs e)
		{
			HttpPostedFile file ;  

			_lblUploadError.Visible = false ;
			file = _FileUpload.PostedFile; 

			if (file == null)
				return;		// browse box is enpty
			if(file.FileName == string.Empty)
				return ; 

			Attachment newAtt    = new Attachment();
			string fileName = file.FileName ; 
			
			int p = fileName.LastIndexOf('\\',fileName.Length - 1) ; 
			if(p>=0)
				fileName = fileName.Substring(p+1) ; 
			if( file.ContentLength > _nMaxUpdateFileSize )
			{
				_lblUploadError.Visible = true ;
				return ; 
			}

			newAtt.FileName = fileName;  
			newAtt.Size		= file.ContentLength; 
			
			Stream stream = file.InputStream; 
			MiveRa.Zipper.ZipFile zf = new MiveRa.Zipper.ZipFile() ; 
			byte [] data;
			zf.Zip(stream,out data) ; 

			newAtt.Data		= data; 
			newAtt.Description = "";

			NewAttachments.Add(newAtt);  
			BindAttachment() ; 
		}

		/// <summary>
		/// attachment download 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnDownload( object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// 
			// get attachment id and name
			//
			ImageButton btnDow = (ImageButton)sender ; 
			long nAttachID = Convert.ToInt64( btnDow.CommandArgument ) ;
			string strFileName = btnDow.CommandName ;

			IDataAccess myda = DataAccessFactory.CreateDataAccess() ;

			// get attachment data
			byte [] data ;
			try
			{
				data = myda.GetAttachmentData(nAttachID) ; 
			}
			finally
			{
				myda.Disconnect() ;
			}
			 
			// unzip data
			MiveRa.Zipper.ZipFile zf = new MiveRa.Zipper.ZipFile() ; 
			byte [] outdata;
			zf.Unzip(data,out outdata); 

			// output attachment 
			Response.Buffer = true ; 
			Response.Clear() ; 
			Response.ContentType = "application/octet-stream" ; 
			Response.AddHeader("Content-Disposition","attachment; filename=\"" + strFileName + "\";") ; 
			Response.AddHeader("Content-Length",outdata.Length.ToString()) ;
			Response.BinaryWrite(outdata) ; 

			
			this.Context.Response.End() ; 
		}

		/// <summary>
		/// attachment delete 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnDelete( object sender, System.Web.UI.ImageClickEventArgs e)
		{
			ImageButton btnDel = (ImageButton)sender ; 
			long nAttachID = Convert.ToInt64( btnDel.CommandArgument ) ;
			DeleteAttachment(nAttachID, btnDel.CommandName );

			BindAttachment() ; 
		}
		/// <summary>
		/// delete attachment form session 
		/// </summary>
		/// <param name="AttachmentID"></param>
		/// <param name="strFileName"></param>
		private void DeleteAttachment( long AttachmentID, string strFileName )
		{

			

			if( AttachmentID == 0  )// new added attachment
			{
				for(int i = 0 ; i < NewAttachments.Count ; i++) 
				{
					Attachment curAtt = NewAttachments[i] ; 
					if( curAtt.FileName == strFileName )
					{
						NewAttachments.RemoveAt(i) ; 
						return ; 
					}
				}
			} 
			else // already exist attachment 
			{
				for(int i = 0 ; i <_Attachments.Count ; i++)
				{
					Attachment curAtt = _Attachments[i] ; 
					if( curAtt.ID == AttachmentID )
					{
						DeleteAttachments.Add( curAtt );    // add to delete list 
						_Attachments.RemoveAt(i) ; 
						return ; 
					}
				}
			}

		}
			
		public void SaveAttachments(
										long 					ID , 
										MiveRa.DAL.IDataAccess	da	,
										EnumListType 	ListType
									)
		{
			// 
			// save new added attachments
			//
			foreach( Attachment newAtt in NewAttachments )
			{				
				switch( ListType )
				{
					case EnumListType.Bug :
						da.InsertBugAttachment( ID , newAtt ) ; 						break ;
					
					case EnumListType.Feature :
						da.InsertFeatureAttachment(ID, newAtt) ; 						break ; 
 									
					case EnumListType.Task : 
						da.InsertTaskAttachment(ID, newAtt) ; 							break ; 

					default:																						/* pass */ break ; 
				}
			}

			//
			// delete attachment
			//
			foreach( Attachment delAtt in DeleteAttachments )
			{
				if ( delAtt.ID != 0 ) 
				switch ( ListType )
				{
					case EnumListType.Bug :
						da.DeleteBugAttachment( delAtt.ID ) ; 							break ;
					
					case EnumListType.Feature :
						da.DeleteFeatureAttachment(delAtt.ID) ; 						break ; 

					case EnumListType.Task : 
						da.DeleteTaskAttachment(delAtt.ID) ; 							break ; 

					// EnumListType.Version hasn't attachment , so needn't delete attachment  
					default:																						/* pass */ break ; 

				}
			}

			//
			// clear session attachment 
			//
			NewAttachments.Clear() ; 
			DeleteAttachments.Clear();
		}

		public static void ClearSessionState( System.Web.UI.Page page )
		{
			//
			// clear all session state data 
			//
			page.Session[_strSessionUploadFiles] = null ; 
			page.Session[_strSessionDeleteFiles] = null ; 
		}
		private void _FileGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if( e.Item.DataItem is Attachment )
			{ 
				Attachment att = (Attachment)e.Item.DataItem ; 
				// The file name column writes its text as is: encoded here.
				e.Item.Cells[0].Text = HttpUtility.HtmlEncode(att.FileName) ;
				
				if( att.ID == 0  ) // not save attachment 
				{
					
					Control ctrl =   e.Item.FindControl("Down") ; 
					if( ctrl != null )
					{ 
						ctrl.Visible = false ;
					}
					
				}
				else if ( !this.Enabled ) 
				{
					Control ctrl = e.Item.FindControl("Del") ; 
					if( ctrl != null ) 
						ctrl.Visible = false ; 
				}
			}
		}
	}
}
