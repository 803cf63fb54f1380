// Stand-in of the host (IDE core) type PreCompileUtilities: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's precompile utilities over the stand-in's precompiled model and library references. A library is an open
    /// project whose id is the library's display name; a namespace path names library references (by their namespace) from
    /// the library managers of the project down.
    /// </summary>
    internal class PreCompileUtilities : IPreCompileUtilities4, IPreCompileUtilities6, IPreCompileUtilities8
    {
        /// <summary>
        /// The expression prefixed with the name of the compiled application (the stand-in language model names a
        /// variable of an application that way); unchanged when the application is not compiled.
        /// </summary>
        public string AddDeviceApplicationPrefix(string stExpression, Guid applicationGuid)
        {
            var languageModelMgr = Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() as LanguageModelManager;
            CompiledApplication application = languageModelMgr?.GetApplication(applicationGuid);
            return application == null ? stExpression : application.Name + "." + stExpression;
        }

        /// <summary>
        /// The variable names of the expression, read (a component access hands on its left side, an index access its
        /// variable and its indexes, a call its inputs), in the scope of the signature.
        /// </summary>
        public void VisitAllVariables(IVariableVisitor visitor, ISignature4 signature, IPreCompileContext9 context, IExpression expression)
        {
            if (visitor == null || expression == null)
                return;
            var scope = (context == null ? null : context.CreatePrecompileScope(signature == null ? Guid.Empty : signature.ObjectGuid)) as IPrecompileScope5;
            Visit(visitor, expression, scope);
        }

        /// <summary>The standard traversal of a statement or expression in the scope of the signature (see <see cref="StandardTreeTraversal"/>).</summary>
        public void DoStandardTreeTraversal(IExprementVisitorNoTraversion visitor, ISignature4 signature, IPreCompileContext9 context, IExprement exprement)
        {
            StandardTreeTraversal.Run(visitor, signature, context, exprement);
        }

        static void Visit(IVariableVisitor visitor, IExpression expression, IPrecompileScope5 scope)
        {
            if (expression is IVariableExpression variable)
                visitor.visit(variable, AccessFlag.READ, scope);
            else if (expression is OperatorExpression op)
                foreach (IExpression operand in op.Operands)
                    Visit(visitor, operand, scope);
            else if (expression is CompoAccessExpression compo)
                Visit(visitor, compo.Left, scope);
            else if (expression is IndexAccessExpression index)
            {
                Visit(visitor, index.Var, scope);
                foreach (IExpression access in index.Accesses)
                    Visit(visitor, access, scope);
            }
            else if (expression is CallExpression call)
                foreach (IAssignmentExpression input in call.InputAssigns)
                    Visit(visitor, input.RValue, scope);
            else if (expression is ConversionExpression conversion)
                Visit(visitor, conversion.Exp, scope);
        }

        public IManagedLibrary GetManagedLib(ILibManItem item)
        {
            if (item is IManagedLibManItem)
                return ((IManagedLibManItem)item).ManagedLibrary;
            if (item is IPlaceholderLibManItem)
                return ((IPlaceholderLibManItem)item).EffectiveResolution;
            return null;
        }

        public IProject GetProjectFromLibManItem(ILibManItem item)
        {
            IManagedLibrary library = GetManagedLib(item);
            if (library == null)
                return null;
            return SystemInstances.Engine.Projects.Projects.FirstOrDefault(p => string.Equals(p.Id, library.DisplayName, StringComparison.OrdinalIgnoreCase));
        }

        public IProject GetProjectByLibNamespacePath(int nProjectHandle, string stNamespacePath)
        {
            IProject project = SystemInstances.Engine.Projects.Projects.FirstOrDefault(p => p.Handle == nProjectHandle);
            foreach (string stNamespace in (stNamespacePath ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (project == null)
                    return null;
                ILibManItem item = LibraryReferences(project.Handle).FirstOrDefault(i => string.Equals(i.Namespace, stNamespace, StringComparison.OrdinalIgnoreCase));
                project = item == null ? null : GetProjectFromLibManItem(item);
            }
            return project;
        }

        public bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject lookIn, Guid gdApp, IProject lookFor)
        {
            return GetItemPathFromProjectRec(itemPath, lookIn, gdApp, lookFor, null);
        }

        public bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject lookIn, Guid gdApp, IProject lookFor, IGetLibInformation libInfo)
        {
            return FindPath(itemPath, lookIn, lookFor, new HashSet<int>());
        }

        bool FindPath(Stack<ILibManItem> itemPath, IProject lookIn, IProject lookFor, HashSet<int> visited)
        {
            if (lookIn == null || lookFor == null)
                return false;
            if (lookIn.Handle == lookFor.Handle)
                return true;
            if (!visited.Add(lookIn.Handle))
                return false;
            foreach (ILibManItem item in LibraryReferences(lookIn.Handle))
            {
                itemPath.Push(item);
                if (FindPath(itemPath, GetProjectFromLibManItem(item), lookFor, visited))
                    return true;
                itemPath.Pop();
            }
            return false;
        }

        /// <summary>The library references of the library managers of the project.</summary>
        static IEnumerable<ILibManItem> LibraryReferences(int nProjectHandle)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            foreach (Guid guid in objectMgr.GetAllObjects(nProjectHandle))
            {
                var libMan = objectMgr.GetObjectToRead(nProjectHandle, guid).Object as ILibManObject;
                if (libMan == null)
                    continue;
                foreach (ILibManItem item in libMan)
                    yield return item;
            }
        }

        public IGetLibInformation CreateBufferLibInfo()
        {
            return new LibInformation();
        }

        public IGetLibInformation CreateLibInfo()
        {
            return new LibInformation();
        }

        public IVariable FindVar(ISignature2 signature, string stName, out ISignature owner)
        {
            owner = signature;
            var precompiled = signature as PrecompileSignature;
            return precompiled == null ? null : precompiled.FindVariable(stName);
        }

        public IEvaluationContext CreateContext3(int nProjectHandle, int nContextProjectHandle, Guid objectGuid, IGetLibInformation libInfo)
        {
            return new EvaluationContext();
        }

        /// <summary>The stand-in's evaluation context carries nothing: the precompiled model is one for all.</summary>
        public IEvaluationContext GetContextFromSignature(int nProjectHandle, ISignature signature)
        {
            return new EvaluationContext();
        }

        /// <summary>The precompiled signature of that name (IEC names without case), or null.</summary>
        public ISignature2 FindTypeSignature2(IEvaluationContext context, string stType)
        {
            ILanguageModelManager lmm = Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            var manager = lmm as LanguageModelManager;
            if (manager == null || string.IsNullOrEmpty(stType))
                return null;
            return manager.AllPrecompiledSignatures(true, true)
                .FirstOrDefault(s => string.Equals(s.Name, stType, StringComparison.OrdinalIgnoreCase)) as ISignature2;
        }

        /// <summary>The stand-in's signatures hold no alias base types: an alias does not resolve (null).</summary>
        public IType ResolveAliasType(IEvaluationContext context, IType type)
        {
            return null;
        }

        public IConstantEvaluator CreateConstantEvaluator(IEvaluationContext context)
        {
            return new ConstantEvaluator();
        }

        sealed class LibInformation : IGetLibInformation
        {
        }

        sealed class EvaluationContext : IEvaluationContext
        {
        }

        /// <summary>Folds expressions of literals (the stand-in's parser); a name is no constant (null).</summary>
        sealed class ConstantEvaluator : IConstantEvaluator
        {
            public ILiteralValue Evaluate(string stExpression)
            {
                ILanguageModelManager lmm = Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
                IExpression expression = ((IParser2)lmm.CreateParser(lmm.CreateScanner(stExpression, false, false, false, false))).ParseExpression();
                return expression == null ? null : expression.Literal(null);
            }
        }
    }
}
