/*
 * Tab strip that binds an array of page entries on every Load and selects the tab whose name
 * equals CurrentPage. The host must set Pages and CurrentPage before Load; without Pages nothing
 * is bound.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace NorroVik.UserControls
{
    public partial class TabCtrl : System.Web.UI.UserControl
    {

        protected string _strCurPage = "";
        protected SPageUrl[] _AllPages;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.BindPages();
        }
        public string CurrentPage
        {
            get
            {
                return _strCurPage;
            }
            set
            {
                _strCurPage = value;
            }
        }

        public SPageUrl[] Pages
        {
            set
            {
                _AllPages = value;
            }
        }

        private void BindPages()
        {
            if (_AllPages == null)
            {
                return;
            }

            Tabs.DataSource = _AllPages;
            // Every entry is checked, so if names repeat the last match wins; with no match
            // SelectedIndex is left as it was.
            for (int i = 0; i < _AllPages.Length; i++)
            {
                if (_AllPages[i].strName == CurrentPage)
                {
                    Tabs.SelectedIndex = i;
                }
            }
            Tabs.DataBind();
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {

        }
    }
}
