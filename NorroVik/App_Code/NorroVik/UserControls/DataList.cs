/*
 * A sortable DataGrid that lists bug, feature or task records with a checkbox per row and posts
 * the checked IDs back through a hidden field. Setting GridColumns builds a checkbox column, a
 * hyperlink column for the first GridColumn, bound columns for the rest, and a blank trailing
 * column. As each row binds, its record is taken from DataSource by row index, cast according to
 * ListType, and its values fill the cells. Header clicks raise OnSort, and CurrentSortColumn, kept
 * in view state, decides which header gets an arrow image. LoadPostData parses the hidden field,
 * named by ClientID, into SelectedIDs.
 */
using System;
using MiveRa;
using MiveRa.BLL;
using System.Collections.Specialized;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiveRa.UI;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
	/// <summary>
	/// The columns to be selected
	/// </summary>
	public class DataList : System.Web.UI.WebControls.DataGrid , IPostBackDataHandler
	{
		#region Public Properties
		/// <summary>
		/// Column header clicked
		/// </summary>
        public event ClickSortColumn OnSort;


        /// <summary>
        /// Sets the type of the list.
        /// </summary>
        /// <value>The type of the list.</value>
		public EnumListType ListType
		{
			// Chooses which list class DataSource is cast to when rows bind, so it must match the
			// real DataSource or the cast in _Grid_ItemDataBound throws. A value other than Bug,
			// Feature or Task leaves rows without record values.
			set
			{
				_ListType = value;
			}
		}
		#endregion
		
		#region protected members

		/// <summary>
		/// Kept from the GridColumns setter and read again by row binding and sort handling, which
		/// both index or search it and so need it to be set first.
		/// </summary>
		protected MiveRa.UI.GridColumns _Columns;

		protected string _GridID= "";

		protected EnumListType _ListType = EnumListType.Bug;
		#endregion
		#region private members

		#endregion

        /// <summary>
        /// Columns are never generated from the data; they come only from GridColumns.
        /// </summary>
        public DataList()
        {
            this.CssClass = "RecordList";
            this.GridLines = GridLines.None;
            this.AutoGenerateColumns = false;
            this.EnableViewState = true;
            this.AllowSorting = true;
            this.BorderWidth = Unit.Pixel(0);
        }

        /// <summary>
        /// Gets or sets the current sort column.
        /// </summary>
        /// <value>The current sort column. This reads it from the view state</value>
        public SortColumn CurrentSortColumn
        {
            get
            {
                // SortColumn must be serializable to be kept in view state across postbacks.
                object o = ViewState["SortColumn"];
                if (o != null)
                {
                    return (SortColumn)o;
                }
                return null;
            }
            set
            {
                // save in view state
                ViewState["SortColumn"] = value;
            }
        }
        /// <summary>
        /// Columns the header.
        /// </summary>
        /// <value>The column header.</value>
        public SortColumn ColumnHeader
        {
            set
            {
                // Strips any earlier arrow image from every header, then appends a fresh arrow to
                // the column whose plain header equals the given DisplayName; if several match,
                // the last one gets it.
                DataGridColumn gridCol = null;
                foreach (DataGridColumn column in Columns)
                {
                    //remove what is there
                    int nImgTagPos = column.HeaderText.IndexOf("<");
                    // Only a '<' after the first character is cut, so the checkbox header, which
                    // starts with '<', stays whole. Example: "Title<img ...>" becomes "Title".
                    if (nImgTagPos > 0)
                    {
                        column.HeaderText = column.HeaderText.Substring(0, nImgTagPos);
                    }

                    if (column.HeaderText == value.SortColMetaData.DisplayName)
                    {
                        gridCol = column;
                    }
                }
                if (gridCol != null)
                {
                    // CreateColumnHeaderImg compares this name with the stored sort column's
                    // HeaderText, so the arrow appears only on that column, and nothing is
                    // appended when no sort is stored.
                    gridCol.HeaderText += CreateColumnHeaderImg(value.SortColMetaData.DisplayName);
                }
            }
        }
		#region Hook Web Control to HiddenID
		/// <summary>
		/// SelectedIDs - BugIDs
		/// </summary>
		private IDNames _SelectedIDs = new IDNames();
		/// <summary>
		/// Gets the selected BugIDs
		/// </summary>
		public IDNames SelectedIDs
		{
			get{ return _SelectedIDs; }
		}

		/// <summary>
		/// Bind a WebControl to the html hidden value, which contains selected IDs
		/// </summary>
		/// <param name="ctrl"></param>
		public void HookWebControl(WebControl ctrl)
		{
			// The onclick returns the client function's result, so the control's own click action
			// is cancelled when that function returns false; the hidden field it targets is the
			// one OnPreRender registers under ClientID.
			string strHookScript = string.Format("return GetSelectedIDs('OptCheck', '{0}');",
												 HiddenID);			
			ctrl.Attributes.Add("onclick", strHookScript);
		}
		#endregion Hook Web Control to HiddenID

		protected string _strNavigateUrlFormat = "";
		/// <summary>
		/// Read when the link column is built, so it must be set before GridColumns; each row's
		/// link is this format applied to the row's ID field.
		/// </summary>
		public string NavigateUrlFormat 
		{
			get{return _strNavigateUrlFormat;}
			set{_strNavigateUrlFormat = value;}
		}

		/// <summary>
		/// Sets the grid columns and builds the grid from them
		/// </summary>
		public MiveRa.UI.GridColumns GridColumns
		{
			set
			{
				_Columns = value;
				CreateDataGrid();
			}
		}

		private void ChangeHeaderText(GridColumn col)
		{
		}

		#region Create DataGrid
		private void CreateDataGrid()
		{
			this.AllowSorting = true;
			this.HeaderStyle.CssClass = "Grid_Header";
			//Add Checkbox here
			Columns.Add(CreateCheckBox());
			int nFirstColumn = 0;
			foreach(GridColumn col in _Columns)
			{
				ChangeHeaderText(col);
				// Only the first GridColumn becomes a link column; nFirstColumn just marks that it
				// has been used.
				if( nFirstColumn == 0 )
				{
					Columns.Add(CreateLinkColumn(col));
					++nFirstColumn;
				}
				else
				{
					Columns.Add(CreateColumn(col));
				}
			}
			//add a empty space
			BoundColumn colBound = new BoundColumn();
			colBound.HeaderText = " ";
			Columns.Add(colBound);
		}
		#endregion Create DataGrid
	
		#region Create Checkbox
		private TemplateColumn CreateCheckBox()
		{
            TemplateColumn column = new TemplateColumn();
			System.Web.UI.TemplateBuilder tb = new System.Web.UI.TemplateBuilder();
			// The literal keeps a {0} placeholder as its id, and its name OptCheck is the name
			// HookWebControl passes to GetSelectedIDs.
			tb.AppendLiteralString("<INPUT id='{0}' name='OptCheck' type='checkbox' onclick=\"CheckOne('SelAll', 'OptCheck');\">");
			tb.HtmlDecodeLiterals();

			column.ItemTemplate = tb;
			column.ItemStyle.Width		= Unit.Pixel(20);
			column.HeaderText = "<INPUT id='SelAll' name='OptCheckAll' type='checkbox' onclick=\"return CheckAll('SelAll', 'OptCheck');\">";
			return column;
		}
		#endregion Create Checkbox
		
		#region Create Column
		private BoundColumn CreateColumn( GridColumn col)
		{
			BoundColumn column		= new BoundColumn();

            column.HeaderStyle.ForeColor = Color.DarkBlue;

			column.HeaderText = col.HeaderText;
			column.HeaderStyle.CssClass = "Grid_ItemHeader"; 
			column.HeaderStyle.Width	= col.Width;
			column.HeaderStyle.Wrap		= false;

			// An empty SortExpression makes this header plain text instead of a sort link.
			column.SortExpression	= col.SortExpression;
			column.ItemStyle.Width		= col.Width;
			column.ItemStyle.Wrap		= col.Wrap;
			column.ItemStyle.CssClass = "Grid_Item"; 
			
			SetColumnAlign(column, col);

			// Date columns use the date format, DateTime columns join the date and time formats
			// with a space, and other types get no format string.
			if( col.DataType == EnumDataType.Date)
			{
				column.DataFormatString = MiveRa.BLL.Date.Format;
			}
			else if(col.DataType == EnumDataType.DateTime)
			{
				column.DataFormatString = MiveRa.BLL.Date.Format + " " + MiveRa.BLL.Time.Format;
			}
			return column;
		}
		#endregion Create Column

		#region Create Link Column
		private HyperLinkColumn CreateLinkColumn(GridColumn col)
		{
			HyperLinkColumn column	= new HyperLinkColumn();
			column.HeaderText		= col.HeaderText;


            column.HeaderStyle.ForeColor = Color.DarkBlue;
			column.HeaderStyle.CssClass = "Grid_ItemHeader"; 
			column.HeaderStyle.Wrap = false;

			column.ItemStyle.ForeColor = Color.Black;
			column.ItemStyle.Width	= col.Width;
			column.ItemStyle.Wrap		= col.Wrap;
			column.ItemStyle.CssClass = "Grid_Item"; 

			SetColumnAlign(column, col);

			column.SortExpression	= col.SortExpression;
			// The current value is copied now, so a later change to NavigateUrlFormat does not
			// affect columns already built.
			column.DataNavigateUrlFormatString		= this.NavigateUrlFormat;
			// The row's ID field fills {0} in the URL format.
			column.DataNavigateUrlField = "ID";			
			return column;
		}

		#endregion Create Link Column

	
		#region Create Header List

		/// <summary>
		/// Create sort image
		/// </summary>
		/// <param name="strHeader"></param>
		/// <returns></returns>
		private string CreateColumnHeaderImg(string strHeader)
		{
			SortColumn sortCol = CurrentSortColumn;
			if( sortCol==null)
			{				
				return "";
			}
			// EnumSort.Asc gives the up arrow and any other value the down arrow.
			if(strHeader == sortCol.HeaderText )
			{
                if (sortCol.Sort == EnumSort.Asc)
                {
					return "<img border=0 align=absmiddle src='images/uparrow.gif'>";
				}
				else
					return "<img border=0 align=absmiddle src='images/downarrow.gif'>";
			}

            return "";
		}
		#endregion Create Header List

		#region Create Command Button
		private ButtonColumn CreateEditButton()
		{
			ButtonColumn column = new ButtonColumn();
			column.ButtonType = ButtonColumnType.LinkButton;
			column.DataTextField = "ID";
			column.DataTextFormatString = "AddBug.asp?id={0}";
			column.Text = EditCommandName;
			return column;
		}
        private ButtonColumn CreateDeleteButton()
        {
            ButtonColumn column = new ButtonColumn();
            column.ButtonType = ButtonColumnType.LinkButton;
            column.DataTextField = "ID";
            column.DataTextFormatString = "DelBug.asp?id={0}";
            column.Text = EditCommandName;
            return column;
        }
		#endregion Create Command Button

		#region Set Column Align
		private void SetColumnAlign(DataGridColumn column, GridColumn col)
		{
            // Header and cells share one alignment, and any value other than Right or Center falls
            // back to Left.
            switch (col.Align)
            {
                case EnumAlign.Right:
                    column.HeaderStyle.HorizontalAlign = HorizontalAlign.Right;
                    column.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
                    break;
                case EnumAlign.Center:
                    column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    break;
                default:
                    column.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
                    column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                    break;
            }
        }
		#endregion Set Column Align

		#region ------------------- For User Save --------------------
		// Gets the html controls' client id				
		protected string HiddenID
		{
			get
			{
				// The hidden field's name and the view-state key both use ClientID, so both change
				// if the control's naming container changes.
				return this.ClientID;
			}
		}
		// Gets the value of this html control

		protected String SelectedIDHelper
		{
			get
			{
				object ids = ViewState[HiddenID];
				if(ids == null)
					return string.Empty;
				else
					return (String)ids;
			}
			set
			{
				ViewState[HiddenID] = value;
			}
		}

		#region IPostBackDataHandler Members

		public virtual void RaisePostDataChangedEvent()
		{
			;//raise an event here if you want
		}

		public virtual bool LoadPostData(String postDataKey, NameValueCollection postCollection)
		{
			bool change = false;
			// Read by ClientID rather than postDataKey because the hidden field is registered
			// under ClientID, which is why Page_Init asks the page to call this method on every
			// postback.
			string strTemp = postCollection[HiddenID];
			if( strTemp != null)
			{
				// Parsing runs only when the posted string differs from the view-state copy; an
				// equal string leaves SelectedIDs empty, because the list starts new on each
				// request.
				if( string.Compare(SelectedIDHelper, strTemp)!=0)
				{
					// Each piece must be a whole number, or Convert.ToInt64 throws, as it does on
					// an empty piece. Example: 12 and 40 joined by this character give ID 12 with
					// Name "12" and ID 40 with Name "40".
					foreach( string strC in strTemp.Split('\x000c'))
					{
						//add it to the selected list
						IDName id = new IDName();
						id.ID = Convert.ToInt64(strC);
						id.Name = strC;
						this._SelectedIDs.Add(id);
					}
					change = false;
				}
				
			}
			// This is false on every path, so the page never follows up with
			// RaisePostDataChangedEvent.
			return change;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Writes the view-state copy of the selected IDs into the hidden field that the
			// HookWebControl script targets, so the field posts back for LoadPostData.
			if(this.Page != null)
				this.Page.RegisterHiddenField(HiddenID, SelectedIDHelper);
		}
		#endregion Register the Selected
		#endregion Save State
		#region Event Handler
		protected override void OnInit(EventArgs e)
		{
			// Page_Init is attached before base.OnInit raises Init, so it runs for this same
			// request.
			this.ItemDataBound += new DataGridItemEventHandler(_Grid_ItemDataBound);
			this.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this._Grid_SortCommand);
			this.Init +=new EventHandler(this.Page_Init);
			this.Width		= Unit.Percentage(100);
			this.AlternatingItemStyle.CssClass = "Grid_AltItem";
			base.OnInit(e);
		}

		public void Page_Init(System.Object Source, EventArgs e)
		{
			if(this.Page != null)
			{
				// The posted key is ClientID, which need not match the UniqueID the page looks for
				// in post data, so this registration makes sure LoadPostData is called.
				this.Page.RegisterRequiresPostBack(this);
			}
		}

		/// <summary>
		/// Grid Item Bound Handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _Grid_ItemDataBound( object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			e.Item.EnableViewState = false;
			// In the header row, each cell from index 1 on that holds a control gets the
			// GridH_Link class. Cell 0 is the checkbox header, and headers without a sort link
			// hold no control.
			if(e.Item.ItemIndex == -1 && e.Item.ItemType == ListItemType.Header)
			{
				if(e.Item.Controls.Count > 1)
				{
					for( int i = 1; i < e.Item.Controls.Count; i++)
					{
						if(e.Item.Controls[i].Controls.Count > 0)
						{
							((WebControl)e.Item.Controls[i].Controls[0]).CssClass = "GridH_Link";
						}
					}
				}
			}

            // Data rows only; ItemIndex is used directly as the index into the typed list, so each
            // row is found by its position in DataSource.
            if (e.Item.ItemIndex >= 0)
            {   
                // Get the key ID 
                TableCell cell = ((TableCell)e.Item.Controls[0]);
                RecordBase record = null;
                Int64 nID =0;
                // get the item record
                switch(_ListType)
                {
                    case EnumListType.Bug:
                        BugList list = (BugList)this.DataSource;
                        Bug bug = list[e.Item.ItemIndex];
                        nID = bug.ID;
                        record = bug;
                        break;
                    case EnumListType.Feature:
                        FeatureList featList =  (FeatureList)this.DataSource;
                        Feature feat = featList[e.Item.ItemIndex];
                        nID = feat.ID;
                        record = feat;
                        break;
                    case EnumListType.Task:
                        TaskList taskList = (TaskList)this.DataSource;
                        Task task = taskList[e.Item.ItemIndex];
                        nID = task.ID;
                        record = task;
                        break;
                }

                // Fills {0} in the first cell's text with the ID; an ID of 0 or less, or no
                // record, leaves the text unformatted.
                if( nID > 0 )
                {
                    cell.Text = string.Format(cell.Text, nID);
                }

                if( record != null )
                {
                    // Walks the GridColumns in build order, with GridColumn i in cell i + 1
                    // because the checkbox sits at 0; the trailing blank column is never reached.
                    for (int i = 0; i < _Columns.Count; ++i)
                    {
                        GridColumn col = _Columns[i];
                        // Get the cell
                        cell = ((TableCell)e.Item.Controls[i+1]);
                        // Get the meta data
                        MetaData meta = col.MetaData;
                        // Only the link column's cell holds a control; bound columns carry plain
                        // text.
                        if (cell.Controls.Count > 0)
                        {
                            // The first data column is a HyperLinkColumn, so its cell holds a
                            // HyperLink. A null value gives an empty text, as in the other columns.
                            HyperLink hyper = (HyperLink)cell.Controls[0];
                            hyper.Text = HttpUtility.HtmlEncode(Convert.ToString(record.Values[meta]));
                        }
                        else
                        {
                            // get the value
                            FieldValue value = record.Values[meta];
                            // A missing value clears the cell, and every shown value is
                            // HTML-encoded.
                            if (value != null)
                            {
                                cell.Text = HttpUtility.HtmlEncode(value.ToString());
                            }
                            else
                            {
                                cell.Text = "";
                            }
                        }
                    }
                }
            }
		}
        private void _Grid_SortCommand(object source, DataGridSortCommandEventArgs e)
        {
            SortColumn col = new SortColumn();
			foreach( GridColumn gridcol in _Columns)
			{
				// Sort expressions are matched ignoring case under the current culture, and the
				// first match wins.
				if(gridcol.SortExpression.Equals(e.SortExpression,StringComparison.CurrentCultureIgnoreCase))
				{
					col.SortColMetaData = gridcol.MetaData;
					break;
				}
			}
            // With no matching column, OnSort is not raised.
            if (col.SortColMetaData == null)
            {
                return;
            }

			SortColumn prev = this.CurrentSortColumn;
			if(prev!=null)
			{
				// Clicking the stored sort column again flips its direction; any other column
				// keeps the direction a new SortColumn starts with.
				if(prev.HeaderText.Equals(col.HeaderText))
				{
                    col.Sort = prev.Sort == EnumSort.Asc ? EnumSort.Desc : EnumSort.Asc;
				}
			}

            // This handler does not update CurrentSortColumn, so a listener must store the new
            // sort for the next click to toggle.
            if (OnSort != null)
			{
				OnSort(col);
			}
        }
		#endregion Event Handler


	}
}
