/*
 * Quick search box with a keyword text box, a list of fields to search in, and Go and Clear
 * buttons. The host sets SystemMetaDatas, and optionally SearchKeyword, before Load; the first
 * non-postback Load binds the field list and preselects the remembered field. Go copies the box
 * text into the ViewState-backed Keyword and raises OnSearch. Clear empties both and raises
 * OnClear. The host then reads Keyword and SearchInFld.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.Utils;
using MiveRa.BLL;
using MiveRa.Controller;

namespace NorroVik.UserControl
{
    public partial class SearchCtrl : System.Web.UI.UserControl
    {
        private MetaDatas _SystemFlds;
        /// <summary>
        /// Field to preselect on the first load, taken from SearchKeyword; 0 leaves the list's
        /// default selection.
        /// </summary>
        private long _SearchInFldId = 0; 

        public event EventHandler OnSearch;
        public event EventHandler OnClear;

        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request lets postbacks keep the items and the user's
            // choice from ViewState, so _SystemFlds is needed only on that first request.
            if (!IsPostBack)
            {
                droplistField.DataSource = _SystemFlds;
                droplistField.DataTextField = "DisplayName";
                droplistField.DataValueField = "ID";
                droplistField.DataBind();
                if(_SearchInFldId != 0)
                {
                    droplistField.SelectedValue = _SearchInFldId.ToString();
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
    
        protected void btnGo_Click(object sender, EventArgs e)
        {
            Keyword = TextBoxKeyword.Text;

            if(OnSearch != null)
            {
                OnSearch(sender, e);
            }
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            TextBoxKeyword.Text = "";
            Keyword = "";

            if (OnClear != null)
            {
                OnClear(sender, e);
            }
        }

        /// <summary>
        /// Get UI's Keywod
        /// </summary>
        public string Keyword
        {
            get
            {
                // An unset keyword reads as an empty string rather than null.
                if(ViewState["Keyword"] == null)
                {
                    return "";
                }
                return (string)ViewState["Keyword"];
            }
            set
            {
                // Also mirrors the value into the box so the text box and ViewState agree.
                ViewState["Keyword"] = value;
                TextBoxKeyword.Text = value;
            }
        }

        /// <summary>
        /// Field ID that Search keyword will apply 
        /// </summary>
        public long InFieldID
        {
            get
            {
                // No selection yields 0, because SelectedValue is then an empty string.
                if (droplistField.SelectedValue.Length > 0)
                {
                    return Convert.ToInt64(droplistField.SelectedValue);
                }
                return 0;
            }
        }

        /// <summary>
        /// Name of Field that Search Keyword will apply 
        /// </summary>
        public string InField
        {
            get
            {
                if (droplistField.SelectedItem != null)
                {
                    return droplistField.SelectedItem.Text;
                }
                return "";    
            }
        }

        public IDName SearchInFld
        {
            get
            {
                IDName idName = new IDName();
                idName.ID = this.InFieldID;
                idName.Name = this.InField;
                return idName;
                
            }
        }

        public QuickSearchKeyword SearchKeyword
        {
            set
            {
                // A null value clears the box text and the preselection. Only the box text is set
                // here; the Keyword ViewState value changes only on Go, on Clear or by direct
                // assignment.
                if (value == null)
                {
                    _SearchInFldId = 0;
                    TextBoxKeyword.Text = string.Empty;
                    return;
                }
                _SearchInFldId = value.SearchInField.ID;
                TextBoxKeyword.Text = value.Keyword;
            }
        }

        public MetaDatas SystemMetaDatas
        {
            set
            {
                this._SystemFlds = value;
            }
        }
    }
}
