using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ALDARIO.Configurator.Interfaces.ProjectExport
{
    /// <summary>
    /// Each full level includes its sub-node bit: Warning is 0x3 and Error is 0xC. Testing for
    /// WarningSubNode therefore also matches Warning, and testing for ErrorSubNode also matches
    /// Error. Because Ok is 0, HasFlag(Ok) is true for every value, so compare with equality
    /// instead.
    /// </summary>
    [System.Flags]
    public enum ValidationStatus
    {
        Ok = 0x0,
        WarningSubNode = 0x1,
        /// <summary>
        /// A node that has its own warning also carries the bit that marks warnings below it, so
        /// one flag test covers the whole subtree.
        /// </summary>
        Warning = 0x2 | WarningSubNode,
        ErrorSubNode = 0x4,
        /// <summary>
        /// OR-ing child statuses into a parent keeps every bit. For example, Warning | Error gives
        /// 0xF, so the parent shows both kinds of problem.
        /// </summary>
        Error = 0x8 | ErrorSubNode
    }

    /// <summary>
    /// This is one node of the generation preview tree. Parent and Children link the nodes, and
    /// Status summarises the node's health using the bit rules of ValidationStatus.
    /// </summary>
    public interface IPreviewItemViewModel : INotifyPropertyChanged
    {
        /// <summary>Initializes everything. Note that constructors should be cheap from a performance perspective. 
        /// Expensive initialization should wait until this method is called, which is after the parent has been determined</summary>
        /// <param name="projectGeneratorSettings"></param>
        void Create(IProjectGenerationPreviewViewModel projectGeneratorSettings);

        /// <summary>Node above in tree</summary>
        IPreviewItemViewModel Parent { get; }

        /// <summary>Children that can be accessed from this node</summary>
        IEnumerable<IPreviewItemViewModel> Children { get; }

        /// <summary>Returns true if this node has children</summary>
        bool HasChildren { get; }

        /// <summary>Returns the name of the object that is being created.</summary>
        string ObjectName { get; set; }

        /// <summary>Determines if the property <see cref="ObjectName"/> is editable by the user.</summary>
        bool IsObjectNameEditable { get; }

        /// <summary>Detailed feedback on how well the item is doing during the generation but could have had a problem</summary>
        string StatusText { get; }      

        /// <summary>Name of the item that is being used as source</summary>
        string SourceItemName { get; }

        /// <summary>True if item should be created. A null value can be used to indicate to the user that a structure is missing, 
        /// but on an intermediate node.</summary>
        Nullable<bool> ShouldCreate { get; set; }

        /// <summary>Icon for this item</summary>
        BitmapSource Icon { get; }

        /// <summary>Element that can be presented to the user in order to specify options</summary>
        FrameworkElement OptionEditor { get; }

        /// <summary>True if an option editor exists</summary>
        bool HasOptionEditor { get; }

        /// <summary>
        /// Returns true if this item can be disabled by the user
        /// </summary>
        bool CanBeDisabledByUser { get; }

        /// <summary>
        /// The unique guid of the object which will be created from this instance
        /// </summary>
        Guid GeneratedObjectGuid { get; }

        /// <summary>Describes the overall health of this item</summary>
        ValidationStatus Status { get; }

        /// <summary>
        /// Additional description of the project item, which helps to distigush items with same names 
        /// </summary>
        string ProjectItemDisplay { get; }

        /// <summary>Whenever the user has made changes to the options, commit those changes to the underlying data model</summary>
        void CommitOptions();

        /// <summary>Whenever the user has made changes to the options and canceled out of that, this method is called. Or 
        /// if an error has occured and we want to return undo the changes</summary>
        void RevertOptions();
    }
}
