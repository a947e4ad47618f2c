using System;
using System.Windows.Forms;

namespace Admin.Gui.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>
    /// Page holds where the wizard goes next: the neighbouring page when raised, a handler may
    /// send the user elsewhere, or keep them on the page by setting it to the page being left.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        private WizardPage _page;

        public PageEventArgs(WizardPage page)
        {
            _page = page;
        }

        public WizardPage Page
        {
            get { return _page; }
            set { _page = value; }
        }
    }

    /// <summary>
    /// One step of the Wizard. The finish page (or the last page) turns Next into Finish.
    /// </summary>
    public class WizardPage : Panel
    {
        private bool _isFinishPage;

        public bool IsFinishPage
        {
            get { return _isFinishPage; }
            set { _isFinishPage = value; }
        }

        public event PageEventHandler CloseFromNext;
        public event PageEventHandler CloseFromBack;
        public event EventHandler ShowFromNext;

        internal void OnCloseFromNext(PageEventArgs e)
        {
            if (CloseFromNext != null)
                CloseFromNext(this, e);
        }

        internal void OnCloseFromBack(PageEventArgs e)
        {
            if (CloseFromBack != null)
                CloseFromBack(this, e);
        }

        internal void OnShowFromNext(EventArgs e)
        {
            if (ShowFromNext != null)
                ShowFromNext(this, e);
        }
    }
}
