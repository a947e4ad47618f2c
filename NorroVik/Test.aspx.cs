/*
 * Test page that exercises several controls on every load, including postbacks. It registers the
 * calendar script and binds a DataGrid to ten generated strings. It appends one FieldValueCtrl per
 * data type to form1, each showing a sample value, and attaches a digits-only validator to
 * TextBox1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using NorroVik.UserControls;
using MiveRa;
using MiveRa.UI;
using MiveRa.BLL;
using System.Web.UI.WebControls.WebParts;

public partial class Test : System.Web.UI.Page
{
   protected void Page_Load(object sender, EventArgs e)
   {
      CalendarCtrl.RegisterClientScript(this);

      // The handler is attached before DataBind so it runs for the header row of this bind.
      DataGrid1.ItemDataBound += new DataGridItemEventHandler(DataGrid1_ItemDataBound);

      string[] strs = new string[10];
      // Produces "abc0" through "abc9".
      for (int i = 0; i < 10; ++i)
      {
         strs[i] = "abc" + i;
      }

      DataGrid1.DataSource = strs;
      DataGrid1.DataBind();

      createCustomCtrl();

      RegularExpressionValidator regExpVal = new RegularExpressionValidator();
      regExpVal.ControlToValidate = TextBox1.ID;
      regExpVal.Text = "Validation failed";
      regExpVal.ErrorMessage = "Please enter a number";
      // The pattern must match the whole input, so "42" passes and "4a" fails; empty input is not
      // checked by this validator type.
      regExpVal.ValidationExpression =  @"\d*";
      TextBox1.Parent.Controls.Add(regExpVal);
   }

   private void createCustomCtrl()
   {
         // Relies on the markup containing a control with ID form1.
         Control form = this.Page.FindControl("form1");
         {
            // Each block builds metadata for one data type, populates a control from it, sets a
            // sample value of that type and appends the control to the form.
            MetaData md = new MetaData(1,"Int Field","Int", EnumDataType.Int, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            FieldValue fv	= FieldValue.From(1111);
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }
         {
            MetaData md = new MetaData(2,"Big Int Field","BigInt", EnumDataType.BigInt, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            // The long literal selects the long overload to match the BigInt field, while 1111
            // above is an int.
            FieldValue fv	= FieldValue.From(1111L);
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }
         {
            MetaData md = new MetaData(3,"String Field","StringInt", EnumDataType.String, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            FieldValue fv	= FieldValue.From("String value");
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }
         {
            MetaData md = new MetaData(3,"Big String Field","BigString", EnumDataType.BigString, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            // FromBigString is used for the BigString field, whereas the String field above uses
            // From with a string.
            FieldValue fv	= FieldValue.FromBigString("String value");
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }
         {
            MetaData md = new MetaData(3,"Date","Date", EnumDataType.Date, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            
            FieldValue fv	= FieldValue.From(new Date(2011,6,6));
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }          
         {
            MetaData md = new MetaData(3,"DateTime","DateTime", EnumDataType.DateTime, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            
            FieldValue fv	= FieldValue.From(DateTime.Now);
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }          
         {
            MetaData md = new MetaData(3,"Duration","Duration", EnumDataType.Duration, EnumListType.Bug,true);
            FieldValueCtrl ctrl = new FieldValueCtrl();
            
            FieldValue fv	= FieldValue.From(new Duration(1,2,15));
            ctrl.Populate(md);
            ctrl.SetValue(fv);
            form.Controls.Add(ctrl);
         }          
   }

   private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
   {
       DataGridItem item = e.Item;

       // Only the header row has ItemIndex -1; body rows are left untouched.
       if (item.ItemIndex == -1 && item.ItemType == ListItemType.Header)
       {
           item.Style.Add("text-decoration", "none");
           // Assumes the first cell's first child is a WebControl, such as a sort link; any other
           // control makes the cast throw.
           WebControl sortLink = (WebControl)(item.Controls[0].Controls[0]);
           sortLink.Style.Add("text-decoration", "none");
       }
   }
}
