/*
 * Groups the compare nodes of one file limit under a titled node and lets a whole file limit be
 * copied from one side to the other. Accepting a replacement hands the replacement's file limit to
 * the parent file-limit content provider, reached through this node's provider. As an
 * IAcceptSingleChecker it allows single acceptance only when both sides lie below file-limit roots
 * of the same limit type.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    internal sealed class FileLimitRootDiffNode : TitledDiffNode, IDiffGenericNodeWithReplacableChildren, IAcceptSingleChecker, IDiffGenericNodeWithProvider
    {
        #region Private fields

        private IFileLimit _fileLimit;
        private IDiffGenericContentProviderBase _provider;

        #endregion

        internal FileLimitRootDiffNode(IDiffGenericContentProviderBase provider, IFileLimit fileLimit)
            :base(Strings.CompareLimit_Text, null)
        {
            _fileLimit = fileLimit;
            _provider = provider;
        }

        #region Implements IDiffGenericNodeWithReplacableChildren

        /// <summary>
        /// Uses only the first replacement and expects at least one. If any lookup step fails
        /// (replacement type, snippet provider, parent file-limit provider), the method ends
        /// silently.
        /// </summary>
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            System.Collections.IEnumerator enumerator = replacements.GetEnumerator();
            enumerator.MoveNext();
            FileLimitRootDiffNode fileLimitFileLimitRootDiffNode = ((IDiffGenericChildReplacement)enumerator.Current).Replacement as FileLimitRootDiffNode;

            if (fileLimitFileLimitRootDiffNode != null)
            {
                IDiffGenericSnippetProvider snippetProvider = _provider as IDiffGenericSnippetProvider;
                if (snippetProvider != null)
                {
                    IFileLimitDiffGenericContentProvider fileLimitProvider = snippetProvider.Parent as IFileLimitDiffGenericContentProvider;
                    if (fileLimitProvider != null)
                    {
                        fileLimitProvider.SetFileLimit(modifiableObject, fileLimitFileLimitRootDiffNode._fileLimit);
                    }
                }
            }
        }

        #endregion

        #region Implements IAcceptSingleChecker

        /// <summary>
        /// Does not use this instance. It finds the nearest checker ancestor of each node, skipping
        /// the immediate parent, and compares their file limit Type values. It returns false if
        /// either side has no FileLimitRootDiffNode there.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericViewer viewer, IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            FileLimitRootDiffNode left = NodeUtilities.GetAcceptSingleCheckerParent(nodeLeft, viewer, true) as FileLimitRootDiffNode;
            FileLimitRootDiffNode right = NodeUtilities.GetAcceptSingleCheckerParent(nodeRight, viewer, false) as FileLimitRootDiffNode;

            if (left != null && right != null)
                return left._fileLimit.Type.Equals(right._fileLimit.Type);

            return false;
        }
        #endregion

        #region Implements IDiffGenericNodeWithProvider

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        #endregion
    }
}
