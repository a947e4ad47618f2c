/*
 * Master page for tabbed pages. Each load fills the tab control from user state and shows SubTitle
 * and PageDescription, which content pages set before the master's Load runs. Stylesheets queued
 * with AddCssFile are written as link tags into the page head only when LoadCssAndJsFile is
 * called. OnInit adds a header first and a footer last.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MiveRa;
using MiveRa.Controller;
using NorroVik.UserControls;


public partial class TabPage : System.Web.UI.MasterPage
{
	private string _strSubTitle;
	private string _strPageDescription;

	public TabCtrl TabsCtrl
	{
		get{return _Tabs;}
	}

    /// <summary>
    /// Emits one stylesheet link per queued URL, in the order they were added.
    /// </summary>
    public void LoadCssAndJsFile()
    {
        foreach (string s in _CssFileList)
        {
            HtmlLink link = new HtmlLink();
            link.Href = s;
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");
            Page.Header.Controls.Add(link);
        }
    }

	#region properties
	public string SubTitle
	{
		get
		{
			return _strSubTitle;
		}
		set
		{
			_strSubTitle = value;
		}
	}

	public string PageDescription
	{
		get
		{
			return _strPageDescription;
		}
		set
		{
			_strPageDescription = value;
		}
	}
	#endregion properties

    public void AddCssFile(string strCss)
    {
        // ResolveUrl turns "~/" paths into application-relative URLs before they are stored.
        _CssFileList.Add(ResolveUrl(strCss));
    }

	protected void Page_Load(object sender, System.EventArgs e)
	{
		AspUserState userState = new AspUserState(this.Page);
		_Tabs.Pages = userState.Tabs;
		
		_lblSubTitle.Text = SubTitle;
		_lblDescription.Text = PageDescription;
	}

	override protected void OnInit(EventArgs e)
	{
		this.Load += new System.EventHandler(Page_Load);

		Header header = new Header();
		formMain.Controls.AddAt(0, header);

		base.OnInit(e);
		formMain.Controls.Add(new Footer());
	}

    /// <summary>
    /// Holds resolved stylesheet URLs for this request only.
    /// </summary>
    private ArrayList    _CssFileList = new ArrayList();
}
