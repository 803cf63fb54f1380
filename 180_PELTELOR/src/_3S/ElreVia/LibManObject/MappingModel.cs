/*
 * Tree table model that mirrors the managed library manager's mapping table as a flat list of
 * source-to-target rows. Each edit updates the manager first and then replaces the affected row
 * with a new node, because a node's source and target cannot be changed after construction. Every
 * edit ends by re-sorting and making sure an empty row stays at the bottom for entering a new
 * mapping.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Controls.Controls;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// The model for the source library editor.
    /// </summary>
    class MappingModel : AbstractTreeTableModel
    {
        #region Columns
        /// <summary>
        /// Column indices used by the nodes to pick the source or target value; they must match the
        /// order in which the constructor adds the columns.
        /// </summary>
        public const int COLIDX_SOURCE = 0;
        public const int COLIDX_TARGET = 1;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingModel"></see> class.
        /// </summary>
        public MappingModel()
        {
            // Get some external ressources first.
            string stSelectLibrary = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectLibrary");
            string stLibrarySelectionFilter2 = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibrarySelectionFilter2");

            // Add the columns.
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SourceLibrary"), HorizontalAlignment.Left, new SourceLibraryLabelTreeTableViewRenderer(), new FileTreeTableViewEditor(stLibrarySelectionFilter2, stSelectLibrary), true);
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetLibrary"), HorizontalAlignment.Left, new TargetLibaryLabelTreeTableViewRenderer(), new TargetLibraryLabelTreeTableViewEditor(), true);

            // Builds one row per stored mapping source together with its current target, which may
            // be null.
            string[] sourceNames = ManagedLibraryManager.Singleton.GetLibraryMappingSources();
            Debug.Assert(sourceNames != null);
            foreach (string sourceName in sourceNames)
            {
                string target;
                ManagedLibraryManager.Singleton.GetLibraryMappingTarget(sourceName, out target);

                MappingNode node = new MappingNode(this, sourceName, target);
                UnderlyingModel.AddRootNode(node);
            }

            SortAndEnsureEmptyLine();
        }

        /// <summary>
        /// Removes the old mapping and its row, then re-adds both under the new name only if it is
        /// not blank, so setting a source to whitespace deletes that mapping.
        /// </summary>
        public void SetMappingSource(MappingNode node, string stSource)
        {
            // Remove.
            ManagedLibraryManager.Singleton.RemoveLibraryMappingTarget(node.Source);
            UnderlyingModel.RemoveRootNode(node);

            // Add.
            if (stSource.Trim().Length > 0)
            {
                ManagedLibraryManager.Singleton.SetLibraryMappingTarget(stSource, node.Target);
                UnderlyingModel.AddRootNode(new MappingNode(this, stSource, node.Target));
            }
            
            SortAndEnsureEmptyLine();
        }

        /// <summary>
        /// The manager is told about a target only when the row has a non-blank source, but the row
        /// is replaced either way, so even the empty line shows the chosen target.
        /// </summary>
        public void SetMappingTarget(MappingNode node, string stTarget)
        {
            // Set.
            if (node.Source.Trim().Length > 0)
            {
                ManagedLibraryManager.Singleton.SetLibraryMappingTarget(node.Source, stTarget);
            }

            // Update.
            UnderlyingModel.RemoveRootNode(node);
            UnderlyingModel.AddRootNode(new MappingNode(this, node.Source, stTarget));

            SortAndEnsureEmptyLine();
        }

        /// <summary>
        /// Throws on a null array; each node's mapping leaves the manager and its row leaves the
        /// model, and sorting runs once after the whole batch.
        /// </summary>
        public void RemoveMappings(MappingNode[] nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");

            foreach (MappingNode node in nodes)
            {
                ManagedLibraryManager.Singleton.RemoveLibraryMappingTarget(node.Source);
                UnderlyingModel.RemoveRootNode(node);
            }

            SortAndEnsureEmptyLine();
        }

        /// <summary>
        /// Sorting puts empty sources last, so only the final row needs checking: an empty row is
        /// appended when there are no rows or the last source is not blank. E.g. rows 'b', '', 'a'
        /// sort to 'a', 'b', '' and nothing is added.
        /// </summary>
        private void SortAndEnsureEmptyLine()
        {
            // Make sure the last node is not empty.
            base.Sort(Sentinel, true, Comparer.Singleton);
            if (UnderlyingModel.Sentinel.ChildCount == 0 || ((MappingNode)UnderlyingModel.Sentinel.GetChild(UnderlyingModel.Sentinel.ChildCount - 1)).Source.Trim().Length > 0)
            {
                UnderlyingModel.AddRootNode(new MappingNode(this, string.Empty, string.Empty));
            }
        }

        class Comparer : IComparer
        {
            /// <summary>
            /// One shared stateless instance is passed to every sort.
            /// </summary>
            public static readonly IComparer Singleton = new Comparer();

            public Comparer()
            {
            }

            #region IComparer Member
            /// <summary>
            /// Compares the two specified objects
            /// </summary>
            /// <param name="x">The first object.</param>
            /// <param name="y">The second object.</param>
            /// <returns>an integer value indicating the relative order
            /// of the two objects</returns>
            public int Compare(object x, object y)
            {
                MappingNode nodeX = (MappingNode)x;
                MappingNode nodeY = (MappingNode)y;

                // Identical sources tie; otherwise an empty source sorts after every other source,
                // and the rest compare by ordinal value ignoring case, so 'Lib' and 'lib' also
                // tie.
                if (nodeX.Source == nodeY.Source)
                    return 0;
                else if (nodeX.Source.Length == 0)
                    return 1;
                else if (nodeY.Source.Length == 0)
                    return -1;
                return string.Compare(nodeX.Source, nodeY.Source, StringComparison.OrdinalIgnoreCase);
            }
            #endregion
        }
    }
}
