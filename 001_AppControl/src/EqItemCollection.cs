using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// FiRPannel绘制用的基础数据集
    /// </summary>
    [ListBindable(false)]
    public class EqItemCollection : List<EqItem>
    {
        Control _owner;
        #region Constructor
        /// <summary>
        /// The owner control is stored so that the collection is tied to the control that created
        /// it.
        /// </summary>
        public EqItemCollection(Control owner)
        {
            _owner = owner;
        }
        #endregion
        #region Method
        /// <summary>
        /// Always returns 0, whatever item is passed in.
        /// </summary>
        public int GetIndexOfRange(EqItem item)
        {
            return 0;
        }
        #endregion
    }
}
