/*
 * Carries per-device node flags that govern editing and display: whether the user may add, remove,
 * copy or reconnect a node, whether its slot index may change, and whether it is hidden in the
 * hardware editor or project tree. The constructor sets defaults, and Clone makes a shallow copy
 * that is fully independent because every member is a value type.
 */
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class DiaDeviceNodeInfo : IDiaDeviceNodeInfo
    {
        public bool CanRemoveByUser
        {
            get; set;
        }

        public bool CanAddByUser
        {
            get; set;
        }

        /// <summary>
        /// 给所有设备设置可复制粘贴属性，为了后续扩展用
        /// </summary>
        public bool CanCopyPaste
        {
            get; set;
        }

        public int SlotIndex
        {
            get; set;
        }

        public bool SlotIndexCanChange
        {
            get; set;
        }

        public bool CanReConnect
        {
            get; set;
        }

        public bool HideInHWEditor
        {
            get; set;
        }

        public bool ChildrenParentIsControllerInHWEditor
        {
            get; set;
        }

        /// <summary>
        /// 是否在设备树中隐藏子节点
        /// </summary>
        public bool HideInProjectTree
        {
            get;
            set;
        }

        public DiaDeviceNodeInfo()
        {
            this.CanRemoveByUser = true;
            this.CanAddByUser = true;
            this.CanCopyPaste = true;
            // SlotIndex starts at -1 rather than 0. The other defaults allow every user action and
            // hide nothing.
            this.SlotIndex = -1;
            this.SlotIndexCanChange = true;
            this.CanReConnect = true;
            this.HideInHWEditor = false;
            this.ChildrenParentIsControllerInHWEditor = false;
            this.HideInProjectTree = false;
        }

        public IDiaDeviceNodeInfo Clone()
        {
            return MemberwiseClone() as IDiaDeviceNodeInfo;
        }
    }
}
