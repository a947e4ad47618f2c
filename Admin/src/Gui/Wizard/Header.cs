/*
 * Paints a wizard page banner itself: the image, when set, is right-aligned and vertically
 * centred, the bold title sits top left, the description wraps in the space left of the image, and
 * an etched line marks the bottom edge. Every property setter invalidates, so a change shows on
 * the next paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Admin.Gui.Wizard
{
    /// <summary>
    /// Banner at the top of a WizardPage: bold title, description below it, image on the right.
    /// </summary>
    public class Header : UserControl
    {
        private string _title;
        private string _description;
        private Image _image;

        public Header()
        {
            // ResizeRedraw repaints the whole control on resize, which the layout needs because it
            // depends on Width and Height.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; Invalidate(); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; Invalidate(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int right = Width - 8;
            if (_image != null)
            {
                // For example Width 500 and a 48-pixel image give right = 492 - 56 = 436: the
                // image is drawn at x 444 and the description box spans 24 to 436.
                right -= _image.Width + 8;
                e.Graphics.DrawImage(_image, right + 8, (Height - _image.Height) / 2);
            }
            using (Font bold = new Font(Font, FontStyle.Bold))
                e.Graphics.DrawString(_title, bold, SystemBrushes.ControlText, 8, 8);
            e.Graphics.DrawString(_description, Font, SystemBrushes.ControlText,
                new RectangleF(24, 26, right - 24, Height - 28));
            ControlPaint.DrawBorder3D(e.Graphics, 0, Height - 2, Width, 2, Border3DStyle.Etched, Border3DSide.Top);
        }
    }
}
