using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiveRa.BLL;




namespace NorroVik.UserControls
{
    public class Footer : System.Web.UI.UserControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
	        // Render the root div tag of this control
	        writer.Write ("<table width=\"100%\" border=\"0\">");
	        writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
		
	        // add a dummy row to separate from the extra content of the content page
	        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
	        writer.Write ("<td height='35px'></td>");
	        writer.RenderEndTag();
	        
	        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
	        writer.Write ("<td class=\"FooterText\" align=\"center\">");
	        writer.Write ("&copy;2011-2012 Contoso Labs. All Rights Reserved.&nbsp");
	        // Add the POWERED by URL
	        writer.Write ("<a href='http://www.contosolabs.example' class='FooterText'>Powered by Contoso Labs</a>");
	        writer.Write ("</td>");
	        writer.RenderEndTag();
    		
	        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
	        writer.Write ("<td class=\"FooterText\" align=\"center\">");
	        // ResolveUrl turns the app-relative path into one valid from the current page, so the
	        // link also works from pages in subfolders.
	        string strabout	= this.Page.ResolveUrl("~/About.aspx");
	        writer.Write (string.Format ("<a href='{0}' class='FooterText'>About</a>", strabout));
	        writer.Write ("</td>");
	        writer.RenderEndTag();
    		
	        writer.RenderEndTag();
	        writer.Write ("</table>");
    		
    		
	        // Any child controls of this user control render after the table.
	        base.Render(writer);
        }
    }
}
