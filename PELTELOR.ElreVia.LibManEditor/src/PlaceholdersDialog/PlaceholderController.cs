// Missing code of part 141 (library manager editor), written for this build: the logic of the placeholder dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>
    /// Lists the placeholders of the library manager object and of the libraries it references (one row per name), with the
    /// library each is redirected to or resolves to without redirection; writes the changed redirections back.
    /// </summary>
    internal class PlaceholderController : IPlaceholderViewListener
    {
        readonly IPlaceholderModelListener _view;
        PlaceholderModel2 _model;

        public PlaceholderController(IPlaceholderModelListener view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            _view = view;
        }

        public void Initialize(ILibManObject5 libManObject)
        {
            _model = new PlaceholderModel2();
            if (libManObject != null)
            {
                ILibraryResolutionContext ctx = APEnvironment.LibraryLoader.CreateResolutionContext();
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (IPlaceholderLibManItem placeholder in libManObject.GetAllLibraries(true).OfType<IPlaceholderLibManItem>())
                {
                    if (string.IsNullOrEmpty(placeholder.PlaceholderName) || !seen.Add(placeholder.PlaceholderName))
                        continue;
                    _model.AddNode(CreateNode(ctx, libManObject, placeholder));
                }
            }
            _view.SetTableModel(_model);
            _view.SetEnabled(EEditorPosition.Update, _model.Nodes.Any(node => node.IsUnresolvedUnboundPlaceholder));
        }

        PlaceholderNode2 CreateNode(ILibraryResolutionContext ctx, ILibManObject5 libManObject, IPlaceholderLibManItem placeholder)
        {
            string stName = placeholder.PlaceholderName;
            string stRedirection = libManObject.PlaceholderRedirection == null ? null : libManObject.PlaceholderRedirection.GetRedirectedPlaceholderResolution(stName);
            if (string.IsNullOrEmpty(stRedirection))
                stRedirection = null;

            string stResolution = placeholder.DefaultResolution;
            string stResolutionInfo = string.Empty;
            if (placeholder is IPlaceholderLibManItem3 && ((IPlaceholderLibManItem3)placeholder).ResolutionNotRequired)
            {
                stResolution = string.Empty;
            }
            else if (placeholder is IPlaceholderLibManItem2 && libManObject.MetaObject != null)
            {
                // Resolved as the library manager object would without its redirection (device, then default).
                bool bRedirected;
                string stResolved = LibManObject.Common.ResolvePlaceholderLibrary(ctx, libManObject.MetaObject.ProjectHandle, libManObject.MetaObject.ObjectGuid,
                    stName, placeholder.DefaultResolution, false, ((IPlaceholderLibManItem2)placeholder).ResolverGuid, out stResolutionInfo, out bRedirected);
                if (stResolved != null)
                    stResolution = stResolved;
            }

            bool bOptional = ExtendedLibManItemAttributes.CreateFromItem(placeholder).Optional;
            bool bUnresolvedUnbound = placeholder is IPlaceholderLibManItem5 && stRedirection == null && string.IsNullOrEmpty(stResolution) &&
                !(placeholder is IPlaceholderLibManItem3 && ((IPlaceholderLibManItem3)placeholder).ResolutionNotRequired);
            return new PlaceholderNode2(_model, stName, stRedirection, stResolution, stResolutionInfo, bOptional, bUnresolvedUnbound);
        }

        public void UpdateUnresolvedUnboundPlaceholder()
        {
            if (_model == null)
                return;
            foreach (PlaceholderNode2 node in _model.Nodes.Where(n => n.IsUnresolvedUnboundPlaceholder).ToList())
            {
                string stCandidate = APEnvironment.UnboundPlaceholderService.FindNewestCandidatesForPlaceholderUsingNameOnly(node.Name).FirstOrDefault();
                if (stCandidate != null)
                    node.SetRedirection(stCandidate);
                else
                    node.AssignErrorIcon(string.Format(Strings.NoCandidateForPlaceholder, node.Name));
            }
        }

        public IEnumerable<string> ApplyChanges(out DialogResult dialogResult)
        {
            List<PlaceholderNode2> changed = _model == null ? new List<PlaceholderNode2>() : _model.Nodes.Where(node => node.Changed).ToList();
            if (changed.Count > 0)
            {
                ILibManObject5 libManObject = _view.GetLibManObject(true);
                if (libManObject == null || libManObject.PlaceholderRedirection == null)
                {
                    // The object cannot be changed (e.g. no right to): the dialog stays open.
                    dialogResult = DialogResult.None;
                    return new string[0];
                }
                foreach (PlaceholderNode2 node in changed)
                    libManObject.PlaceholderRedirection.SetRedirectedPlaceholderResolution(node.Name, node.CurrentRedirection);
            }
            dialogResult = DialogResult.OK;
            return changed.Select(node => node.Name).ToList();
        }
    }
}
