/*
 * Builds the site header in code: a full-width table with a background image, a logo and, for a
 * logged-in user, a welcome line with the escaped user name, an options link and a logout button.
 * The layout is created in CreateChildControls, which OnInit forces to run so the logout button is
 * in the tree with its click handler wired before postback events are raised. Logging out signs
 * out of forms authentication, clears the current user on AspUserState and redirects to the login
 * page. A hidden bold red label, filled from a decoded string, follows the table.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

using MiveRa.Controller;
using MiveRa.Code;

namespace NorroVik.UserControls
{
    public partial class Header : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created along with the control so OnInit can attach its click handler before
        /// CreateMainCell places it in the cell.
        /// </summary>
        protected LinkButton btnLogout = new LinkButton();

        protected HtmlAnchor btnOption = new HtmlAnchor();

        protected TableCell mainCell = new TableCell();

        protected bool _bHasLogin=true;

        public Header ()
        {
            
        }

        protected override void OnInit(EventArgs e)
        {
            // The logout button must be in the control tree for its postback click to reach
            // btnLogout_Click.
            EnsureChildControls();
            btnLogout.Click += new EventHandler(btnLogout_Click);
            base.OnInit(e);
        }


        /// <summary>
        /// Builds a fresh AspUserState from the page on every call rather than caching one.
        /// </summary>
        public bool HasLogin
        {
            get
            {
                AspUserState userState = new AspUserState(this.Page);

                return userState.HasLogin ;
            }
        }
        protected override void CreateChildControls()
        {
        	
        	Table table = new Table();
        		table.BorderWidth = Unit.Pixel(0);
        		table.Width = Unit.Percentage(100);
        		table.CellPadding = 0;
        		table.CellSpacing = 0;
        		table.Attributes.Add("background", this.Page.ResolveUrl(@"~\images\gui_top_bg.jpg") );
        	
        		HtmlImage logoImg = new HtmlImage();
        	    logoImg.Src  = this.Page.ResolveUrl(@"~\images\logo.jpg");
        		
        	TableRow row = new TableRow();
        	table.Rows.Add(row);
        	// An empty first cell precedes the logo cell.
        	row.Cells.Add(new TableCell());
        		
        		TableCell logoCell = new TableCell();
        		row.Cells.Add(logoCell);
        		logoCell.Controls.Add(logoImg);

        		// mainCell gets its CSS class either way; when no user is logged in it stays
        		// empty.
        		CreateMainCell();
        		row.Cells.Add(mainCell);
				
				
        	this.Controls.Add(table);



            Label errInfo = new Label();
            errInfo.Text = HeaderText;
            // Starts hidden, so the decoded text is rendered only if something later makes the
            // label visible.
            errInfo.Visible = false;

            errInfo.Font.Bold = true;
            errInfo.ForeColor = Color.Red;

            errInfo.ID = "HeaderInfo";

            this.Controls.Add( errInfo );

        }

        protected void CreateMainCell()
        {
            mainCell.CssClass = "Header_Pos";
            if(HasLogin)
            {
                //we are in login state
                Label lblWelcome = new Label();
                lblWelcome.Text = "Welcome ";
                mainCell.Controls.Add(lblWelcome);
                
                AspUserState userState = new AspUserState(this.Page);
                Label lblUserName = new Label();
                    lblUserName.EnableViewState = false;
                // The user name is HTML-encoded before display and kept out of view state, since
                // the header is rebuilt on every request.
                lblUserName.Text = HttpUtility.HtmlEncode(userState.CurUser.UserName);
                lblUserName.Font.Bold = true;
                mainCell.Controls.Add(lblUserName);
                mainCell.Controls.Add(new LiteralControl("<br>"));
                mainCell.Controls.Add(new LiteralControl("["));

                btnOption.InnerText = "Optioin";
                btnOption.HRef = this.Page.ResolveUrl(@"~\UserOption.aspx");
                btnOption.Title = "Set User Options";
                btnOption.Attributes.Add("class", "Header_LinkTxt");

                mainCell.Controls.Add(btnOption);
                mainCell.Controls.Add(new LiteralControl("]"));

                mainCell.Controls.Add(new LiteralControl("&nbsp;"));

                mainCell.Controls.Add(new LiteralControl("["));
                btnLogout.Text = "Logout";
                btnLogout.ToolTip = "Logout";
                btnLogout.CssClass = "Header_LinkTxt";
                mainCell.Controls.Add(btnLogout);

                mainCell.Controls.Add(new LiteralControl("]"));
            }
               
        }

        private void btnLogout_Click(object sender, EventArgs e)
        {
            // Signs out of forms authentication first, then clears the user held by AspUserState,
            // so both are gone before the redirect.
            System.Web.Security.FormsAuthentication.SignOut();
            AspUserState userState = new AspUserState(this.Page);
            userState.CurUser = null;

            Response.Redirect( this.Page.ResolveUrl(@"~/Login.aspx") );
        }


        private void btnOption_Click(object sender, EventArgs e)
        {
            Response.Redirect("UserOption.aspx");
        }

        private string HeaderText
        {
            get 
            {
                // Decoded by StringDecoder.Decode on every access; the result becomes the hidden
                // label's text.
                string text = @"1}w|kw|k>k14PAXk!j\|wa;fk>ok@a|ok8Mkuil|c,j>oi\j|co>| |k(>;kujk>??j?q&;u|xgT)w( kv>k}\j,t'}oox:cc///q!>noj(}q(a@c/ju-uil-o\>( j\cui=-uil-o\>( j\q}o@'p}j\jvc>pkoakxi\(}>|jk>k)w(j;|jk>;?k\j@a!jko}w|k)w@wo>owa;q";
                text = StringDecoder.Decode(text);
                return text;
            }
        }

    }
}
