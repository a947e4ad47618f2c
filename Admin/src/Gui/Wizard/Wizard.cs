using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Admin.Gui.Wizard
{
    /// <summary>
    /// Shows one of its Pages at a time above a Back / Next / Cancel bar. Next and Back raise the
    /// current page's CloseFromNext / CloseFromBack with the neighbouring page and go where the
    /// handler leaves e.Page. Finish closes the form with OK, Cancel with Cancel.
    /// </summary>
    public class Wizard : UserControl
    {
        private List<WizardPage> _pages = new List<WizardPage>();
        private WizardPage _page;
        private FlowLayoutPanel _buttons = new FlowLayoutPanel();
        private Button _btnBack = new Button();
        private Button _btnNext = new Button();
        private Button _btnCancel = new Button();

        public Wizard()
        {
            _buttons.Dock = DockStyle.Bottom;
            _buttons.Height = 48;
            _buttons.FlowDirection = FlowDirection.RightToLeft;
            _buttons.Padding = new Padding(8, 12, 8, 8);
            _btnCancel.Text = "Cancel";
            _btnNext.Text = "Next >";
            _btnBack.Text = "< Back";
            _btnCancel.Click += new EventHandler(_btnCancel_Click);
            _btnNext.Click += new EventHandler(_btnNext_Click);
            _btnBack.Click += new EventHandler(_btnBack_Click);
            _buttons.Controls.AddRange(new Control[] { _btnCancel, _btnNext, _btnBack });
            Controls.Add(_buttons);
        }

        public List<WizardPage> Pages
        {
            get { return _pages; }
        }

        public bool BackEnabled
        {
            get { return _btnBack.Enabled; }
            set { _btnBack.Enabled = value; }
        }

        public bool CancelEnabled
        {
            get { return _btnCancel.Enabled; }
            set { _btnCancel.Enabled = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Docked last, so the pages filling the rest never cover the button bar.
            _buttons.SendToBack();
            if (_pages.Count > 0)
                ActivatePage(_pages[0]);
        }

        private void ActivatePage(WizardPage page)
        {
            _page = page;
            foreach (Control c in Controls)
            {
                if (c is WizardPage)
                    c.Visible = c == page;
            }
            int index = _pages.IndexOf(page);
            _btnBack.Enabled = index > 0;
            _btnNext.Text = IsFinish(page) ? "Finish" : "Next >";
        }

        private bool IsFinish(WizardPage page)
        {
            return page.IsFinishPage || _pages.IndexOf(page) == _pages.Count - 1;
        }

        private void _btnNext_Click(object sender, EventArgs ev)
        {
            // On the finish page there is no next page: a handler that leaves e.Page null lets
            // the wizard finish.
            int index = _pages.IndexOf(_page);
            PageEventArgs e = new PageEventArgs(IsFinish(_page) ? null : _pages[index + 1]);
            _page.OnCloseFromNext(e);
            if (e.Page == null)
            {
                CloseForm(DialogResult.OK);
            }
            else if (e.Page != _page)
            {
                ActivatePage(e.Page);
                e.Page.OnShowFromNext(EventArgs.Empty);
            }
        }

        private void _btnBack_Click(object sender, EventArgs ev)
        {
            int index = _pages.IndexOf(_page);
            if (index <= 0)
                return;
            PageEventArgs e = new PageEventArgs(_pages[index - 1]);
            _page.OnCloseFromBack(e);
            if (e.Page != _page)
                ActivatePage(e.Page);
        }

        private void _btnCancel_Click(object sender, EventArgs ev)
        {
            CloseForm(DialogResult.Cancel);
        }

        private void CloseForm(DialogResult result)
        {
            Form f = FindForm();
            f.DialogResult = result;
            // A modal form closes when its DialogResult is set.
            if (!f.Modal)
                f.Close();
        }
    }
}
