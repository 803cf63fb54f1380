using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>
    /// Model for a node representing a placeholder and an optional redirection.
    /// </summary>
    /// <remarks>
    /// An implementation of <see cref="ITreeTableNode2"/>, this class knows
    /// both the placeholder on the one column and the redirection on the
    /// other.
    /// </remarks>
    internal class PlaceholderNode2 : ITreeTableNode2
    {
        /// <summary>
        /// Index of column for placeholder.
        /// </summary>
        private const int COL_PLACEHOLDER   = 0;

        /// <summary>
        /// Index of column for redirection.
        /// </summary>
        private const int COL_REDIRECTION   = 1;

        /// <summary>
        /// Index of column for resolution info.
        /// </summary>
        private const int COL_RESOLUTIONINFO = 2;

        /// <summary>
        /// Model of the tree table view this node belongs to.
        /// </summary>
        private PlaceholderModel2 Model { get; set; }

        /// <summary>
        /// Name of the placeholder.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Initial redirection.
        /// </summary>
        /// <remarks>
        /// The value is given by the value currently stored in the
        /// placeholder info object. It is equal to <see cref="CurrentRedirection"/>,
        /// until <see cref="SetRedirection"/> is called.
        /// </remarks>
        private string InitialRedirection { get; set; }

        /// <summary>
        /// Redirection.
        /// </summary>
        /// <remarks>
        /// The value is given by the value currently stored in the
        /// placeholder info object. However, it can be changed by
        /// calling <see cref="SetRedirection"/>.
        /// </remarks>
        public string CurrentRedirection { get; private set; }

        /// <summary>
        /// Default resolution
        /// </summary>
        private string ResolutionWithoutRedirection { get; set; }

        /// <summary>
        /// Resolution info
        /// </summary>
        private string ResolutionInfo { get; set; }

        /// <summary>
        /// Indicates whether the resolution is non-mandatory.
        /// </summary>
        private bool Optional { get; set; }

        internal bool IsUnresolvedUnboundPlaceholder { get; private set; }

        private string _stTooltipTextFor2ndColumn = string.Empty;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="PlaceholderNode2"/>.
        /// </summary>
        /// <param name="name">
        /// The placeholder the node represents.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="model"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="name"/> is null.
        /// </exception>
        public PlaceholderNode2(PlaceholderModel2 model, string name, string redirection, string resolutionWithoutRedirection, string resolutionInfo, bool optional, bool bUnresolvedUnboundPlaceholder)
        {
            // Both arguments are checked before any field is set, so a failed call leaves no
            // half-built node.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Model       = model;

            this.Name                           = name;
            // Initial and current redirection start equal, so Changed is false until
            // SetRedirection or ResetRedirection moves CurrentRedirection. A null redirection
            // means the placeholder is not redirected.
            this.InitialRedirection             = redirection;
            this.CurrentRedirection             = redirection;
            // Kept as given, without mapping null to empty: an empty string means no library is
            // needed (see NotRequired), while null makes GetResolutionInfoText report a user
            // redirection.
            this.ResolutionWithoutRedirection	= resolutionWithoutRedirection;
            // Normalized so GetResolutionInfoText never returns null for a node without
            // redirection.
            this.ResolutionInfo                 = resolutionInfo ?? string.Empty;
            this.Optional                       = optional;
            this.IsUnresolvedUnboundPlaceholder = bUnresolvedUnboundPlaceholder;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether the redirection was changed.
        /// </summary>
        /// <value>
        /// <b>True</b> if the value of <see cref="CurrentRedirection"/> and
        /// <see cref="InitialRedirection"/> are not equal. False otherwise.
        /// </value>
        public bool Changed
        {
            // String equality compares by value, so setting the initial display name again makes
            // Changed false again.
            get { return this.CurrentRedirection != this.InitialRedirection; }
        }

        /// <summary>
        /// Indicates whether the referenced library is not necessary due to e.g. a structured placeholders.
        /// </summary>
        public bool NotRequired
        {
            // Only an exact empty string counts. A null default resolution with no redirection
            // gives an empty label instead of the not-required text.
            get { return this.CurrentRedirection == null && this.ResolutionWithoutRedirection == string.Empty; }
        }

        #endregion

        #region ITreeTableNode2 Members

        /// <seealso cref="ITreeTableNode2.ChildCount"/>
        /// <remarks>
        /// This implementation returns 0, since it does not have a child at all.
        /// </remarks>
        public int ChildCount
        {
            get { return 0; }
        }

        /// <seealso cref="ITreeTableNode2.GetChild"/>
        public ITreeTableNode GetChild(int nIndex)
        {
            // There are never children (ChildCount is 0), so every index is out of range.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <seealso cref="ITreeTableNode2.GetIndex"/>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Icon for the redirection column, built lazily by DetermineIcon and reused on later
        /// reads. SetRedirection clears it so the next read recomputes it.
        /// </summary>
        Image _image;
        /// <seealso cref="ITreeTableNode2.GetValue"/>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COL_PLACEHOLDER:
                    return this.Name;

                case COL_REDIRECTION:
                    // This must run before building the cell, because the cell takes _image as it
                    // is at this point.
                    DetermineIcon();

                    string stRedirectionText;
                    // Label precedence: not-required text, then the redirection, then the default
                    // resolution, then empty.
                    if (NotRequired)
                        stRedirectionText = Strings.NotRequired;
                    else
                        stRedirectionText = this.CurrentRedirection ?? this.ResolutionWithoutRedirection ?? string.Empty;

                    return new IconLabelTreeTableViewCellData(_image, stRedirectionText);

                case COL_RESOLUTIONINFO:
                    return this.GetResolutionInfoText();

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <seealso cref="ITreeTableNode2.HasChildren"/>
        /// <remarks>
        /// This implementation returns <b>false</b>, since it does not have
        /// a child at all.
        /// </remarks>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <seealso cref="ITreeTableNode2.IsEditable"/>
        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == COL_REDIRECTION;
        }

        /// <seealso cref="ITreeTableNode2.Parent"/>
        /// <remarks>
        /// This implementation returns <b>null</b>, since it does not have
        /// a parent.
        /// </remarks>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <seealso cref="ITreeTableNode2.SetValue"/>
        /// <exception cref="NotImplementedException">
        /// Always.
        /// </exception>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotImplementedException();
        }

        /// <seealso cref="ITreeTableNode2.SwapChildren"/>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        #endregion

        #region ITreeTableNodeTooltip2 Members

        /// <summary>
        /// Determines the actions available for this placeholder.
        /// </summary>
        /// <returns>
        /// Reset target, other versions of the current resolution or candidates.
        /// </returns>
        public PlaceholderNode2Actions GetActions()
        {
            var resultCtx = new PlaceholderNode2Actions();

            // The order matters. The second check overwrites the first, so a non-blank default
            // resolution wins over None. Without a current redirection, Reset stays null and no
            // reset is offered.
            if (this.CurrentRedirection != null && this.Optional)
            {
                resultCtx.Reset = Strings.None;
            }
            if ((this.CurrentRedirection != null) &&
                (!string.IsNullOrWhiteSpace (this.ResolutionWithoutRedirection)))
            {
                resultCtx.Reset = this.ResolutionWithoutRedirection;
            }
            
            const int COL_REDIRECITON = 1;
            // Reading through GetValue uses exactly the label shown in the column, including the
            // not-required text. As a side effect, it also runs DetermineIcon.
            var value = this.GetValue(COL_REDIRECITON) as IconLabelTreeTableViewCellData;
            if (value == null)
                return resultCtx;

            string stLibName = value.Label.ToString();
            // A non-blank label names a library whose other versions are offered. A blank label
            // means nothing is resolved, so candidates are looked up by placeholder name only.
            if (!string.IsNullOrWhiteSpace(stLibName))
            {
                CollectAllVersionsOfCurrentResolution (resultCtx, stLibName);
            }
            else
            {
                resultCtx.Candidates = APEnvironment.UnboundPlaceholderService.FindNewestCandidatesForPlaceholderUsingNameOnly (Name).ToArray();
            }

            return resultCtx;

        }

        /// <summary>
        /// Fills Title, Company and OtherVersions. OtherVersions holds the exact versions of every
        /// library with the same name and namespace (compared case-insensitively), excluding the
        /// displayed version, newest first.
        /// </summary>
        static void CollectAllVersionsOfCurrentResolution (PlaceholderNode2Actions result, string displayName)
        {
            // The set drops a version that is listed more than once among the libraries.
            var otherVersions = new System.Collections.Generic.HashSet<Version>();
            
            string lib, ns;
            AbstractVersion version;
            if (Common.ParseDisplayName (displayName, out lib, out version, out ns))
            {
                foreach (var mlib in APEnvironment.ManagedLibraryMgr.GetAllLibraries (true))
                {
                    // An exception for one library skips only that library; the rest are still
                    // collected.
                    try
                    {
                        string lib2, ns2;
                        AbstractVersion version2;
                        if  (Common.ParseDisplayName (mlib.DisplayName, out lib2, out version2, out ns2))
                        {
                            if (string.Equals(lib, lib2, StringComparison.OrdinalIgnoreCase) && string.Equals(ns, ns2, StringComparison.OrdinalIgnoreCase))
                            {
                                // Only ExactVersion can be turned into a System.Version, so any
                                // other kind of version is ignored.
                                var exactVersion = version2 as ExactVersion;
                                if (exactVersion != null)
                                {
                                    if (!AreVersionsEqual (version, version2))
                                        otherVersions.Add (exactVersion.ToVersion());
                                }
                            }            
                        }
                    }
                    catch
                    {
                    }
                }
            }


            result.Title = lib;
            result.Company = ns;
            result.OtherVersions = otherVersions.ToArray ();
            Array.Sort (result.OtherVersions);
            Array.Reverse (result.OtherVersions);
        }

        public void ResetRedirection()
        {
            // Null means no redirection, so the label and the resolution info fall back to the
            // default resolution.
            CurrentRedirection = null;
            Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        public void SetRedirection(string displayName)
        {
            // Null is rejected because it means "no redirection"; ResetRedirection covers that
            // case.
            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            CurrentRedirection = displayName;
            // Dropping the cached icon forces DetermineIcon to evaluate the new library on the
            // next read.
            _image = null;
            Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }
        #endregion

        /// <summary>
        /// Text for the resolution info column.
        /// </summary>
        /// <returns>Text to be displayed in the resolution info column.</returns>
        public string GetResolutionInfoText ()
        {
            // Without a redirection, the stored info is shown. With a redirection, a null default
            // resolution is reported as a user redirection; any other value, even empty, is
            // reported as a redirection.
            if (this.CurrentRedirection == null)
                return ResolutionInfo;
            else
            {
                if (ResolutionWithoutRedirection == null)
                    return Strings.ResolutionInfoUser;
                else
                    return Strings.ResolutionInfoRedirection;
            }
        }

        /// <summary>
        /// Indicates whether two versions are equal.
        /// </summary>
        /// <remarks>
        /// This method complements the implementation of <see cref="AbstractVersion.Equals(object)"/>.
        /// </remarks>
        static bool AreVersionsEqual (AbstractVersion v1, AbstractVersion v2)
        {
            // Both null are equal, one null is not equal, and different runtime types are never
            // equal.
            if (v1 == null)
            {
                return 
                    (v2 == null);
            }
            else if (v2 == null)
            {
                return false;
            }
            else if (v1.GetType () != v2.GetType ())
            {
                // NOTE : Should be the same object type.
                return false;
            }
                
            // Two versions of the same non-exact type count as equal without comparing their
            // content. Exact versions are compared through System.Version.
            return 
                (!(v1 is ExactVersion)) || 
                (((ExactVersion)v1).ToVersion ()) == (((ExactVersion)v2).ToVersion ());
        }



        void DetermineIcon()
        {
            // The cache is reused until SetRedirection clears it.
            if (_image != null)
                return;

            if (NotRequired)
            {
                _image = Bitmap.FromHicon(Icons.Empty.Handle);
                return;
            }
            
            // This is the same fallback as the displayed label, so the icon always belongs to the
            // text shown.
            var redirection = this.CurrentRedirection ?? this.ResolutionWithoutRedirection ?? string.Empty;
            if (string.IsNullOrEmpty(redirection))
            {
                _image = Bitmap.FromHicon (Icons.Empty.Handle);
                return;
            }

            IManagedLibraryManager mgr = APEnvironment.ManagedLibraryMgr;
            IManagedLibrary library = mgr.FindLibrary(redirection, out var repository);
            if (library == null)
            {
                // A library that is not found gets the error icon with an empty tooltip.
                AssignErrorIcon();
                return;
            }

            var icon = LibraryRepository.LibraryIconProvider.DetermineLibraryIcon(library);
            if (icon == null)
            {
                AssignErrorIcon();
                return;
            }

            _image = Bitmap.FromHicon(icon.Handle);
        }

        internal void AssignErrorIcon(string stTooltipTextFor2ndColumn="")
        {
            _image = Bitmap.FromHicon(Icons.Error.Handle);
            _stTooltipTextFor2ndColumn = stTooltipTextFor2ndColumn;
            // The change event is raised only when a tooltip is given. The calls from
            // DetermineIcon pass none, so reading a cell value never raises an event.
            if(!string.IsNullOrEmpty (stTooltipTextFor2ndColumn))
                Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        public string GetToolTipText(int nColumnIndex)
        {
            // Column 1 is the redirection column, the only one with a tooltip.
            if (1 == nColumnIndex) //REDIRECTION
                return _stTooltipTextFor2ndColumn;

            return string.Empty;
        }

    }

        /// <summary>
        /// Result of GetActions. Candidates is filled only when the redirection label is blank;
        /// Title, Company and OtherVersions only when it is not. A null Reset means no reset is
        /// offered.
        /// </summary>
        internal class PlaceholderNode2Actions
        {
            public string Reset { get; set; }
            public System.Version[] OtherVersions { get; set; }
            public string[] Candidates { get; set; }
            public string Title { get; set; }
            public string Company { get; set; }
        }

    /// <summary>
    /// Shared renderer with a private constructor: redirected nodes are bold, not-required nodes
    /// italic, all others regular.
    /// </summary>
    internal class PlaceholderNode2Renderer : IconLabelTreeTableViewRenderer
    {
        private PlaceholderNode2Renderer()
            : base(false)
        {
        }
        internal static readonly PlaceholderNode2Renderer Singleton = new PlaceholderNode2Renderer();

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (node.View == null)
            {
                throw new ArgumentNullException("node.View");
            }

            // Nodes of any other model type keep the regular style.
            var oModelNode = node.View.GetModelNode(node) as PlaceholderNode2;
            var enStyle = FontStyle.Regular;

            if (oModelNode != null)
            {
                if (oModelNode.CurrentRedirection != null)
                {
                    enStyle = FontStyle.Bold;
                }
                else if (oModelNode.NotRequired)
                {
                    enStyle = FontStyle.Italic;
                }
            }

            return (enStyle);
        }
    }
}
