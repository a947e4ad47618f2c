using System.Drawing;
using System.Windows.Forms;

namespace Admin.Gui.Wizard
{
    /// <summary>
    /// Welcome / finish style page: the image as a strip on the left, the title at the top
    /// right; child controls go to the right of the strip.
    /// </summary>
    public class InfoContainer : UserControl
    {
        private Image _image;
        private string _pageTitle;

        public InfoContainer()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_image != null)
                e.Graphics.DrawImage(_image, new Rectangle(0, 0, 164, Height));
            using (Font title = new Font("Verdana", 12F, FontStyle.Bold))
                e.Graphics.DrawString(_pageTitle, title, SystemBrushes.ControlText,
                    new RectangleF(172, 12, Width - 180, 40));
        }
    }

    /// <summary>
    /// An InfoContainer that also shows PageText under the title.
    /// </summary>
    public class InfoPage : InfoContainer
    {
        private string _pageText;

        public string PageText
        {
            get { return _pageText; }
            set { _pageText = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(_pageText, Font, SystemBrushes.ControlText,
                new RectangleF(172, 56, Width - 180, Height - 64));
        }
    }
}
