namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Dia device node information
    /// </summary>
    public interface IDiaDeviceNodeInfo
    {
        /// <summary>
        /// Can device be removed by user
        /// </summary>
        bool CanRemoveByUser { get; }

        /// <summary>
        /// Can device be added by user
        /// </summary>
        bool CanAddByUser { get; }

        /// <summary>
        /// Can copy paste operation applied 
        /// </summary>
        bool CanCopyPaste { get; }

        /// <summary>
        /// Slot Index
        /// </summary>
        int SlotIndex { get; }

        /// <summary>
        /// SlotIndex can be change
        /// </summary>
        bool SlotIndexCanChange { get; }

        /// <summary>
        /// Support Rack
        /// </summary>
        bool CanReConnect { get; }

        /// <summary>
        /// indicate if this node should be hided from HW config editor
        /// </summary>
        bool HideInHWEditor { get; }

        /// <summary>
        /// Indicates if sub nodes' parent should be controller in HW config editor
        /// </summary>
        /// <remarks>
        /// In HW config editor, sub nodes will be displayed in an independent tree
        /// which is parallel to that of controller. However some nodes can be been added
        /// to coupler in nw editor, like safety slave, so in HW editor its parent should 
        /// be controller.
        /// </remarks>
        bool ChildrenParentIsControllerInHWEditor { get; }

        /// <summary>
        /// Clone the node info
        /// </summary>
        /// <returns></returns>
        IDiaDeviceNodeInfo Clone();
    }
}
