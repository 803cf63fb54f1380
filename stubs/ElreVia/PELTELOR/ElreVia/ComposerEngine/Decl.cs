// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type Decl: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A declaration (POU, interface) as the composer sees it: a signature of the stand-in's precompiled model.</summary>
    public class Decl : IDecl3
    {
        internal Decl(PrecompileSignature signature, PreCompileContext context)
        {
            Signature = signature;
            Context = context;
            Pos = new SourcePos(context.ProjectHandle, signature.ObjectGuid, 0, 0, 0);
        }

        internal PrecompileSignature Signature { get; }

        internal PreCompileContext Context { get; }

        public string Name
        {
            get { return Signature.OrgName; }
        }

        public ISourcePos Pos { get; }

        public System.Collections.Generic.IEnumerable<IVar> AllVariables
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(Signature.Variables, v => (IVar)new Var(v, Pos))); }
        }

        public System.Collections.Generic.IEnumerable<IVar> Inputs
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(AllVariables, v => v.Kind == EVarKind.Input)); }
        }

        public System.Collections.Generic.IEnumerable<IVar> Outputs
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(AllVariables, v => v.Kind == EVarKind.Output)); }
        }

        /// <summary>The variables of no input, output or in-out section.</summary>
        public System.Collections.Generic.IEnumerable<IVar> Locals
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(AllVariables, v => v.Kind == EVarKind.Local)); }
        }

        public System.Collections.Generic.IEnumerable<IVar> InOuts
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(AllVariables, v => v.Kind == EVarKind.InOut)); }
        }


        /// <summary>An interface of the precompiled model is an interface; a function block, program or function counts as function block.</summary>
        public EDeclType DeclType
        {
            get { return Signature.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.KInterfaceDecl ? EDeclType.Interface : EDeclType.FunctionBlock; }
        }
        public override bool Equals(object obj)
        {
            var other = obj as Decl;
            return other != null && other.Pos.ProjectHandle == Pos.ProjectHandle && other.Signature.ObjectGuid == Signature.ObjectGuid;
        }

        public override int GetHashCode()
        {
            return Signature.ObjectGuid.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
