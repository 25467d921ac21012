/*
 * Holds EqItem control points for one owner control or for one equalizer channel. The owner
 * constructor stores the control and attaches the collection to it. The dictionary constructor
 * reads only the first entry in enumeration order, makes that key CurChannel and adds one EqItem
 * per Peq index, so three Peq values give items 0, 1 and 2.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// FiRPannel绘制用的基础数据集
    /// </summary>
    [ListBindable(false)]
    public class EqItemCollection : ItemCollection<EqItem>
    {
        Control _owner;
        #region Constructor
        public EqItemCollection(Control owner)
        {
            _owner = owner;
            Attach(owner);
        }

        /// <summary>为 list 中 (唯一) 通道的每个 Peq 建一个控点</summary>
        public EqItemCollection(ref Dictionary<string, MyEqualizer.Peq[]> list)
        {
            foreach (var kv in list)
            {
                CurChannel = kv.Key;
                for (int i = 0; i < kv.Value.Length; i++)
                    Add(new EqItem(list, kv.Key, i));
                break;
            }
        }
        #endregion
        #region Method
        public int GetIndexOfRange(EqItem item)
        {
            return 0;
        }
        #endregion
    }
}
