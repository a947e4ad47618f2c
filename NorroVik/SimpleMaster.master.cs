/*
 * Master page that frames each page using it: a header control goes at the top of the main form
 * and a footer at its end, and it shows a subtitle and description that the content page sets.
 * Content pages queue style-sheet and script URLs through AddCssFile and AddJavaScriptFile.
 * Nothing is emitted until LoadCssAndJsFile runs, which writes links into the head and script tags
 * into the form.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using NorroVik.UserControls;

public partial class SimpleMaster : BaseMaster
{
    private string _strSubTitle;
    private string _strPageDescription;

    protected bool _bHasLogin = true;
    protected ArrayList _CssFileList = new ArrayList();
    protected ArrayList _JScriptFileList = new ArrayList();

    public SimpleMaster()
    {
    }

    public void LoadCssAndJsFile()
    {
        foreach (string strCss in _CssFileList)
        {
            HtmlLink cssLink = new HtmlLink();
            cssLink.Href = strCss;
            cssLink.Attributes.Add("rel", "stylesheet");
            cssLink.Attributes.Add("type", "text/css");
            this.Page.Header.Controls.Add(cssLink);
        }

        foreach (string strJS in _JScriptFileList)
        {
            LiteralControl scriptCtrl = new LiteralControl();
            scriptCtrl.Text = string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", strJS);
            // Each script is inserted at index 0, ahead of the header. For example, queuing a.js
            // and then b.js emits b.js first.
            formMain.Controls.AddAt(0, scriptCtrl);
        }
    }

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

    public void AddCssFile(string strCss)
    {
        // Paths are resolved against this master when queued, so "~/" paths become
        // application-rooted URLs.
        _CssFileList.Add(this.ResolveUrl(strCss));
    }

    public void AddJavaScriptFile(string strJS)
    {
        _JScriptFileList.Add(this.ResolveUrl(strJS));
    }

    protected override void OnInit(EventArgs e)
    {
        this.Load += new System.EventHandler(SimpleMaster_Load);

        Header header = new Header();
        formMain.Controls.AddAt(0, header);

        base.OnInit(e);

        formMain.Controls.Add(new Footer());
    }

    private void SimpleMaster_Load(object sender, EventArgs e)
    {
        // The content page's Load runs before this master's Load, so values set there or earlier
        // appear in the labels.
        _lblSubTitle.Text = SubTitle;
        _lblDescription.Text = PageDescription;
    }
}
