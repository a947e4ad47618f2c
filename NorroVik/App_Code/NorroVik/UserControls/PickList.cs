/*
 * A drop-down list bound to objects with Name and ID members that returns the selected entry as an
 * IDName.
 */
using System;
using System.Web.UI.WebControls;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
    /// <summary>
    /// A drop down list for showing IDName object
    /// </summary>
    public class PickList : DropDownList
    {
        public PickList()
        {
        }
        /// <summary>
        /// The parameterless DataBind always binds Name as text and ID as value, replacing any
        /// fields set earlier; the two-argument overload binds other fields.
        /// </summary>
        public override void DataBind()
        {
            this.DataTextField = "Name";
            this.DataValueField = "ID";
            base.DataBind();
        }
        public void DataBind(string dataTxtFld, string dataValueFld)
        {
            this.DataTextField = dataTxtFld;
            this.DataValueField = dataValueFld;
            base.DataBind();
        }
        #region Properties
        public IDName SelectedItemValue
        {
            get
            {
                // Null when nothing is selected; the selected value must convert to Int64, or
                // Convert.ToInt64 throws.
                if(SelectedIndex > -1)
                {
                    IDName id = new IDName();
                    id.ID = Convert.ToInt64(this.SelectedValue);
                    id.Name = this.SelectedItem.Text;
                    return id;
                }
                return null;
            }
        }
        #endregion

    }
}
