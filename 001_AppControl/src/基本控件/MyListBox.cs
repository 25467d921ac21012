/*
 * Extends ListBox with a tooltip that shows the text of the item under the pointer, and with
 * custom painting of items. Each row's text is drawn in the control's ForeColor, and the selected
 * row is filled with SelectedBackGroundColor. With SelectTriangle on, painting instead draws a
 * strip and a light triangle to the left of the selected row's bounds and shifts its text to
 * TriangleSize. The painting properties are plain stored fields whose setters do not repaint. A
 * font change recomputes the row height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace AppControl.基本控件
{
    public class MyListBox : ListBox
    {
        /// <summary>
        /// Only the tooltip is created here; TriangleSize starts at 0 and SelectedBackGroundColor
        /// at Color.Empty until set.
        /// </summary>
        public MyListBox()
        {
            this.myToolTip = new ToolTip();
        }

        public TextRenderingHint TextRenderingHint
        {
            get
            {
                return this.mTextRenderingHint;
            }
            set
            {
                this.mTextRenderingHint = value;
            }
        }

        public bool SelectTriangle
        {
            get
            {
                return this.mSelectTriangle;
            }
            set
            {
                this.mSelectTriangle = value;
            }
        }

        public Color SelectedBackGroundColor
        {
            get
            {
                return this.mSelectedBackGroundColor;
            }
            set
            {
                this.mSelectedBackGroundColor = value;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // Row height follows the font with 8 pixels of padding: a font 12 pixels high gives
            // rows of 20. The height is set before base.OnFontChanged runs.
            this.ItemHeight = this.Font.Height + 8;
            base.OnFontChanged(e);
        }

        public int TriangleSize
        {
            get
            {
                return this.mTriangleSize;
            }
            set
            {
                this.mTriangleSize = value;
            }
        }

        /// <summary>
        /// Returns null for an index outside Items instead of throwing.
        /// </summary>
        private string GetStringForIndex(int idx)
        {
            if (idx >= 0 && idx < this.Items.Count)
            {
                return Convert.ToString(this.Items[idx]);
            }
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // When the pointer is not over an item, IndexFromPoint returns ListBox.NoMatches, and
            // the range check below then shows no tip.
            int num = this.IndexFromPoint(e.X, e.Y);
            // The tip is reset only when the pointer reaches a different index, so moving within
            // one row does not restart its 3-second display.
            if (num != this.MouseIndex)
            {
                this.myToolTip.Hide(this);
                this.myToolTip.Active = false;
                if (num >= 0 && num < base.Items.Count)
                {
                    // The tip is placed 15 pixels right of and below the pointer.
                    this.myToolTip.Show(base.Items[num].ToString(), this, e.X + 15, e.Y + 15, 3000);
                }
                this.myToolTip.Active = true;
                this.MouseIndex = num;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // EventArgs carries no location, so the current cursor position is converted to client
            // coordinates, and the tip is shown at the pointer itself.
            int num = this.IndexFromPoint(base.PointToClient(Control.MousePosition));
            if (num != this.MouseIndex)
            {
                this.myToolTip.Hide(this);
                this.myToolTip.Active = false;
                if (num >= 0 && num < base.Items.Count)
                {
                    this.myToolTip.Show(base.Items[num].ToString(), this, base.PointToClient(Control.MousePosition), 3000);
                }
                this.myToolTip.Active = true;
                this.MouseIndex = num;
            }
            base.OnMouseHover(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // The index is negative when there is no item to paint, as in an empty list; nothing
            // is drawn then.
            if (e.Index >= 0)
            {
                SolidBrush solidBrush = new SolidBrush(e.ForeColor);
                Rectangle rect = e.Bounds;
                using (SolidBrush solidBrush2 = new SolidBrush(this.SelectedBackGroundColor))
                {
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.TextRenderingHint = this.mTextRenderingHint;
                    e.DrawBackground();
                    if (this.mSelectTriangle)
                    {
                        if (this.SelectedIndex == e.Index)
                        {
                            // Triangle mode paints to the left of the item bounds. For bounds at X
                            // 10, Y 40 and height 20, the strip spans x 0 to 10 and the triangle
                            // has corners (0,43), (0,58) and (9,50).
                            Rectangle rect2 = new Rectangle(0, e.Bounds.Y, e.Bounds.X, e.Bounds.Height);
                            e.Graphics.FillRectangle(solidBrush2, rect2);
                            Brush brush = new SolidBrush(Color.FromArgb(250, 250, 250));
                            GraphicsPath graphicsPath = new GraphicsPath();
                            Point[] array = new Point[]
                            {
                                new Point(0, e.Bounds.Y + 3),
                                new Point(0, e.Bounds.Y + e.Bounds.Height - 2),
                                new Point(e.Bounds.X - 1, e.Bounds.Y + e.Bounds.Height / 2)
                            };
                            graphicsPath.AddPolygon(array);
                            e.Graphics.FillPath(brush, graphicsPath);
                            // Only the left edge of the text rectangle moves to TriangleSize; its
                            // width stays that of the bounds.
                            rect.X = this.mTriangleSize;
                            e.Graphics.DrawString(this.GetStringForIndex(e.Index), this.Font, new SolidBrush(this.ForeColor), rect, StringFormat.GenericDefault);
                        }
                        else
                        {
                            // Text uses the control's ForeColor rather than e.ForeColor, so
                            // selected and unselected rows share one text color.
                            e.Graphics.DrawString(this.GetStringForIndex(e.Index), this.Font, new SolidBrush(this.ForeColor), rect, StringFormat.GenericDefault);
                        }
                    }
                    else if (this.SelectedIndex == e.Index)
                    {
                        // Without triangle mode, the whole row is filled over the background that
                        // DrawBackground has already painted.
                        Rectangle rect3 = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                        e.Graphics.FillRectangle(solidBrush2, rect3);
                        e.Graphics.DrawString(this.GetStringForIndex(e.Index), this.Font, new SolidBrush(this.ForeColor), rect, StringFormat.GenericDefault);
                    }
                    else
                    {
                        e.Graphics.DrawString(this.GetStringForIndex(e.Index), this.Font, new SolidBrush(this.ForeColor), rect, StringFormat.GenericDefault);
                    }
                }
            }
        }

        private TextRenderingHint mTextRenderingHint;

        private ToolTip myToolTip;

        private bool mSelectTriangle;

        private Color mSelectedBackGroundColor;

        private int mTriangleSize;
        /// <summary>
        /// Index of the row whose tip was last handled. It starts at 0, so a change is first seen
        /// when the pointer reaches an index other than 0.
        /// </summary>
        private int MouseIndex;
    }
}
