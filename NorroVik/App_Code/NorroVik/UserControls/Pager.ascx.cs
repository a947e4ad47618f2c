/*
 * Renders a paging bar: first/back/next/last links, a window of at most ten numbered page links,
 * and a box for typing a page number. The current page and total page count live in view state, so
 * they survive postbacks. Every way of moving goes through ChangeCurPage, which clamps the page,
 * recomputes the window start, rebinds the number list and enables or disables the edge buttons.
 * Each click handler then raises OnCurPageChanged so the host page can load the matching data.
 */
namespace NorroVik.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Collections ;

	/// <summary>
	///		Pager 的摘要说明。
	/// </summary>
	public delegate void CurrentPageChanged(int nCurPage) ; 
	public class Pager : System.Web.UI.UserControl
	{
		protected string _strPageURL = "ShowResults.aspx?p={0}";
		protected int    _nCurPage = 1 ;
		protected int	 _nTotalPageNum = 1 ;
		/// <summary>
		/// The first number shown in the link window. It is a plain field, so it resets to 1 on
		/// each request, and SetStartPage recomputes it from the view-state values.
		/// </summary>
		protected int    _nStartPage = 1 ;


		/// <summary>
		/// Backing delegate for OnCurPageChanged; it stays null until a handler is added, so every
		/// raise is null-checked.
		/// </summary>
		private CurrentPageChanged _CurrentPageChanged = null ;

		protected System.Web.UI.WebControls.Label _lblTotal;
		protected System.Web.UI.WebControls.Label labelCurPage;
		protected System.Web.UI.WebControls.Label labelTotalPage;
		protected System.Web.UI.WebControls.LinkButton btnFirst;
		protected System.Web.UI.WebControls.LinkButton btnBack;
		protected System.Web.UI.WebControls.DataList PageNumbers;
		protected System.Web.UI.WebControls.LinkButton btnNext;
		protected System.Web.UI.WebControls.LinkButton btnLast;
		protected System.Web.UI.WebControls.TextBox txtPageNum;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Web.UI.WebControls.Button btnGo;
		/// <summary>
		/// The width of the numbered link window.
		/// </summary>
		protected const int _Max = 10 ;

		// <summary>
		/// Add event to fire when current page changed
		/// </summary>
		public event CurrentPageChanged OnCurPageChanged 
		{
			add
			{
				_CurrentPageChanged += value ;
			}
			remove
			{
				_CurrentPageChanged -= value ;
			}
		}

		/// <summary>
		/// On the first request CurrentPage reads 0 from empty view state, and ChangeCurPage raises
		/// it to 1.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// determine wherre buttons are disenebled or not 
			if(!IsPostBack)
				ChangeCurPage( CurrentPage ) ; 
		}

		/// <summary>
		/// Update total record number
		/// </summary>
		public long TotalRecords
		{
			set
			{
				_lblTotal.Text = value.ToString(); 
			}
		}

		public int TotalPageNum
		{
			get 
			{
				// Reads 0 until the setter has run; the setter never stores less than 1.
				if( ViewState["TotalPage"] == null )
					return 0 ; 
				return (int)ViewState["TotalPage"] ; 
			}
			set 
			{
				if( value <= 0 )
					value = 1 ; 
				ViewState["TotalPage"] = value ; 
			}
		}

		public int CurrentPage
		{
			get 
			{
				// 0 means never set. SetCurrentPage stores at least 1.
				if( ViewState["CurPage"] == null )
					return 0 ; 
				return (int)ViewState["CurPage"] ; 
			}
		}

		private void SetCurrentPage(int value)
		{
			if( value <= 0 )
				value = 1 ; 
			ViewState["CurPage"] = value  ; 
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
		/// Lists nMax = min(10, TotalPageNum) consecutive numbers starting at _nStartPage. For
		/// example, start 3 with 20 pages lists 3..12.
		/// </summary>
		public void BindPager() 
		{   

			ArrayList list = new ArrayList() ; 

			int nMax = _Max ;

			if( TotalPageNum < _Max )
				nMax = TotalPageNum ;

			for (int i = 0; i < nMax; i++)
			{
				list.Add(i + _nStartPage);  
			}

			// set dataList
			PageNumbers.DataSource = list ; 
			PageNumbers.DataBind() ;  

			// update label display
			labelCurPage.Text	= CurrentPage.ToString() ; 
			labelTotalPage.Text = TotalPageNum.ToString() ;
		}

		/// <summary>
		/// Centres the window on the current page, five pages each side, and pins it at the ends.
		/// With 20 pages: page 8 gives start 3, page 4 gives start 1 (4-5 &lt;= 1), page 18 gives
		/// start 11 (18+5 &gt;= 20).
		/// </summary>
		private void SetStartPage() 
		{
			// cur page and all pager number when total page number less than _Max(10)
			if( TotalPageNum < _Max )
			{ 
				_nStartPage = 1 ; 
				return ; 
			} 
 
			// left 5 and right 5
			int nEdge = ( _Max / 2 )  ;

			if ( CurrentPage - nEdge <= 1 )  // left 
			{
				_nStartPage = 1;
				return ; 
			}
			
			if ( CurrentPage + nEdge >= TotalPageNum )  // right
			{
				_nStartPage = TotalPageNum - _Max + 1  ; 
				return ; 
			}
			_nStartPage = (CurrentPage - nEdge ) ; 
		}

		/// <summary>
		/// SetCurrentPage must run before SetStartPage, which reads CurrentPage. SelectedIndex is
		/// relative to the window, e.g. page 8 with start 3 selects item 5.
		/// </summary>
		public void ChangeCurPage(int nCurPage)
		{
			if( nCurPage < 1 )	
				nCurPage = 1 ;
			// If TotalPageNum was never set it reads 0, so the page becomes 0 here, and
			// SetCurrentPage then stores 1.
			if( nCurPage > TotalPageNum )
				nCurPage = TotalPageNum ;

			SetCurrentPage(nCurPage);
			SetStartPage();
			PageNumbers.SelectedIndex = nCurPage - _nStartPage ; 

			BindPager() ; 
			 			
			// judge disenable or enable btn 
			if( CurrentPage == 1 )
			{
				EnableButton(btnBack, false ) ; 
				EnableButton(btnFirst,false ) ; 
				EnableButton(btnNext, true ) ; 
				EnableButton(btnLast, true ) ;
			} 
			else if( CurrentPage == TotalPageNum )
			{
				EnableButton(btnBack, true ) ; 
				EnableButton(btnFirst,true ) ; 
				EnableButton(btnNext, false ) ; 
				EnableButton(btnLast, false ) ; 
			}
			else
			{
				EnableButton(btnBack, true ) ; 
				EnableButton(btnFirst,true ) ; 
				EnableButton(btnNext, true ) ; 
				EnableButton(btnLast, true ) ;
			}
		}
 
		/// <summary>
		/// Enable pager link buttons
		/// </summary>
		/// <param name="btn"></param>
		/// <param name="bEnable"></param>
		private void EnableButton(LinkButton btn, bool bEnable) 
		{
			// Besides disabling the link, this swaps the CSS class so a disabled button looks
			// different.
			btn.Enabled = bEnable ; 

			if(bEnable)
				btn.CssClass = "Pager_Text" ; 
			else
				btn.CssClass = "Pager_DisableText" ; 
		}

		#region Events  // button click event
		protected void btnFirst_Click(object sender, System.EventArgs e)
		{
			ChangeCurPage(1); 

			// fire event when current page changed
			if(_CurrentPageChanged != null)
				_CurrentPageChanged(CurrentPage) ; 
		}

		protected void btnBack_Click(object sender, System.EventArgs e)
		{
			ChangeCurPage(CurrentPage-1);

			// fire event when current page changed
			if(_CurrentPageChanged != null)
				_CurrentPageChanged(CurrentPage) ; 
		}

		protected void btnLast_Click(object sender, System.EventArgs e)
		{
			ChangeCurPage(TotalPageNum) ; 

			// fire event when current page changed
			if(_CurrentPageChanged != null)
				_CurrentPageChanged(CurrentPage) ; 
		}

		protected void btnNext_Click(object sender, System.EventArgs e)
		{
			// The event receives this requested number rather than the clamped CurrentPage.
			int nCurPage = CurrentPage + 1 ;  
			ChangeCurPage(nCurPage);   		

			// fire event when current page changed
			if(_CurrentPageChanged != null)
				_CurrentPageChanged(nCurPage) ; 
		}

		protected void btnCurPageChanged(object sender, System.EventArgs e) 
		{
			LinkButton curBtn = (LinkButton)sender ;
			// Convert.ToInt32 throws if the argument is not numeric.
			int nCurPage = Convert.ToInt32(curBtn.CommandArgument) ; 

			ChangeCurPage(nCurPage);

			// fire event when current page changed
			if(_CurrentPageChanged != null)
				_CurrentPageChanged(CurrentPage) ; 
		}

		protected void btnGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Text that is not a number throws here and goes to the catch block below.
				int curPage = Convert.ToInt32( txtPageNum.Text );

				ChangeCurPage(curPage) ; 

				// fire event when current page changed
				if(_CurrentPageChanged != null)
					_CurrentPageChanged(CurrentPage) ; 
			} 
			catch (Exception ex) 
			{
				// Clears the bad input, then raises the event with the unchanged current page.
				txtPageNum.Text = "" ;
				
				if(_CurrentPageChanged != null)
					_CurrentPageChanged(CurrentPage) ; 

				string strError = ex.Message ;
			}
		}

		#endregion
	}
}
