/*
 * A list of control points that handles hit testing, selection and dragging. GetObjectAtPoint
 * picks the topmost hit and makes it the only selected point. MoveItem drags a point by its
 * centre, and remembers where it started only when the drag switches to that point; CancelMove
 * puts it back there. Focused marks the point being dragged, and it is cleared on a left-button
 * release once a derived collection has called Attach.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 控点集合的公共部分: 命中测试、选中项与拖动 (Focused 为正在拖动的控点)。
    /// </summary>
    public class ItemCollection<T> : List<T> where T : IItem
    {
        /// <summary>集合本身 (按序号访问控点)</summary>
        public List<T> Items { get { return this; } }

        /// <summary>正在拖动的控点, 没有时为 null</summary>
        public T Focused { get; private set; }

        /// <summary>锁定控点: 宿主据此不再拖动</summary>
        public bool LockControlPoint { get; set; }

        public bool Visible { get; set; } = true;

        public string CurChannel { get; set; }

        /// <summary>
        /// A new list is built on every read, so changing it does not change the selection.
        /// </summary>
        public List<T> SelectedObjects { get { return this.Where(i => i.Selected).ToList(); } }

        public T SelectedItem { get { return this.FirstOrDefault(i => i.Selected); } }

        /// <summary>
        /// 点下的控点 (后加入的在上层), 没有时为 null。命中的控点成为选中项, 其余选中项取消选中。
        /// </summary>
        public IItem GetObjectAtPoint(Point p)
        {
            T hit = null;
            // The search runs from the end, so where points overlap the one added later wins.
            for (int i = Count - 1; i >= 0 && hit == null; i--)
                if (this[i].HitTest(p)) hit = this[i];
            foreach (T item in this)
                if (item.Selected != ReferenceEquals(item, hit) && item.State != ItemState.Hidden)
                    item.Selected = ReferenceEquals(item, hit);
            return hit;
        }

        /// <summary>宿主控件松开左键时结束拖动</summary>
        protected void Attach(Control owner)
        {
            if (owner != null)
                owner.MouseUp += (s, e) => { if (e.Button == MouseButtons.Left) Focused = null; };
        }

        /// <summary>开始或继续拖动: 记下拖动前的位置, 把控点中心移到 p</summary>
        public void MoveItem(T item, Point p, bool isEq)
        {
            if (item == null) return;
            // PreRect is taken only when the drag moves to a new point, so repeated calls during
            // one drag keep the original position.
            if (!ReferenceEquals(Focused, item))
            {
                Focused = item;
                item.PreRect = item.Rect.IsEmpty ? (RectangleF)item.Bounds : item.Rect;
            }
            var r = item.Rect.IsEmpty ? (RectangleF)item.Bounds : item.Rect;
            // Unlike IItem.Move, this does not clamp the point to an area and does not update its
            // frequency.
            item.Rect = new RectangleF(p.X - r.Width / 2f, p.Y - r.Height / 2f, r.Width, r.Height);
            item.Location = Point.Round(item.Rect.Location);
        }

        /// <summary>取消拖动, 控点回到拖动前的位置</summary>
        public void CancelMove()
        {
            // Without an active drag there is nothing to restore.
            if (Focused == null) return;
            Focused.Rect = Focused.PreRect;
            Focused.Location = Point.Round(Focused.PreRect.Location);
            Focused = null;
        }
    }
}
