/*
 * Fills the About page. OnInit sets the master page subtitle and builds the license label from
 * GlobalVars.License. Page_Load writes a fixed version string into the version label.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using NorroVik;
using MiveRa.Utils;

public partial class About : System.Web.UI.Page
{
	public new SimpleMaster Master { get { return (SimpleMaster)base.Master; } }
	
	protected void Page_Load(object sender, EventArgs e)
	{
		IAppSettings s = NorroVik.Utils.Settings;
		_lblVersion.Text = "4.1.0 build 4200";
	}

	protected override void OnInit(EventArgs e)
	{
		Master.SubTitle = "About Web Bug Tracker";
		_lblLicense.Text = "This copy of Web Bug Tracker is " + GlobalVars.License;
		
		base.OnInit(e);
	}
}
