/*
 * Builds, for one project handle and object, an index of precompile contexts and library
 * dependency trees that the input assistant uses to turn type names into signatures. The
 * constructor wraps each context from the language model manager in an IAPreCompileContext and
 * indexes contexts by upper-cased library path. It then builds one LibraryScope tree per library
 * manager item, and each tree recursively walks the item's dependencies. FindSignature unwraps
 * pointer and array types down to a user-defined type. Dotted names descend through LibraryScope
 * namespaces, while plain names search the calling context, then the other contexts or the library
 * tree. Project handles, variables, sub-signatures, resolved paths, dependencies and structured
 * views are memoized in dictionaries that live as long as this object.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Precompile;
using PELTELOR.ElreVia.ObjectGuids;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects.XmlObjectSerializer;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.PlaceHolders;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Pairs a precompile context with a namespace and a qualified-only flag. The one-argument
    /// constructor leaves Namespace null and QualifiedOnly false.
    /// </summary>
    public class IAPreCompileContext
    {
        #region Fields
        private IPreCompileContext _pcc;
        private string _stNamespace;
        private bool _bQualifiedOnly;
        #endregion

        #region Constructors
        public IAPreCompileContext(IPreCompileContext pcc, string stNamespace, bool bQualifiedOnly)
        {
            _pcc = pcc;
            _stNamespace = stNamespace;
            _bQualifiedOnly = bQualifiedOnly;
        }

        public IAPreCompileContext(IPreCompileContext pcc)
        {
            _pcc = pcc;
        }
        #endregion

        #region Properties
        public IPreCompileContext PCC
        {
            get { return _pcc; }
        }

        public string Namespace
        {
            get { return _stNamespace; }
        }

        public bool QualifiedOnly
        {
            get { return _bQualifiedOnly; }
        }
        #endregion
    }

    /// <summary>
    /// One node of a library dependency tree: the precompile context of a library plus scopes for
    /// the dependencies that have their own context.
    /// </summary>
    public class LibraryScope
    {
        #region Fields
        private IPreCompileContext _pcc;
        private InputAssistantScope _iaScope;
        private string _stNamespace = string.Empty;
        private string _stLibraryPath = string.Empty;
        /// <summary>
        /// Holds child scopes in dependency order. Only children whose PCC is non-null are added,
        /// so every entry can be searched.
        /// </summary>
        private LList<LibraryScope> _alLibs = new LList<LibraryScope>();
        #endregion

        #region Constructors
        /// <summary>
        /// htRecursionCheck is shared by the whole recursion under one root. A library path seen
        /// before makes this scope return early with a null PCC and no children, so its parent
        /// drops it. Cycles therefore end, and a shared dependency appears only once per tree.
        /// Example: if A depends on B and C, and both depend on D, D is built under B; the D
        /// reached through C finds its path already recorded and is discarded.
        /// </summary>
        public LibraryScope(ILibManItem libManItem, InputAssistantScope iaScope, LDictionary<string, object> htRecursionCheck)
        {
            _iaScope = iaScope;
            _stNamespace = libManItem.Namespace.ToUpperInvariant();
            _stLibraryPath = _iaScope.GetLibraryPath(libManItem);

            if (htRecursionCheck.ContainsKey(_stLibraryPath))
            {
                return;
            }
            htRecursionCheck.Add(_stLibraryPath, null);

            // Stays null when no precompile context has this upper-cased library path, which makes
            // the scope unusable and leads callers to discard it.
            _pcc = iaScope.GetPCCByLibraryPath(_stLibraryPath);

            ILibManItem[] depends = iaScope.GetDependencies(libManItem);
            foreach (ILibManItem libItem in depends)
            {
                // Only dependencies that implement IExtendedLibManItemAttributes2 and have a
                // non-empty namespace are followed.
                IExtendedLibManItemAttributes2 extAttrbs = libItem as IExtendedLibManItemAttributes2;
                if (extAttrbs != null && !string.IsNullOrEmpty(libItem.Namespace))
                {
                    LibraryScope lib = new LibraryScope(libItem, _iaScope, htRecursionCheck);
                    if (lib.PCC != null)
                    {
                        _alLibs.Add(lib);
                    }
                }
            }
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Searches depth first: this library's own context first, then each child subtree in
        /// order, and the first hit wins. pccFound is set to the context that held the signature,
        /// or left null on a miss. A scope without a context returns null at once.
        /// </summary>
        public ISignature FindSignature(string stType, out IPreCompileContext pccFound)
        {
            pccFound = null;

            if (_pcc == null)
            {
                return null;
            }

            ISignature sign = _pcc.GetSignature(stType);
            if (sign != null)
            {
                pccFound = _pcc;
                return sign;
            }

            foreach (LibraryScope lib in _alLibs)
            {
                ISignature signFound = lib.FindSignature(stType, out pccFound);
                if (signFound != null)
                {
                    return signFound;
                }
            }
            return null;
        }
        #endregion

        #region Properties

        public string Namespace
        {
            get { return _stNamespace; }
        }

        public string LibraryPath
        {
            get { return _stLibraryPath; }
        }

        /// <summary>
        /// Checks direct children first and only then searches each child's subtree, so a nearer
        /// library wins over a deeper one with the same namespace. The comparison is exact and
        /// stored namespaces are upper-cased, so callers must pass upper-cased text.
        /// </summary>
        public LibraryScope GetLibScopeByNamespace(string stNamespace)
        {
            foreach (LibraryScope lib in _alLibs)
            {
                if (lib.Namespace == stNamespace)
                {
                    return lib;
                }
            }

            foreach (LibraryScope lib in _alLibs)
            {
                LibraryScope libSearch = lib.GetLibScopeByNamespace(stNamespace);
                if (libSearch != null)
                {
                    return libSearch;
                }
            }
            return null;
        }

        public IPreCompileContext PCC { get { return _pcc; } }

        #endregion

    }

    public class InputAssistantScope
    {
        #region Members
        private LDictionary<IPreCompileContext, IAPreCompileContext> _htRelevantPccs;

        //_htAllPccs : Hashtable with all pccs
        private LDictionary<IPreCompileContext, IAPreCompileContext> _htAllPccs;

        /// <summary>
        /// Root scopes keyed by the keys of _htLibManItems. FindLibraryScope and FindSignature look
        /// them up with a context's upper-cased library path.
        /// </summary>
        private LDictionary<string, LibraryScope> _htLibScopes = new LDictionary<string, LibraryScope>();

        private LDictionary<string, ILibManItem> _htLibManItems;
        private LDictionary<Guid, List<ISignature>> _htSubSignatures = new LDictionary<Guid, List<ISignature>>();
        private LDictionary<Guid, IVariable2[]> _htAllVariables = new LDictionary<Guid, IVariable2[]>();
        private LDictionary<string, int> _htProjectHandles = new LDictionary<string, int>();
        /// <summary>
        /// Caches user-defined type lookups under Common.GetKey(type text, context), storing the
        /// signature together with the context it was found in. Only hits are stored.
        /// </summary>
        private LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>> _htSignatures = new LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>>();
        /// <summary>
        /// Resolved, upper-cased library paths keyed by library item Id. Empty results are not
        /// stored, so they are recomputed on the next call.
        /// </summary>
        private LDictionary<long, string> _htResolvedLibraries = new LDictionary<long, string>();
        private LDictionary<ILibManItem, ILibManItem[]> _htLibDependencies = new LDictionary<ILibManItem, ILibManItem[]>();
        /// <summary>
        /// When several contexts share a library path, the first one seen is kept. Contexts with an
        /// empty path are not indexed.
        /// </summary>
        private Dictionary<string, IPreCompileContext> _htPccLibs = new Dictionary<string, IPreCompileContext>();
        /// <summary>
        /// Device structured views cached per project handle; the POU view is fetched on every
        /// call.
        /// </summary>
        private Dictionary<int, IStructuredView> _structuredViews = new Dictionary<int, IStructuredView>();

        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;

        private ITargetSettings _targetSettings;
        #endregion

        #region Constructor
        /// <summary>
        /// The order of steps matters here. Contexts must be indexed into _htPccLibs before any
        /// LibraryScope is built, because each scope gets its context through GetPCCByLibraryPath.
        /// Otherwise every scope would get a null context and be discarded.
        /// </summary>
        public InputAssistantScope(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _targetSettings = Common.GetTargetSettings(nProjectHandle, objectGuid);

            _htRelevantPccs = InputAssistantDialog.GetPreCompileContexs(this);
            _htLibManItems = Common.GetLibManItems(this, true);

            IPreCompileContext[] pccs = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);

            _htAllPccs = new LDictionary<IPreCompileContext, IAPreCompileContext>();
            foreach (IPreCompileContext pcc in pccs)
            {
                if (!_htAllPccs.ContainsKey(pcc))
                {
                    _htAllPccs[pcc] = new IAPreCompileContext(pcc);
                }
                // Paths are upper-cased so that later lookups with upper-cased resolved paths
                // match regardless of case.
                string stLibraryPath = pcc.LibraryPath.ToUpperInvariant();
                if (!string.IsNullOrEmpty(stLibraryPath) && !_htPccLibs.ContainsKey(stLibraryPath))
                {
                    _htPccLibs.Add(stLibraryPath, pcc);
                }
            }

            LDictionary<string, object> htRecursionCheck = new LDictionary<string, object>();
            foreach (string stKey in _htLibManItems.Keys)
            {
                if (!_htLibScopes.ContainsKey(stKey))
                {
                    // Clearing the check for each root gives every top-level library its own
                    // complete tree; sharing it would hide libraries already visited under an
                    // earlier root.
                    htRecursionCheck.Clear();
                    ILibManItem libManItem = _htLibManItems[stKey];
                    LibraryScope libScope = new LibraryScope(libManItem, this, htRecursionCheck);
                    // A root whose library has no matching context is left out, so later lookups
                    // by its path return no scope.
                    if (libScope.PCC != null)
                    {
                        _htLibScopes.Add(stKey, libScope);
                    }
                }
            }
        }
        #endregion

        #region Properties
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public LDictionary<IPreCompileContext, IAPreCompileContext> RelevantPreCompileContexts
        {
            get { return _htRelevantPccs; }
        }

        public LDictionary<IPreCompileContext, IAPreCompileContext> AllPreCompileContexts
        {
            get { return _htAllPccs; }
        }
        #endregion

        #region Public Functions
        public IPreCompileContext GetPCCByLibraryPath(string stLibraryPath)
        {
            if (_htPccLibs.ContainsKey(stLibraryPath))
            {
                return _htPccLibs[stLibraryPath];
            }
            return null;
        }

        /// <summary>
        /// Memoizes each item's dependency array, so the same item met under several roots or
        /// scopes asks GetDependencies only once.
        /// </summary>
        public ILibManItem[] GetDependencies(ILibManItem libManItem)
        {
            if (_htLibDependencies.ContainsKey(libManItem))
            {
                return _htLibDependencies[libManItem];
            }
            ILibManItem[] deps = libManItem.GetDependencies();
            _htLibDependencies[libManItem] = deps;
            return deps;
        }

        /// <summary>
        /// A signature with the show-toplevel attribute gets freshly built SVNode objects from its
        /// name and guid, optionally parented by a node for signParent. Any other signature is
        /// looked up in its project's structured views by object guid, then by message guid. The
        /// result is null when its project handle resolves to -1.
        /// </summary>
        public ISVNode GetSVNode(ISignature signature, ISignature signParent)
        {
            Debug.Assert(signature != null);

            ISVNode svNode = null;

            if (signature.HasAttribute("show-toplevel"))
            {                
                SVNode nodeParent = null;
                if (signParent != null)
                {
                    nodeParent = new SVNode(signParent.OrgName, signParent.ObjectGuid, null);
                }
                SVNode node = new SVNode(signature.OrgName, signature.ObjectGuid, nodeParent as SVNode);
                
                svNode = node;
            }
            else
            {
                int nProjectHandle = GetProjectHandle(signature);
                if (nProjectHandle == -1)
                {
                    return null;
                }

                svNode = GetSVNode(nProjectHandle, signature.ObjectGuid);
                if (svNode == null)
                {
                    svNode = GetSVNode(nProjectHandle, signature.MessageGuid);
                }
            }

            return svNode;
        }

        /// <summary>
        /// The lookup order prefers nodes that sit somewhere below a folder. A device view node
        /// with a folder ancestor is returned first, then a POU view node with a folder ancestor.
        /// Otherwise the device node is returned if one was found, else the POU node, which may be
        /// null. Each while loop walks Parent up to the root.
        /// </summary>
        private ISVNode GetSVNode(int nProjectHandle, Guid objectGuid)
        {
            IStructuredView svDevices = null;
            if (_structuredViews.ContainsKey(nProjectHandle))
            {
                svDevices = _structuredViews[nProjectHandle];
            }
            else
            {
                svDevices = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVDEVICES);
                _structuredViews.Add(nProjectHandle, svDevices);
            }
            Debug.Assert(svDevices != null);

            ISVNode svNodeCO = svDevices.GetNode(objectGuid);
            if (svNodeCO != null)
            {
                ISVNode svCurrentNode = svNodeCO;
                while ((svCurrentNode = svCurrentNode.Parent) != null)
                {
                    if (svCurrentNode.IsFolder)
                    {
                        return svNodeCO;
                    }
                }
            }

            IStructuredView svPous = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVPOUS);
            Debug.Assert(svPous != null);

            ISVNode svNodePou = svPous.GetNode(objectGuid);
            if (svNodePou != null)
            {
                ISVNode svCurrentNode = svNodePou;
                while ((svCurrentNode = svCurrentNode.Parent) != null)
                {
                    if (svCurrentNode.IsFolder)
                    {
                        return svNodePou;
                    }
                }
            }

            if (svNodeCO == null)
            {
                return svNodePou;
            }
            return svNodeCO;
        }

        public Icon GetIcon(ISignature sign)
        {
            return GetIcon(GetProjectHandle(sign), sign.ObjectGuid);
        }

        public Icon GetIcon(ISVNode svNode)
        {
            return GetIcon(svNode.ProjectHandle, svNode.ObjectGuid);
        }

        /// <summary>
        /// Returns null if the object does not exist or any exception is thrown. Otherwise it asks
        /// the frame for an icon with false and, only if that gives none, with true.
        /// </summary>
        private Icon GetIcon(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                {
                    return null;
                }

                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                Debug.Assert(stub != null);
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(stub, false);
                if (icon == null)
                {
                    icon = APEnvironment.Engine.Frame.GetIconForObject(stub, true);
                }
                return icon;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The cache is keyed by the signature's library path. An empty path means the primary
        /// project; otherwise the project whose Id matches the path ignoring case is used, and if
        /// several match, the last one in the loop wins. When nothing matches, -1 is returned and
        /// also cached, so the search is not repeated.
        /// </summary>
        public int GetProjectHandle(ISignature sign)
        {
            if (sign == null)
            {
                throw new ArgumentNullException("sign");
            }

            if (_htProjectHandles.ContainsKey(sign.LibraryPath))
            {
                return _htProjectHandles[sign.LibraryPath];
            }

            int nProjectHandle = -1;
            string stLibraryPath = sign.LibraryPath;
            if (string.IsNullOrEmpty(stLibraryPath))
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    if (string.Compare(project.Id, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nProjectHandle = project.Handle;
                    }
                }
            }
            _htProjectHandles[stLibraryPath] = nProjectHandle;
            return nProjectHandle;
        }

        /// <summary>
        /// Checks every known context in dictionary order and returns the first hit. Only when none
        /// has the guid does it fall back to the language model manager's own search.
        /// </summary>
        public ISignature GetSignature(Guid objectGuid)
        {
            foreach (IAPreCompileContext iaPcc in _htAllPccs.Values)
            {
                IPreCompileContext pcc = iaPcc.PCC;
                ISignature signature = pcc.GetSignature(objectGuid);
                if (signature != null)
                {
                    return signature;
                }
            }
            IPreCompileContext pccFound = null;
            return APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out pccFound);
        }

        /// <summary>
        /// Two identical objects count as inherited. Otherwise the test moves one level up to the
        /// containers. signature is replaced by its parent, and the result is false if it has none.
        /// signCurrent is replaced by its parent if it has one, and then its chain of base
        /// signatures is walked. Example: if signature's parent is X and signCurrent's parent is Y,
        /// with Y based on Z and Z based on X, the walk Y to Z to X finds X and returns true.
        /// </summary>
        public bool IsInherited(IPreCompileContext pcc, ISignature signatureParam, ISignature signCurrentParam)
        {
            if (signatureParam == null || signCurrentParam == null)
            {
                return false;
            }

            ISignature2 signature = signatureParam as ISignature2;
            ISignature2 signCurrent = signCurrentParam as ISignature2;

            if (signature == null || signCurrent == null)
            {
                return false;
            }

            if (signature.ObjectGuid == signCurrent.ObjectGuid)
            {
                return true;
            }

            if (signature.ParentObjectGuid != Guid.Empty)
            {
                signature = GetSignature(signature.ParentObjectGuid) as ISignature2;
            }
            else
            {
                return false;
            }

            if (signCurrent.ParentObjectGuid != Guid.Empty)
            {
                signCurrent = GetSignature(signCurrent.ParentObjectGuid) as ISignature2;
            }

            // Only the first base lookup uses the context's application guid; later steps call the
            // overload without it.
            for (ISignature2 p = APEnvironment.LanguageModelMgr.GetBaseSignature(signCurrent, pcc.ApplicationGuid); p != null; p = APEnvironment.LanguageModelMgr.GetBaseSignature(p))
            {
                if (p.ObjectGuid == signature.ObjectGuid)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for the same object, for signCurrent being a direct child of signature, or
        /// for two siblings that share a non-empty parent. Only when bWithChilds is set does it
        /// fall back to the inheritance test.
        /// </summary>
        public bool IsTopLevel(IPreCompileContext pcc, ISignature signature, ISignature signCurrent, bool bWithChilds)
        {
            if (signature == null || signCurrent == null)
            {
                return false;
            }

            if (signature.ObjectGuid == signCurrent.ObjectGuid)
            {
                return true;
            }

            if (signCurrent.ParentObjectGuid == signature.ObjectGuid)
            {
                return true;
            }

            if (signCurrent.ParentObjectGuid != Guid.Empty && signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
            {
                return true;
            }

            if (!bWithChilds)
            {
                return false;
            }

            return IsInherited(pcc, signature, signCurrent);
        }

        /// <summary>
        /// The cache is keyed by object guid alone. The first guidApplication asked for decides the
        /// array returned for that signature from then on.
        /// </summary>
        public IVariable2[] GetAllVariables(ISignature sign, Guid guidApplication)
        {
            if (_htAllVariables.ContainsKey(sign.ObjectGuid))
            {
                return _htAllVariables[sign.ObjectGuid];
            }

            IVariable2[] vars = APEnvironment.LanguageModelMgr.GetAllVariables(sign as ISignature2, guidApplication);
            _htAllVariables.Add(sign.ObjectGuid, vars);
            return vars;
        }

        /// <summary>
        /// Pointer and array types are unwrapped recursively until a user-defined base is reached.
        /// Any other base class gives null. Example: a pointer to an array of T goes T_POINTER to
        /// T_ARRAY to T_USERDEF and resolves T. pccFound starts as pcc and is replaced only by the
        /// user-defined branch.
        /// </summary>
        public ISignature FindSignature(IPreCompileContext pcc, IType type, out IPreCompileContext pccFound)
        {
            pccFound = pcc;

            switch (type.Class)
            {
                case TypeClass.T_USERDEF:
                {
                    IUserdefType2 typeUdt = type as IUserdefType2;
                    string stType = typeUdt.ToString();
                    string stKey = Common.GetKey(stType, pcc);

                    if (_htSignatures.ContainsKey(stKey))
                    {
                        KeyValuePair<ISignature, IPreCompileContext> kvp = _htSignatures[stKey];
                        pccFound = kvp.Value;
                        return kvp.Key;
                    }

                    ISignature sign = FindSignature(pcc, stType, typeUdt, out pccFound);
                    if (sign != null)
                    {
                        // Misses are not cached, so a type that cannot be resolved is searched
                        // again on every call.
                        _htSignatures[stKey] = new KeyValuePair<ISignature, IPreCompileContext>(sign, pccFound);
                    }
                    return sign;
                }

                case TypeClass.T_POINTER:
                {
                    IPointerType typePtr = type as IPointerType;
                    switch (typePtr.Base.Class)
                    {
                        case TypeClass.T_POINTER:
                        case TypeClass.T_ARRAY:
                        case TypeClass.T_USERDEF:
                            return FindSignature(pcc, typePtr.Base, out pccFound);
                        default:
                            return null;
                    }
                }

                case TypeClass.T_ARRAY:
                {
                    IArrayType typeArray = type as IArrayType;

                    switch (typeArray.Base.Class)
                    {
                        case TypeClass.T_POINTER:
                        case TypeClass.T_ARRAY:
                        case TypeClass.T_USERDEF:
                            return FindSignature(pcc, typeArray.Base, out pccFound);
                        default:
                            return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A context without a library path is treated as the project, and its namespace is matched
        /// against the root scopes. A library context first finds its own root scope by path and
        /// then looks for the namespace only among that scope's dependencies, not the scope itself.
        /// </summary>
        private LibraryScope FindLibraryScope(IPreCompileContext pcc, string stNamespace)
        {
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {
                foreach (LibraryScope lib in _htLibScopes.Values)
                {
                    if (lib.Namespace == stNamespace)
                    {
                        return lib;
                    }
                }
            }
            else
            {
                LibraryScope libScope = null;
                _htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out libScope);
                if (libScope != null)
                {
                    return libScope.GetLibScopeByNamespace(stNamespace);
                }
            }
            return null;
        }

        /// <summary>
        /// A dotted name is split on dots. The first segment names a library found through
        /// FindLibraryScope. Each middle segment descends into a child scope with that namespace,
        /// and the descent stops at the first one not found, so the remaining middle segments are
        /// ignored. The last segment is the type name searched in the scope reached. Example: A.B.T
        /// looks up scope A, then B inside A, then searches T there.
        /// </summary>
        private ISignature FindSignature(IPreCompileContext pcc, string stType, IUserdefType2 typeUdt, out IPreCompileContext pccFound)
        {
            pccFound = null;
            if (stType.Contains("."))
            {
                string[] split = stType.Split('.');
                if (split.Length == 0)
                {
                    return null;
                }
                if (split.Length == 1)
                {
                    stType = split[0];
                }
                else
                {
                    LibraryScope libScope = FindLibraryScope(pcc, split[0].ToUpperInvariant());
                    if (libScope == null)
                    {
                        return null;
                    }
                    
                    for (int i = 1; i < split.Length - 1; i++)
                    {
                        LibraryScope libScopeNs = libScope.GetLibScopeByNamespace(split[i].ToUpperInvariant());
                        if (libScopeNs == null)
                        {
                            break;
                        }
                        libScope = libScopeNs;
                    }
                    return libScope.FindSignature(split[split.Length - 1], out pccFound);
                }
            }

            // For a plain name, a project context searches itself and then every other known
            // context. A library context searches only its own library's dependency tree.
            if (string.IsNullOrEmpty(pcc.LibraryPath))
            {         
                ISignature sign = pcc.GetSignature(stType);
                if (sign != null)
                {
                    pccFound = pcc;
                    return sign;
                }

                foreach (IPreCompileContext pccSearch in _htAllPccs.Keys)
                {
                    if (pccSearch == pcc)
                    {
                        continue;
                    }

                    sign = pccSearch.GetSignature(stType);
                    if (sign != null)
                    {
                        pccFound = pccSearch;
                        return sign;
                    }
                }
            }
            else
            {
                LibraryScope libScope = null;
                _htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out libScope);
                if (libScope != null)
                {
                    return libScope.FindSignature(stType, out pccFound);
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the context against each library item by resolved path. Returns an empty string
        /// when no item matches.
        /// </summary>
        public string GetNamespaceOfLibrary(IPreCompileContext pccLib)
        {
            foreach (ILibManItem libItem in _htLibManItems.Values)
            {
                string stLibraryPath = GetLibraryPath(libItem);
                if (stLibraryPath == pccLib.LibraryPath.ToUpperInvariant())
                {
                    return libItem.Namespace;
                }
            }
            Debug.Assert(false, "Namespace not found");
            return string.Empty;
        }

        /// <summary>
        /// A managed item resolves to its managed library's display name, and a placeholder
        /// resolves to its effective resolution after a load attempt whose errors are ignored.
        /// Either kind falls back to the item name, and any other item uses its name. Any exception
        /// leaves the result empty. The result is upper-cased and cached by item Id only when
        /// non-empty.
        /// </summary>
        public string GetLibraryPath(ILibManItem item)
        {
            if (_htResolvedLibraries.ContainsKey(item.Id))
            {
                return _htResolvedLibraries[item.Id];
            }

            string stResolved = string.Empty;
            try
            {
                if (item is IManagedLibManItem)
                {
                    IManagedLibrary managedLib = ((IManagedLibManItem)item).ManagedLibrary;
                    if (managedLib != null)
                    {
                        stResolved = managedLib.DisplayName;
                    }
                    else
                    {
                        stResolved = item.Name;
                    }
                }
                else if (item is IPlaceholderLibManItem)
                {
                    ILibManItem2 item2 = item as ILibManItem2;
                    if (item2 != null)
                    {
                        try
                        {
                            item2.TryLoad();
                        }
                        catch { }
                    }
                    IPlaceholderLibManItem placeHolder = item as IPlaceholderLibManItem;
                    IManagedLibrary lib = placeHolder.EffectiveResolution;
                    if (lib != null)
                    {
                        stResolved = lib.DisplayName;
                    }
                    else
                    {
                        stResolved = item.Name;
                    }
                }
                else
                {
                    stResolved = item.Name;
                }
            }
            catch { }
            stResolved = stResolved.ToUpperInvariant();
            if (!string.IsNullOrEmpty(stResolved))
            {
                _htResolvedLibraries[item.Id] = stResolved;
            }
            return stResolved;
        }

        /// <summary>
        /// Starts from all methods of the signature's base chain and drops each one that a local
        /// sub-signature overrides, meaning it has the same name but a different parent guid.
        /// Example: a base Init with parent B and a local Init with parent C removes the base Init.
        /// The list is created only when something survives, so an empty result is null, and that
        /// null is cached too.
        /// </summary>
        public List<ISignature> GetAllSubSignatures(ISignature sign, IPreCompileContext pcc)
        {
            if (sign == null)
            {
                return null;
            }
            ISignature2 signature2 = sign as ISignature2;
            if (signature2 == null)
            {
                return null;
            }
            if (_htSubSignatures.ContainsKey(sign.ObjectGuid))
            {
                return _htSubSignatures[sign.ObjectGuid];
            }

            ISignature[] baseSignatures = APEnvironment.LanguageModelMgr.GetAllMethods(signature2 as ISignature2, pcc.ApplicationGuid);
            ISignature[] localSignatures = pcc.GetSubSignatures(sign.ObjectGuid);

            List<ISignature> sigList = null;
            foreach (ISignature signBase in baseSignatures)
            {
                bool bOverwritten = false;
                string stName = signBase.Name;
                Guid guidParentBase = signBase.ParentObjectGuid;
                foreach (ISignature signLocal in localSignatures)
                {
                    if (signLocal.ParentObjectGuid != guidParentBase)
                    {
                        if (signLocal.Name == stName)
                        {
                            bOverwritten = true;
                            break;
                        }
                    }
                }
                if (!bOverwritten)
                {
                    if (sigList == null)
                    {
                        sigList = new List<ISignature>();
                    }
                    sigList.Add(signBase);
                }
            }
            _htSubSignatures[sign.ObjectGuid] = sigList;
            return sigList;
        }

        /// <summary>
        /// Returns false when there are no sub-signatures or no callback. Otherwise it returns true
        /// as soon as the callback accepts one of them.
        /// </summary>
        public bool HasSubSignatures(IPreCompileContext pcc, ISignature sign, Common.CollectSubSignaturesCallback callbackSubSignature)
        {
            List<ISignature> sigList = GetAllSubSignatures(sign, pcc);
            if (sigList == null || sigList.Count == 0)
            {
                return false;
            }

            foreach (ISignature signDerived in sigList)
            {
                if (callbackSubSignature != null && callbackSubSignature(pcc, sign, signDerived))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for a context that was not in the language model manager's list when this
        /// scope was built.
        /// </summary>
        public IAPreCompileContext FindIAPCC(IPreCompileContext pcc)
        {
            if (_htAllPccs.ContainsKey(pcc))
            {
                return _htAllPccs[pcc];
            }
            return null;
        }
        #endregion
    }
}
