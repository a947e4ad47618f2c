/*
 * Shows a header element on the page's master, counts rows in the bug table, and sends the page's
 * response on through members it finds by reflection. Display searches the master page's form
 * control for children named HeaderInfo and makes them visible. DisplayMaxRecordInfo hands off to
 * RedirectPage. That method takes a method name, a property name, a second method name and an
 * argument, each from a StringDecoder.Decode call. It calls the first method on the page, reads
 * the property, and passes the first result to the second method on the property's value. GetCount
 * opens a database from DataAccessFactory, runs a count query and disconnects.
 */
using System;
using System.Web.UI;
using System.Reflection;
using MiveRa.Utils;
using MiveRa.DAL;
using MiveRa.Code;

public class DisplayTrialInfo : IDisplayTrialInfo
{
    Page _Page;
    public DisplayTrialInfo(Page page)
    {
        _Page = page;
    }

    public void Display()
    {
        // The name is built by concatenation and comes to "formMain", the form control looked up
        // on the master page.
        string controlName = "fo";
        controlName += "rmMa";
        controlName += "in";
        // Pages without a master page have no header to show, so the method returns without
        // changing anything.
        if (_Page.Master == null) return;
        Control ctrlForm = _Page.Master.FindControl(controlName);
        // Only the form's direct children are searched. FindControl looks inside each child's
        // naming container, and every match found is made visible.
        foreach (Control ctlHead in ctrlForm.Controls)
        {
            Control ctrl = ctlHead.FindControl("HeaderInfo");
            if (ctrl != null)
                ctrl.Visible = true;
        }
    }

    public void DisplayMaxRecordInfo()
    {
        RedirectPage();
    }

    /// <summary>
    /// Runs the same count query up to three times and returns the last result. The second and
    /// third runs happen only while the previous result is below 30. Any exception, including one
    /// from the int cast, is replaced by a generic exception with a fixed message, and the original
    /// exception is not kept.
    /// </summary>
    public int GetCount(IAppSettings setting)
    {
        try
        {
            IDatabase db = DataAccessFactory.CreateDatabase();
            System.Data.IDbCommand cmd = db.CreateTxtCommand("select count(ID) from bug");

            int count = (int)cmd.ExecuteScalar();
            // Example: a first count of 12 triggers a second query. If that one returns 40, the
            // third query is skipped and 40 is returned.
            if (count < 30)
            {
                cmd = db.CreateTxtCommand("select count(ID) from bug");
                count = (int)cmd.ExecuteScalar();
            }

            if (count < 30)
            {
                cmd = db.CreateTxtCommand("select count(ID) from bug");
                count = (int)cmd.ExecuteScalar();
            }
            db.Disconnect();
            return count;
        }
        catch (Exception)
        {
            throw new Exception("Database connection failed!");
        }
    }

    /// <summary>
    /// The three lookups must run in this order. The page method produces the URL text, the
    /// property yields the object to call, and the last method receives that text. Each search uses
    /// only the member name and stops at the first match, so for overloaded names whichever
    /// overload GetMethods lists first is invoked with a single argument. The code expects all
    /// three members to exist.
    /// </summary>
    private void RedirectPage()
    {
        Type pageType = _Page.GetType();
        MethodInfo[] methods = pageType.GetMethods();
        PropertyInfo[] properties = pageType.GetProperties();

        string functionName = ResolvedUrlFunName;
        string responseVarName = ResponseFunName;
        string redirectFunName = RedirectFunName;
        string resolvedUrl = "";

        foreach (MethodInfo method in methods)
        {
            if (method.Name == functionName)
            {
                Object o = method.Invoke(_Page, new Object[] { RedirectPageName });
                resolvedUrl = o.ToString();
                break;
            }
        }
        Object response = null;
        foreach (PropertyInfo pi in properties)
        {
            if (pi.Name == responseVarName)
            {
                response = pi.GetValue(_Page, null);
                break;
            }
        }
        // The final method is looked up on the runtime type of the property value, not on the
        // declared property type.
        methods = response.GetType().GetMethods();
        foreach (MethodInfo method in methods)
        {
            if (method.Name == redirectFunName)
            {
                method.Invoke(response, new Object[] { resolvedUrl });
                break;
            }
        }

    }

    /// <summary>
    /// Each of these four properties decodes its fixed string again on every read; the result is
    /// not cached.
    /// </summary>
    string ResolvedUrlFunName
    {
        get {
            string strName = "4j|a)!jL\\)";
            strName = StringDecoder.Decode(strName);
            return strName;
        }
    }
    string ResponseFunName
    {
        get
        {
            string strName = "4j|xa;|j";
            strName = StringDecoder.Decode(strName);
            return strName;
        }
    }
    string RedirectFunName
    {
        get
        {
            string strName = "4j?w\\j(o";
            strName = StringDecoder.Decode(strName);
            return strName;
        }
    }
    string RedirectPageName
    {
        get
        {
            string strName = "~cXw(j;|jq>|xn";
            strName = StringDecoder.Decode(strName);
            return strName;
        }
    }
}
