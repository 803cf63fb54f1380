// Stand-in of the host (IDE core) type CompiledApplication: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// An application as the stand-in host knows it after a compile and a download: its variables
    /// (by their full dotted path, e.g. PLC_PRG.nCount or GVL.arr[1]) with their types and the values
    /// the controller holds. The stand-in has no compiler, so these are declared by the caller
    /// (<see cref="LanguageModelManager.AddCompiledApplication"/>, <see cref="SetVariable"/>).
    /// Its only scope is the global one: itself.
    /// </summary>
    public class CompiledApplication : ICompileContext17, ICompileContext6, IScope, IDataManager, IDataManager4
    {
        readonly Dictionary<string, ApplicationVariable> _variables = new Dictionary<string, ApplicationVariable>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Function block instances: path, then its type (name, library, library vendor).</summary>
        readonly List<Tuple<string, string, string, string>> _instances = new List<Tuple<string, string, string, string>>();

        readonly List<VariableListSignature> _variableLists = new List<VariableListSignature>();

        internal CompiledApplication(Guid applicationGuid, string stName)
        {
            ApplicationGuid = applicationGuid;
            Name = stName;
        }

        public Guid ApplicationGuid { get; }

        public string Name { get; }

        /// <summary>Declares the variable (or changes its type) and sets its value on the controller.</summary>
        public ApplicationVariable SetVariable(string stName, TypeClass typeClass, object value)
        {
            ApplicationVariable variable;
            lock (_variables)
            {
                string stKey = Key(stName);
                if (!_variables.TryGetValue(stKey, out variable))
                {
                    variable = new ApplicationVariable(stName, typeClass);
                    _variables.Add(stKey, variable);
                }
                else if (variable.Type.Class != typeClass)
                {
                    variable.Type = new CompiledType(typeClass);
                }
            }
            variable.Value = value;
            return variable;
        }

        /// <summary>The names of the declared variables (for the recipe editor's walk over structured variables).</summary>
        internal string[] VariableNames
        {
            get
            {
                lock (_variables)
                    return _variables.Values.Select(v => v.Name).ToArray();
            }
        }

        /// <summary>The variable the path names (case and white space do not count), or null.</summary>
        internal ApplicationVariable GetVariable(string stPath)
        {
            lock (_variables)
            {
                ApplicationVariable variable;
                return _variables.TryGetValue(Key(stPath), out variable) ? variable : null;
            }
        }

        /// <summary>Declares an instance of a library's function block at the path.</summary>
        public void AddInstance(string stPath, string stFbName, string stLibrary, string stVendor)
        {
            lock (_instances)
                _instances.Add(Tuple.Create(stPath, stFbName, stLibrary, stVendor));
        }

        /// <summary>The paths of the declared instances of that function block (names without regard to case).</summary>
        public IEnumerable<string> InstancePaths(string stFbName, string stLibrary, string stVendor)
        {
            lock (_instances)
                return _instances.Where(i => string.Equals(i.Item2, stFbName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(i.Item3, stLibrary, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(i.Item4, stVendor, StringComparison.OrdinalIgnoreCase)).Select(i => i.Item1).ToList();
        }

        public IScope CreateGlobalIScope()
        {
            return this;
        }

        static string Key(string stPath)
        {
            return new string((stPath ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Declares a global variable list: its variables (declared with <see cref="SetVariable"/> as
        /// List.name) can then be named without the list. Its signature id is its place among the lists.
        /// </summary>
        public ISignature AddVariableList(string stName)
        {
            lock (_variableLists)
            {
                var list = new VariableListSignature(stName);
                _variableLists.Add(list);
                return list;
            }
        }

        /// <summary>The variable of that name in the first variable list that declares it, with the list's signature id; or null.</summary>
        internal ApplicationVariable GetVariableOfList(string stName, out int nSignatureId)
        {
            lock (_variableLists)
            {
                for (nSignatureId = 0; nSignatureId < _variableLists.Count; nSignatureId++)
                {
                    ApplicationVariable variable = GetVariable(_variableLists[nSignatureId].OrgName + "." + stName);
                    if (variable != null)
                        return variable;
                }
            }
            nSignatureId = -1;
            return null;
        }

        /// <summary>The stand-in's signatures are its variable lists, which belong to no object: null.</summary>
        public ISignature GetSignature(Guid objectGuid)
        {
            return null;
        }

        /// <summary>The variable list of that id (the stand-in's only signatures), or null.</summary>
        public ISignature GetSignatureById(int nSignatureId)
        {
            lock (_variableLists)
                return nSignatureId >= 0 && nSignatureId < _variableLists.Count ? _variableLists[nSignatureId] : null;
        }

        /// <summary>The variable list of that id (the stand-in's only signatures), or null.</summary>
        public ISignature this[int nSignatureId]
        {
            get { return GetSignatureById(nSignatureId); }
        }

        readonly List<IArea> _areas = new List<IArea>();

        /// <summary>Size of a pointer of the target in bytes; the caller declares it (4 unless told otherwise).</summary>
        public int PointerSize { get; set; } = 4;

        /// <summary>The code generator of the target; the caller declares it (the stand-in has none), else null.</summary>
        public ICodegenerator11 Codegenerator { get; set; }

        /// <summary>The stand-in has no compiler, so no POU is compiled: none.</summary>
        /// <summary>The stand-in compiles no POU.</summary>
        public ICompiledPOU GetCompiledPOU(Guid objectGuid)
        {
            return null;
        }

        public ICompiledPOU[] GetAllCompiledPOUsEx()
        {
            return new ICompiledPOU[0];
        }

        /// <summary>The application holds its memory areas itself (declared with <see cref="AddArea"/>).</summary>
        public IDataManager GetDataManager()
        {
            return this;
        }

        readonly List<ISignature> _signatures = new List<ISignature>();

        /// <summary>Declares a signature (e.g. of a POU with its variables) a compile would give the application.</summary>
        public void AddSignature(ISignature signature)
        {
            lock (_signatures)
                _signatures.Add(signature);
        }

        /// <summary>The application's signatures: its variable lists, then the signatures declared with <see cref="AddSignature"/>.</summary>
        public ISignature[] GetAllSignaturesFlatEx()
        {
            var all = new List<ISignature>();
            lock (_variableLists)
                all.AddRange(_variableLists);
            lock (_signatures)
                all.AddRange(_signatures);
            return all.ToArray();
        }

        /// <summary>All signatures of the application (as <see cref="GetAllSignaturesFlatEx"/>).</summary>
        public ISignature[] AllSignatures
        {
            get { return GetAllSignaturesFlatEx(); }
        }

        /// <summary>The global variable lists: the application's variable lists.</summary>
        public ISignature[] GVLSignatures
        {
            get { lock (_variableLists) return _variableLists.ToArray<ISignature>(); }
        }

        /// <summary>The declared signatures below the object (methods, actions, properties of a POU).</summary>
        public ISignature[] GetSubSignatures(Guid objectGuid)
        {
            lock (_signatures)
                return _signatures.Where(s => objectGuid != Guid.Empty && s.ParentObjectGuid == objectGuid).ToArray();
        }

        /// <summary>A compiled application declared by a caller is its compile's result: it can tell, and it is up to date.</summary>
        public bool IsUpToDate(out bool bUpToDate)
        {
            bUpToDate = true;
            return true;
        }

        readonly List<IDataSegment> _dataSegments = new List<IDataSegment>();

        /// <summary>The data segments declared with <see cref="AddDataSegment"/>.</summary>
        public IDataSegment[] DataSegments
        {
            get { lock (_dataSegments) return _dataSegments.ToArray(); }
        }

        /// <summary>Declares a data segment a compile would allocate in that area.</summary>
        public IDataSegment AddDataSegment(int nArea, int nSizeAllocated, DataSegmentFlags flags)
        {
            var segment = new DataSegment(nArea, nSizeAllocated, flags);
            lock (_dataSegments)
                _dataSegments.Add(segment);
            return segment;
        }

        /// <summary>The stand-in's applications are built on no other context: null.</summary>
        public ICompileContext ParentContext
        {
            get { return null; }
        }

        public IArea[] Areas
        {
            get { lock (_areas) return _areas.ToArray(); }
        }

        /// <summary>Declares a memory area a compile would give (start address 0: only known online).</summary>
        public IArea AddArea(int nIndex, long lSize, DataSegmentFlags flags, ulong startAddress)
        {
            var area = new Area(nIndex, lSize, flags, startAddress);
            lock (_areas)
                _areas.Add(area);
            return area;
        }
        /// <summary>The variable lists of that name (the stand-in's only signatures).</summary>
        public ISignature[] FindSignature(string stName)
        {
            lock (_variableLists)
                return _variableLists.Where(l => string.Equals(l.OrgName, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        /// <summary>The index of the first memory area (0 when none is declared).</summary>
        public int FirstArea
        {
            get { lock (_areas) return _areas.Count == 0 ? 0 : _areas.Min(a => (int)a.Index); }
        }
    }
}
