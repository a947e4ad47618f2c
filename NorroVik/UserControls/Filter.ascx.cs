/*
 * Drop-down of saved filters with an apply button. The host sets Filters, and optionally
 * CurSelectedFilterID, before Load; the first non-postback Load binds the list and preselects that
 * ID. Both a button click and a change of list selection raise the same OnFilterClick event, after
 * which the host reads CurSelectedFilterID.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.BLL;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
    public partial class Filter : System.Web.UI.UserControl
    {
        public Filter()
        {

        }

        private IDNames _Filters;
        /// <summary>
        /// ID to preselect on the first load. The CurSelectedFilterID setter writes here while its
        /// getter reads the drop-down, so a value that is set is not read back until the list is
        /// bound.
        /// </summary>
        private long m_selectedFilterId;

        public event EventHandler OnFilterClick = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // With no Filters on the first request, the list stays unbound and keeps no items
                // from this control.
                if (_Filters != null)
                {
                    droplistFilter.DataSource = _Filters;
                    droplistFilter.DataTextField = "Name";
                    droplistFilter.DataValueField = "ID";
                    droplistFilter.DataBind();
                    if (m_selectedFilterId != 0)
                    {
                        droplistFilter.SelectedValue = m_selectedFilterId.ToString();
                    }
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(Page_Load);
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {

        }

        protected void BtnFilter_Click(object sender, EventArgs e)
        {
            if (OnFilterClick != null)
                OnFilterClick(sender, e);
        }

        public IDNames Filters
        {
            set
            {
                this._Filters = value;
            }
        }

        /// <summary>
        /// get the selecte filter's id
        /// </summary>
        public long CurSelectedFilterID
        {
            get
            {
                // Returns 0 when nothing is selected or when the value is not a valid long; for
                // example, a non-numeric value makes Convert.ToInt64 throw, and the exception is
                // caught.
                try
                {
                    if (droplistFilter.SelectedValue.Length > 0)
                    {
                        return Convert.ToInt64(droplistFilter.SelectedValue);
                    }
                    return 0;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set
            {
                m_selectedFilterId = value;
            }
        }


        protected void droplistFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.OnFilterClick != null)
            {
                OnFilterClick(sender, e);
            }
        }
    }
}
