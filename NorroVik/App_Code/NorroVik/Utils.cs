/*
 * Static helpers shared by pages: the single WebAppSettings instance that Global loads at
 * application start, a confirm dialog tied to a control's click, copying a group control's field
 * values into FieldValues, and grid cell borders.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MiveRa.Controller;
using MiveRa.BLL;
using MiveRa.Utils;
using NorroVik.UserControls;
namespace NorroVik
{
	public class Utils
	{
		public Utils()
		{
		}

		/// <summary>
		/// Created with the type and filled once by Load in Application_Start. Every page reads
		/// this same instance.
		/// </summary>
		protected static WebAppSettings _appSetting = new WebAppSettings();
		public static WebAppSettings Settings { get { return _appSetting; } }
		public static void RegisterConfirmBox(Page page, WebControl ctrl, string strTxt)
		{
			// The script and its text are registered once per page under ConfirmBox. A later call
			// with other text keeps showing the first text, but each control still gets the
			// onclick.
			if (!page.IsClientScriptBlockRegistered("ConfirmBox"))
			{ 
				StringBuilder sBuilder = new StringBuilder();
				sBuilder.Append("<script language='JavaScript' type='text/JavaScript'>\n");
				sBuilder.Append("{\n");
				sBuilder.Append("function confirmOpt()\n");
				sBuilder.Append("{ return confirm('");
				sBuilder.Append(strTxt);
				sBuilder.Append("');}\n");
				sBuilder.Append("}</script>\n");

				page.RegisterClientScriptBlock("ConfirmBox", sBuilder.ToString());
			}		 
			// Returning confirm's result cancels the click when the user declines.
			ctrl.Attributes.Add("onclick", "return confirmOpt();");
		}

		public static void RegisterConfirmBox(Page page, WebControl ctrl)
		{
			RegisterConfirmBox(page, ctrl, "Do you really want to delete this record?");
		}

		public static void SetFieldValues(FieldValues fieldValues, FieldValueGroupCtrl ctrl)
		{
			foreach(MetaData md in ctrl.MetaDataGroup)
			{
				FieldValueCtrl fvc = ctrl.GetFieldValueCtrl(md);
				// Metadata in the group that has no field control is skipped.
				if (fvc != null)
				{
					fvc.GetValue();
					fieldValues.AddValue(md, fvc.GetValue());
				}
			}
		}

		public static void SetGridViewCellStyle(TableCellCollection cells)
		{
			foreach (TableCell cell in cells)
			{
				cell.Attributes["style"] = "border-color: #dedede; border-width: 1px";
			}
		}
	}
}
