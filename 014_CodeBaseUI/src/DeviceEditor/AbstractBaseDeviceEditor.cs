/*
 * Base for device and connector editors that owns a set of editor pages and passes Reload, Save
 * and Select on to them. The pages are built on the first Reload: CreateEditorPages supplies the
 * initial array, then CreatePages lets subclasses append more through AddEditorPages, so pages
 * keep creation order. Save and Select use editorPages as it stands, so a page must exist
 * (normally through an earlier Reload) before they are called.
 */
using PELTELOR.ElreVia.DeviceEditor;
using System.Collections.Generic;
using System.Linq;
using CodeBase.ThreeS.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace CodeBaseUI.DeviceEditor
{
    /// <summary>
    /// Describes an abstract device editor.
    /// </summary>
    public abstract class AbstractBaseDeviceEditor : IBaseDeviceEditor, IBaseDeviceEditor2
    {
        /// <summary>
        /// Null until the first Reload or AddEditorPages call; each add replaces it with a new,
        /// longer array.
        /// </summary>
        private ICodeBaseEditorPage[] editorPages;

        /// <summary>
        /// Gets the value indicating whether the generic editor should not be shown.
        /// </summary>
        public virtual bool HideGenericEditor
        {
            // Subclasses override this to return false when the generic editor should be shown.
            get { return true; }
        }

        /// <inheritdoc />
        public IEditorPage[] Pages
        {
            get
            {
                // Returns the stored array itself, which is null before any page exists.
                IEditorPage[] rt = editorPages;
                return rt;
            }
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method is from interface. Must be implemented.")]
        public HideParameterDelegate GetParameterFilter()
        {
            // Null means no parameter filter is supplied.
            return null;
        }

        /// <inheritdoc />
        public virtual int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            // Returning 0 reports every pair of positions as equal unless a subclass overrides
            // this.
            return 0;
        }

        /// <inheritdoc />
        public virtual void Reload()
        {
            // Pages are built only once. If AddEditorPages ran before the first Reload, the array
            // is already non-null, so CreateEditorPages and CreatePages are never called.
            if (editorPages == null)
            {
                InitializeEditorPages();
            }

            foreach (var page in editorPages)
            {
                page.Reload();
            }
        }

        /// <inheritdoc />
        public void Save(bool bCommit)
        {
            // Calls every page in creation order; bCommit is not passed on.
            foreach (var page in editorPages)
            {
                page.Save();
            }
        }

        /// <inheritdoc />
        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // The offset is cast to short before combining, so it must fit in the short range.
            long position = PositionHelperWrapper.CombinePosition(lPosition, (short)nOffset);
            // The first page in creation order that accepts the range wins; if none does, nothing
            // is selected and null is returned.
            var editorPage = editorPages.Where(page => page.CanSelect(position, nLength)).FirstOrDefault();
            if (editorPage != null)
            {
                editorPage.Select(position, nLength);
            }

            return editorPage;
        }

        /// <summary>
        /// Adds an editor page.
        /// </summary>
        /// <param name="editorPage">The editor page.</param>
        protected void AddEditorPages(ICodeBaseEditorPage editorPage)
        {
            // Copying into a list and back yields a fresh array on every call, which keeps the
            // order of adding.
            var pages = (editorPages ?? new ICodeBaseEditorPage[] { }).ToList();
            pages.Add(editorPage);

            editorPages = pages.ToArray();
        }

        /// <summary>
        /// Creates all needed editor pages.
        /// </summary>
        protected virtual void CreatePages()
        {
        }

        /// <summary>
        /// Creates the (lazy) evaluated editor pages.
        /// </summary>
        /// <returns>All lazy evaluated editor pages.</returns>
        protected virtual IEnumerable<ICodeBaseEditorPage> CreateEditorPages()
        {
            return Enumerable.Empty<ICodeBaseEditorPage>();
        }

        private void InitializeEditorPages()
        {
            // The lazy pages come first, and CreatePages then appends its pages after them.
            editorPages = CreateEditorPages().ToArray();

            CreatePages();
        }
    }
}
