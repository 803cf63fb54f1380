// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type Module: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// A module: its declaration read and analysed against the sections of the loaded composer extensions, the messages of
    /// that, and the extension declarations the extensions' creators make of it.
    /// </summary>
    public class Module : IModule
    {
        readonly Dictionary<string, IExtensionDecl> _extensionDecls = new Dictionary<string, IExtensionDecl>(StringComparer.OrdinalIgnoreCase);

        internal Module(int nProjectHandle, Guid objectGuid, MDecl declaration, IList<IMsg> messages)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Decl = declaration;
            Messages = messages;
        }

        /// <summary>The project of the declaration object.</summary>
        public int ProjectHandle { get; }

        /// <summary>The declaration object.</summary>
        public Guid ObjectGuid { get; }

        internal MDecl Decl { get; }

        public IMDecl Declaration
        {
            get { return Decl; }
        }

        /// <summary>The module's name as declared.</summary>
        public string ModuleName
        {
            get { return Decl == null ? null : Decl.DeclSyn.ModuleName.Name; }
        }

        /// <summary>The messages of reading and analysing the declaration.</summary>
        public IList<IMsg> Messages { get; }

        /// <summary>Whether the declaration was read and analysed without errors.</summary>
        public bool IsValid
        {
            get { return Decl != null && !Messages.Any(m => m.Severity == ELogSeverity.Error); }
        }

        public IDecl FBDeclaration
        {
            get { return Decl == null ? null : Decl.ImplementedBy; }
        }

        /// <summary>
        /// The sections Input and Output of std.Io (target: the IO's id; Variable := path; Name := "..."; Description := "...";
        /// Type := type; Modifiers := [HIDE];). An IO's type is its variable's in the function block unless written.
        /// </summary>
        public IList<IModuleIoDecl> Ios
        {
            get
            {
                return SubSections("std.Io", "Input", "Output")
                    .Select(s => (IModuleIoDecl)new ModuleIoDecl(s.SecSyn.Target, string.Equals(s.SecSyn.Name, "Input", StringComparison.OrdinalIgnoreCase) ? EModuleIo.Input : EModuleIo.Output,
                        DefValue(s, "Variable") as IInstanceAccess)
                    {
                        DisplayName = DefValue(s, "Name") as string,
                        Description = DefValue(s, "Description") as string ?? string.Empty,
                        Type = DefValue(s, "Type") as string ?? VarTypeName(DefValue(s, "Variable") as IInstanceAccess),
                        Modifiers = Modifiers(s),
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// The sections Param of std.Parameters (target: the parameter's id; Variable := path; Default := literal; Name := "...";
        /// Description := "..."; Type := type; Min := literal; Max := literal; Group := id; GroupName := "..."; Modifiers := [HIDE];).
        /// </summary>
        public IList<IModuleParamDecl> Params
        {
            get
            {
                return SubSections("std.Parameters", "Param")
                    .Select(s => (IModuleParamDecl)new ModuleParamDecl(s.SecSyn.Target, DefValue(s, "Variable") as IInstanceAccess, DefValue(s, "Default") as string)
                    {
                        Name = DefValue(s, "Name") as string,
                        Description = DefValue(s, "Description") as string ?? string.Empty,
                        Type = DefValue(s, "Type") as string ?? VarTypeName(DefValue(s, "Variable") as IInstanceAccess),
                        Min = DefValue(s, "Min") as string,
                        Max = DefValue(s, "Max") as string,
                        GroupID = DefValue(s, "Group") as string,
                        GroupName = DefValue(s, "GroupName") as string,
                        Modifiers = Modifiers(s),
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// The sections Slot of std.Slots (target: the slot's id; Variable := path; ArraySize := path; Role := "...";
        /// Ownership := SUBMODULE | REFERENCE; Type := interface; PointerType := function block; Min := n; Max := n;
        /// InstPrefix := id; DefaultInstName := id; Modifiers := [HIDE];).
        /// </summary>
        public IList<IModuleSlotDecl> Slots
        {
            get
            {
                return SubSections("std.Slots", "Slot")
                    .Select(s => (IModuleSlotDecl)new ModuleSlotDecl(s.SecSyn.Target, Convert.ToString(DefValue(s, "Variable")), Convert.ToString(DefValue(s, "ArraySize")))
                    {
                        Role = DefValue(s, "Role") as string,
                        Ownership = string.Equals(DefValue(s, "Ownership") as string, "REFERENCE", StringComparison.OrdinalIgnoreCase) ? ESlotOwnership.Reference : ESlotOwnership.Submodule,
                        Type = IecType(DefValue(s, "Type"), false),
                        PointerType = IecType(DefValue(s, "PointerType"), true),
                        MinConnections = Convert.ToInt32(DefValue(s, "Min") ?? "0"),
                        MaxConnections = Convert.ToInt32(DefValue(s, "Max") ?? "0"),
                        InstPrefix = DefValue(s, "InstPrefix") as string ?? string.Empty,
                        DefaultInstName = DefValue(s, "DefaultInstName") as string ?? string.Empty,
                        Modifiers = Modifiers(s),
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// The sections InstRef of std.InstRefs (target: the reference's id; Variable := path; ArraySize := path; Type := type;
        /// Interface := TRUE (the type is an interface); Description := "..."; Min := n; Max := n; Modifiers := [HIDE];).
        /// </summary>
        public IList<IModuleInstRefDecl> InstanceRefs
        {
            get
            {
                return SubSections("std.InstRefs", "InstRef")
                    .Select(s => (IModuleInstRefDecl)new ModuleInstRefDecl(s.SecSyn.Target)
                    {
                        VarPath = Convert.ToString(DefValue(s, "Variable")),
                        ArraySizeVarPath = Convert.ToString(DefValue(s, "ArraySize")),
                        Type = IecType(DefValue(s, "Type"), false),
                        IsInterfaceType = true.Equals(DefValue(s, "Interface")),
                        Description = DefValue(s, "Description") as string ?? string.Empty,
                        MinConnections = Convert.ToInt32(DefValue(s, "Min") ?? "0"),
                        MaxConnections = Convert.ToInt32(DefValue(s, "Max") ?? "0"),
                        Modifiers = Modifiers(s),
                    })
                    .ToList();
            }
        }

        /// <summary>The sections VarArray of std.VarArrays (target: its id; Variable := path; ArraySize := path; Type := type; InstanceName := id;).</summary>
        public IList<IModuleVarArray> VarArrays
        {
            get
            {
                return SubSections("std.VarArrays", "VarArray")
                    .Select(s => (IModuleVarArray)new ModuleVarArray(s.SecSyn.Target)
                    {
                        VarPath = Convert.ToString(DefValue(s, "Variable")),
                        ArraySizeVarPath = Convert.ToString(DefValue(s, "ArraySize")),
                        Type = IecType(DefValue(s, "Type"), false),
                        InstanceName = DefValue(s, "InstanceName") as string ?? string.Empty,
                    })
                    .ToList();
            }
        }

        /// <summary>The section std.Meta (Description := "..."; Category := "..."; InstPrefix := id; DefaultInstName := id;); empty texts without it.</summary>
        public IModuleMetaData MetaData
        {
            get
            {
                Sec meta = Decl == null ? null : Decl.SectionList.FirstOrDefault(s => string.Equals(s.SecSyn.Name, "std.Meta", StringComparison.OrdinalIgnoreCase));
                return new ModuleMetaData
                {
                    Description = meta == null ? string.Empty : DefValue(meta, "Description") as string ?? string.Empty,
                    Category = meta == null ? string.Empty : DefValue(meta, "Category") as string ?? string.Empty,
                    InstPrefix = meta == null ? string.Empty : DefValue(meta, "InstPrefix") as string ?? string.Empty,
                    DefaultInstName = meta == null ? string.Empty : DefValue(meta, "DefaultInstName") as string ?? string.Empty,
                };
            }
        }

        /// <summary>The sections Proxy of std.Proxies (target: its id; FB := function block;).</summary>
        public IList<IModuleProxyDecl> ProxyDecls
        {
            get
            {
                return SubSections("std.Proxies", "Proxy")
                    .Select(s => (IModuleProxyDecl)new ModuleProxyDecl(s.SecSyn.Target,
                        new ComposerCompileInfo().FindDeclaration(ProjectHandle, ObjectGuid, Convert.ToString(DefValue(s, "FB")))))
                    .ToList();
            }
        }

        /// <summary>DisableParams := TRUE; and DisableToplevel := TRUE; of std.Meta.</summary>
        public EModuleFlags Flags
        {
            get
            {
                Sec meta = Decl == null ? null : Decl.SectionList.FirstOrDefault(s => string.Equals(s.SecSyn.Name, "std.Meta", StringComparison.OrdinalIgnoreCase));
                if (meta == null)
                    return EModuleFlags.None;
                return (true.Equals(DefValue(meta, "DisableParams")) ? EModuleFlags.DisableParams : EModuleFlags.None)
                    | (true.Equals(DefValue(meta, "DisableToplevel")) ? EModuleFlags.DisableToplevel : EModuleFlags.None);
            }
        }

        /// <summary>The type of the variable of the path in the module's function block; empty when it is not found.</summary>
        string VarTypeName(IInstanceAccess access)
        {
            if (access == null || FBDeclaration == null)
                return string.Empty;
            var variable = new ComposerCompileHelpers().FindVar(FBDeclaration, access) as IVar;
            return variable == null || variable.Type == null ? string.Empty : variable.Type.ToString();
        }

        /// <summary>The type of a slot or reference as written (a qualified name), looked up from the module's project.</summary>
        IIECType IecType(object value, bool bPointer)
        {
            string stName = value == null ? null : value.ToString();
            if (string.IsNullOrEmpty(stName))
                return null;
            var type = new IECUserDefType(stName, new SourcePos(ProjectHandle, ObjectGuid, 0, 0, 0));
            return bPointer ? (IIECType)new IECPointerType(type) : type;
        }

        static IEnumerable<string> Modifiers(Sec sec)
        {
            return DefValue(sec, "Modifiers") as IEnumerable<string> ?? new string[0];
        }

        /// <summary>The tasks of std.Toplevel (StandardTask : HIGH|MEDIUM|LOW with Name := task;, CustomTask : method with Priority and Interval); null without that section.</summary>
        public IModuleToplevelInfo ToplevelInfo
        {
            get
            {
                if (Decl == null || !Decl.SectionList.Any(s => string.Equals(s.SecSyn.Name, "std.Toplevel", StringComparison.OrdinalIgnoreCase)))
                    return null;
                var standardTasks = new List<ModuleStandardTaskInfo>();
                foreach (Sec sec in SubSections("std.Toplevel", "StandardTask"))
                {
                    EStandardTask task;
                    if (Enum.TryParse(sec.SecSyn.Target, true, out task) && task <= EStandardTask.Low)
                        standardTasks.Add(new ModuleStandardTaskInfo(task, DefValue(sec, "Name") as string)
                        {
                            Description = DefValue(sec, "Description") as string ?? string.Empty,
                            Flags = (true.Equals(DefValue(sec, "UpdateIOs")) ? EStdTaskFlags.DoUpdateIOS : EStdTaskFlags.None)
                                | (true.Equals(DefValue(sec, "CreateIfMissing")) ? EStdTaskFlags.CreateIfMissing : EStdTaskFlags.None)
                                | (true.Equals(DefValue(sec, "ReadOnly")) ? EStdTaskFlags.ReadOnly : EStdTaskFlags.None),
                        });
                }
                var customTasks = SubSections("std.Toplevel", "CustomTask")
                    .Select(s => (IModuleCustomTaskInfo)new ModuleCustomTaskInfo(s.SecSyn.Target, Convert.ToInt32(DefValue(s, "Priority") ?? "0"), DefValue(s, "Interval") is TimeSpan ? (TimeSpan)DefValue(s, "Interval") : TimeSpan.Zero)
                    {
                        Flags = (true.Equals(DefValue(s, "Shared")) ? EModuleCustomTaskFlags.Shared : EModuleCustomTaskFlags.None)
                            | (true.Equals(DefValue(s, "UpdateIOs")) ? EModuleCustomTaskFlags.DoUpdateIOS : EModuleCustomTaskFlags.None),
                    });
                Sec toplevel = Decl.SectionList.First(s => string.Equals(s.SecSyn.Name, "std.Toplevel", StringComparison.OrdinalIgnoreCase));
                return new ModuleToplevelInfo(standardTasks, customTasks)
                {
                    DefaultHome = DefValue(toplevel, "DefaultHome") == null ? null : DefValue(toplevel, "DefaultHome").ToString(),
                    GVLName = DefValue(toplevel, "GVLName") as string,
                    IsDecoupledModule = true.Equals(DefValue(toplevel, "Decoupled")),
                };
            }
        }

        /// <summary>The sub-sections of those names in the top sections of that name.</summary>
        IEnumerable<Sec> SubSections(string stSection, params string[] names)
        {
            if (Decl == null)
                return new Sec[0];
            return Decl.SectionList.Where(s => string.Equals(s.SecSyn.Name, stSection, StringComparison.OrdinalIgnoreCase))
                .SelectMany(s => s.EntryList.OfType<Sec>())
                .Where(s => names.Any(n => string.Equals(n, s.SecSyn.Name, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The value of the definition in the section (as its type read it); null when it is not written.</summary>
        static object DefValue(Sec sec, string stName)
        {
            Def def = sec.EntryList.OfType<Def>().FirstOrDefault(d => string.Equals(d.DefSyn.Name, stName, StringComparison.OrdinalIgnoreCase));
            return def == null ? null : def.Value;
        }

        public IExtensionDecl GetExtensionDecl(string stId)
        {
            IExtensionDecl decl;
            if (_extensionDecls.TryGetValue(stId, out decl))
                return decl;
            if (Decl != null)
            {
                IExtensionDeclCreator creator = ComposerExtensions.All
                    .Select(e => e.DeclSpec).Where(s => s != null && s.DeclCreators != null)
                    .SelectMany(s => s.DeclCreators)
                    .FirstOrDefault(c => string.Equals(c.Id, stId, StringComparison.OrdinalIgnoreCase));
                if (creator is IExtensionDeclCreator2)
                    decl = ((IExtensionDeclCreator2)creator).Read(ProjectHandle, new ComposerCompileInfo(), Decl);
                else if (creator != null)
                    decl = creator.Read(Decl);
            }
            _extensionDecls[stId] = decl;
            return decl;
        }

        public override string ToString()
        {
            return ModuleName;
        }
    }
}
