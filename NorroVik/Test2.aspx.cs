/*
 * Test page for a grouped field editor. Each load sets global Date and Time display formats,
 * builds a six-field metadata group, and adds a FieldValueGroupCtrl for it to form1, keeping it in
 * m_group1. Because this runs on every load and button events fire after Load, the handlers see a
 * freshly rebuilt group. Show Values lists each field's current value; Set Values assigns a fixed
 * sample per data type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MiveRa;
using MiveRa.BLL;
using MiveRa.UI;
using NorroVik.UserControls;
using MiveRa.Utils;
using BLL = MiveRa.BLL;

public partial class Test2 : System.Web.UI.Page
{
	/// <summary>
	/// Set during Load by TestFieldValueGroup and read by both button handlers.
	/// </summary>
	private FieldValueGroupCtrl m_group1;

	protected void Page_Load(object sender, EventArgs e)
	{
        Page.Response.Write("<br>Page Loaded");

		// Both formats are assigned on the types themselves, so they affect more than this page.
		BLL.Date.Format		= "yyyy-MMM-dd";
        BLL.Time.Format     = BLL.Time.EnumTimeFormat.HOUR_12;

		Control form = this.Page.FindControl("form1");
		TestFieldValueGroup(form);
	}
	protected override void OnInit(EventArgs e)
	{
		// Client scripts for the calendar and time picker are registered during init, before Load
		// builds the editors.
		CalendarCtrl.RegisterClientScript(this);
		TimePickerCtrl.RegisterClientScript(this);
		this.Load += new System.EventHandler(this.Page_Load);
		base.OnInit(e);
	}	
   
	private void TestFieldValueGroup(Control form)
	{
		MetaDataGroup group = new MetaDataGroup("Test Group 1");
		MetaData cBug_ID = new MetaData(1, "Id", "Id", EnumDataType.Int, EnumListType.Bug, true);
		group.Add(cBug_ID);
		MetaData md_Summary = new MetaData(2, "Name", "Name", EnumDataType.String, EnumListType.Bug, true);
		group.Add(md_Summary);
		MetaData md = new MetaData(3, "Description", "Descp", EnumDataType.BigString, EnumListType.Bug, true);
		md.Width = 400;
		md.Height = 150;
		group.Add(md);
		md = new MetaData(5, "Duration", "Duration", EnumDataType.Duration, EnumListType.Bug, true);
		md.Width = 400;
		group.Add(md);
		// This PickList field gets its items in createFieldValueGroup, not from the metadata.
		md = new MetaData(6, "Status", "Status", EnumDataType.PickList, EnumListType.Bug, true);
		md.Width = 400;
		group.Add(md);
		md = new MetaData(7, "Last Mod Time", "LastTime", EnumDataType.DateTime, EnumListType.Bug, true);
		md.Width = 350;
		group.Add(md);

		FieldValueGroupCtrl grpCtrl = createFieldValueGroup(group);
		form.Controls.Add(grpCtrl);
		m_group1 = grpCtrl;
	}

	private FieldValueGroupCtrl createFieldValueGroup(MetaDataGroup group)
	{
		FieldValueGroupCtrl grpCtrl = new FieldValueGroupCtrl();
		grpCtrl.CaptionAlign = System.Web.UI.WebControls.TableCaptionAlign.Left;
		grpCtrl.FieldNameCssClass = "Grid_ItemHeader";
		grpCtrl.SetMetaDataGroup(group);

		foreach (MetaData md in group)
		{
			// PickList fields receive a fixed list of four items; every other type uses the plain
			// overload.
			if (md.DataType != EnumDataType.PickList)
				grpCtrl.CreateAndAddNewFieldValueCtrl(md);
			else
			{
				List<IDName> EnumItems = new List<IDName>();

				EnumItems.Add(new IDName(1, "New"));
				EnumItems.Add(new IDName(2, "Open"));
				EnumItems.Add(new IDName(3, "Closed"));
				EnumItems.Add(new IDName(4, "Verified"));

				grpCtrl.CreateAndAddNewFieldValueCtrl(md, EnumItems);
			}
		}
		return grpCtrl;
	}

	protected void btnShowValues_Click(object sender, EventArgs e)
	{
		if (m_group1 == null)
			return;
		_grpValues.Text = string.Empty;
		// Fields whose control lookup returns null are skipped, and each remaining one adds a line
		// such as "Name = String value<br>".
		foreach (MetaData md in m_group1.MetaDataGroup)
		{
			FieldValueCtrl ctrl = m_group1.GetFieldValueCtrl(md);
			if (ctrl != null)
			{
				FieldValue fv = ctrl.GetValue();
				string strVal = fv.ToString();
				// Name and value are encoded before being joined with the literal <br> markup.
				_grpValues.Text += HttpUtility.HtmlEncode(md.DisplayName) + " = " + HttpUtility.HtmlEncode(strVal) + "<br>";
			}
		}
	}

	protected void btnSetValues_Click(object sender, EventArgs e)
	{
		// Unlike btnShowValues_Click, this handler does not check for a missing group before using it.
		foreach (MetaData md in m_group1.MetaDataGroup)
		{
			FieldValueCtrl ctrl = m_group1.GetFieldValueCtrl(md);
			if (ctrl != null)
			{
				// DateTime has no case here, so the "Last Mod Time" field keeps its current value;
				// any other unlisted type is also left as is.
				switch (md.DataType)
				{
					case EnumDataType.Int:
						ctrl.SetValue(FieldValue.From(1234));
						break;
					case EnumDataType.BigInt:
						ctrl.SetValue(FieldValue.From(12345L));
						break;
					case EnumDataType.String:
						ctrl.SetValue(FieldValue.From("String value"));
						break;
					case EnumDataType.BigString:
						ctrl.SetValue(FieldValue.FromBigString("String value"));
						break;
					case EnumDataType.Date:
						ctrl.SetValue(FieldValue.From(new BLL.Date(1999, 1, 2)));
						break;
					case EnumDataType.Duration:
						ctrl.SetValue(FieldValue.From(new BLL.Duration(0, 2, 0)));
						break;
					case EnumDataType.PickList:
						// Selects the third entry in the list built in createFieldValueGroup.
						ctrl.SetValue(FieldValue.From(new IDName(3, "Closed")));
						break;
				}
			}
		}
	}

}
