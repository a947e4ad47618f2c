/*
 * Handles the change-password page. The push button passes the current password, the new one and
 * its confirmation to the controller, then redirects to UserOption.aspx on success or shows a
 * failure message otherwise. Cancel redirects without changing anything. The controller is created
 * lazily with this page's user state and settings and released in OnUnload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.Utils;
using MiveRa.Controller;

public partial class UpdatePwd : System.Web.UI.Page
{
    private UserOptionController _Controller = null;

    private UserOptionController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new UserOptionController();
                AspUserState userState = new AspUserState(this);
                _Controller.Init(userState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();
        base.OnUnload(e);
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // Titles are set on every request, postbacks included.
        this.Master.SubTitle = "Change Your Password";
        this.Master.PageDescription = "Change your old password";
        if (IsPostBack == false)
        {

            MiveRa.BLL.User user = Controller.UserState.CurUser;

        }
    }
    protected void ChangePassword1_ChangedPassword(object sender, EventArgs e)
    {
    }
    protected void ChangePassword1_CancelButtonClick(object sender, EventArgs e)
    {
    }
    protected void _ChangePwd_ChangingPassword(object sender, LoginCancelEventArgs e)
    {

    }
    protected void ChangePasswordPushButton_Click(object sender, EventArgs e)
    {
        // The three texts are passed on unchecked; this page acts only on the true or false that
        // ChangePassword returns.
        if ( Controller.ChangePassword(CurrentPassword.Text, NewPassword.Text, ConfirmNewPassword.Text) == true)
        {
            // 成功，跳转
            Response.Redirect("UserOption.aspx");
            return;
        }
        else
        {
            FailureText.Text = "Change password failed.";
            return;
        }
    }
    protected void CancelPushButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("UserOption.aspx");
    }
}
