/*
 * A composite control wrapping a multi-select list box of users. DataBind fills the list from
 * DataSource, an IDNames collection, using each entry's Name as text and ID as value.
 * SelectedUsers turns the selected items back into IDName objects, and its setter preselects users
 * by matching their IDs as strings. Enabled and Width are forwarded to the inner list box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using MiveRa.BLL;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
/// <summary>
/// INamingContainer scopes the inner list box's ID, SelectList, to each instance, so several of
/// these controls can share one page.
/// </summary>
public class UserSelectCtrl : WebControl, INamingContainer
{
    #region Fields
    protected IDNames _DataSource;

    protected ListBox _ListBox = new ListBox();
    #endregion

    public UserSelectCtrl()
    {
    }

    #region Properties
    public override Boolean Enabled
    {
        get
        {
            return base.Enabled;
        }
        set
        {
            base.Enabled = value;
            // Keeps the inner list box in step whenever Enabled is set.
            _ListBox.Enabled = value;
        }
    }

    override public Unit Width
    {
        get
        {
            return base.Width;
        }
        set
        {
            _ListBox.Width = value;
            base.Width = value;
        }
    }


    public IDNames DataSource
    {
        get
        {
            return this._DataSource;
        }
        set
        {
            this._DataSource = value;
        }
    }
    #endregion


    #region Methods

    public void DeselectAllItems()
    {
        foreach (ListItem item in _ListBox.Items)
        {
            item.Selected = false;
        }
    }
    #endregion


    #region Properties 
    public IDNames SelectedUsers
    { 

        get
        {
            // Ensures the list box has been configured and added to Controls before its items are
            // read.
            EnsureChildControls();

            IDNames users = new IDNames();
            foreach (ListItem item in _ListBox.Items)
            {
                if (item.Selected)
                {
                    // Converts back from the value that DataBind filled from ID.
                    users.Add(new IDName(Convert.ToInt64(item.Value), item.Text));
                }
            }
            return users;
        }
        set
        {
            EnsureChildControls();

            // Clears everything first, then selects each item whose value equals some user's ID as
            // a string. IDs with no item are ignored: users 5 and 9 against items 5 and 7 select
            // only item 5.
            DeselectAllItems();
            foreach (ListItem item in _ListBox.Items)
            {
                foreach (IDName user in value)
                {
                    if (user.ID.ToString() == item.Value)
                    {
                        item.Selected = true;
                    }
                } 
            } 

            // Re-applies the control's own Enabled state to the list box after the selection
            // changes.
            _ListBox.Enabled = this.Enabled; 
        } 
    }
    #endregion


    #region Overrides

    protected override void CreateChildControls()
    {
        _ListBox.CssClass = "UserSelCtrl_PickList";
        _ListBox.ID = "SelectList";
        _ListBox.SelectionMode = ListSelectionMode.Multiple ;

        Controls.Add(_ListBox);

        base.CreateChildControls();
    }


    public override void DataBind()
    {

        // Each item in the data source must expose Name and ID properties; base.DataBind runs only
        // after the list box has been bound.
        this._ListBox.DataTextField = "Name";
        this._ListBox.DataValueField = "ID";
        this._ListBox.DataSource = this._DataSource;
        this._ListBox.DataBind();

        base.DataBind();
    }

    protected override void OnInit(EventArgs e)
    {
        this.EnsureChildControls();
        base.OnInit(e);
    }
    #endregion
}

}
