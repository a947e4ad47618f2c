/*
 * Lets the current user edit their own user name, description, email and telephone; the login name
 * is shown but cannot be edited. The first request fills the fields from the user state's current
 * user. Save copies the fields onto that same user object, passes it to UpdateUserInfo and returns
 * to UserOption.aspx. The controller is created lazily and released in OnUnload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.Controller;
using MiveRa.Utils;
using MiveRa.BLL;

/// <summary>
/// User自己修改自己的信息，包括填写用户名、邮箱、电话等
/// </summary>
public partial class UpdateUser : System.Web.UI.Page
{
    UserOptionController _Controller;

    private UserOptionController Controller
    {
        get
        {
            if ( _Controller == null)
            {
                _Controller = new UserOptionController();
                AspUserState userState = new AspUserState(this);
                _Controller.Init( userState, NorroVik.Utils.Settings );
            }
            return _Controller;
        }
    }

    protected override void OnInit(EventArgs e)
    {
        Master.SubTitle = "Update Profile";
        Master.PageDescription = "Change your user name, description, email and telephone.";
        this.Load += new System.EventHandler(Page_Load);
        base.OnInit(e);
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();
        base.OnUnload(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            User user = Controller.UserState.CurUser;
            _lblLoginName.Text = user.LoginName;
            _txtUserName.Text = user.UserName;

            _txtDesciption.Text = user.Description;
            _txtEmail.Text = user.Email;
            _txtTelephone.Text = user.Telephone;
        }
    }

    protected void _btnSave_Click(object sender, EventArgs e)
    {
        // Stops if any validator on the page failed, so nothing is written and the form is shown
        // again.
        if ( this.IsValid == false)
            return;
        // The current user object is passed as a whole, so fields not on this form are sent as the
        // user state holds them.
        User user = Controller.UserState.CurUser;
        user.UserName = _txtUserName.Text;
        user.Description = _txtDesciption.Text;
        user.Email = _txtEmail.Text;
        user.Telephone = _txtTelephone.Text;
        Controller.UpdateUserInfo(user);
        Response.Redirect("UserOption.aspx");
    }

    protected void _btnCencel_Click(object sender, EventArgs e)
    {
        Response.Redirect("UserOption.aspx");
    }
}
