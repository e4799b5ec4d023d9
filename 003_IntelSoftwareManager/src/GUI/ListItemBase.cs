/*
 * A WinForms base control for list entries that tracks selected, hover and read flags and calls
 * the virtual UpdateView whenever one of them changes, so subclasses redraw from those flags.
 * Subclasses wire their panels' paint, mouse-enter, mouse-leave and click events to the protected
 * handlers, and a click toggles selection and then raises OnSelectedByMouse. OnReadStatusChanged
 * fires only through InvokeOnReadStatusChanged, not from the Readed setter.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Intel.SoftwareManager.GUI
{
    public class ListItemBase : UserControl
    {
        public delegate void SelectedByMouse(object sender);
        public delegate void ReadStatusChanged(object sender);

        private System.ComponentModel.IContainer components;

        public event SelectedByMouse OnSelectedByMouse;

        public void InvokeOnSelectedByMouse()
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call can't cause a null invocation.
            SelectedByMouse e = OnSelectedByMouse;
            if (e != null)
            {
                e(this);
            }
        }

        public event ReadStatusChanged OnReadStatusChanged;

        public void InvokeOnReadStatusChanged()
        {
            ReadStatusChanged e = OnReadStatusChanged;
            if (e != null)
            {
                e(this);
            }
        }

        protected bool _isSelected;
        protected bool _isHover;
        protected bool _isReaded;

        public ListItemBase()
        {
            InitializeComponent();
            _isSelected = false;
            _isHover = false;
            _isReaded = false;
        }

        public bool Selected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // Selecting or deselecting clears hover, so a selected item doesn't show the
                    // hover look; the mouse-enter handler also ignores selected items.
                    _isHover = false;
                    UpdateView();
                }
            }
        }

        public bool Readed
        {
            get { return _isReaded; }
            set
            {
                if (_isReaded != value)
                {
                    _isReaded = value;
                    UpdateView();
                }
            }
        }

        protected virtual void UpdateView() { }

        protected void PanelEx1PaintB(object sender, PaintEventArgs e)
        {
            Pen p = new Pen(Intel.SoftwareManager.GUI.Controls.Palette.BorderColor);
            Rectangle r = ((Panel)sender).ClientRectangle;
            // DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps the right
            // and bottom border lines inside the panel.
            r.Width -= 1;
            r.Height -= 1;
            e.Graphics.DrawRectangle(p, r);
            p.Dispose();
        }

        protected void TableLayoutPanelHeaderMouseEnterB(object sender, System.EventArgs e)
        {
            if (!_isHover && !_isSelected)
            {
                _isHover = true;
                UpdateView();
            }
        }

        protected void TableLayoutPanelHeaderMouseLeaveB(object sender, System.EventArgs e)
        {
            if (_isHover && !this.IsDisposed)
            {
                // MouseLeave can fire when the cursor moves onto a child control, so hover is
                // cleared only once the cursor is outside this control's bounds.
                if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
                {
                    _isHover = false;
                    UpdateView();
                }
            }
        }

        protected void TableLayoutPanelHeaderClickB(object sender, System.EventArgs e)
        {
            // Selection changes before the event is raised, so handlers read the new Selected
            // value.
            Selected = !Selected;
            InvokeOnSelectedByMouse();
        }

        public virtual void SetDescriptionPanelHeight(int newHeight) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Margin = new Padding(0, 0, 3, 1);
            this.Name = "ListItemBase";
            this.Size = new Size(480, 196);
            this.ResumeLayout(false);
        }
    }
}
