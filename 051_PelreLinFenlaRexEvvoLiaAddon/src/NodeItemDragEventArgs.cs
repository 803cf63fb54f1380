using System;
using PELTELOR.ElreVia.ToolBox;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// 支持拖拽自定义数据事件参数
    /// </summary>
    public class NodeItemDragEventArgs : EventArgs
    {
        /// <summary>
        /// 支持拖拽自定义数据事件参数构造函数
        /// </summary>
        /// <param name="mData">拖拽数据</param>
        /// <param name="mFormat">拖拽数据格式</param>
        public NodeItemDragEventArgs(IToolBoxItem mData, string mFormat)
        {
            // The event keeps both values as given; neither is checked for null.
            this.Data = mData;
            this.DataFormat = mFormat;
        }

        /// <summary>
        /// 拖拽数据
        /// </summary>
        public IToolBoxItem Data { get; }

        /// <summary>
        /// 拖拽数据格式
        /// </summary>
        public string DataFormat { get; }
    }
}
