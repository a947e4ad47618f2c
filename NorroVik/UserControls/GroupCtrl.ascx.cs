/*
 * User control whose only code sets a title label through the write-only GroupTitle property; its
 * Load and Init add nothing beyond the base behavior.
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
    public partial class GroupCtrl : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public string GroupTitle
        {
            set
            {
                this._GroupTitle.Text = value;
            }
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
