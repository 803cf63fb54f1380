/*
 * Adds the matching code renames to a refactoring that renames axis-group objects. It gathers
 * rename operations on objects whose type implements IDiaAxisGroupObject, keyed by object GUID,
 * and drops any object whose signature the same refactoring already renames. For each remaining
 * object that has a signature, it adds a signature rename and a variable rename. All object
 * lookups use the primary project.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Refactoring;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    [TypeGuid("{42506184-C16A-4B29-B55F-27E4F3A11580}")]
    internal class DependentRefactoringsProvider : IProvideDependentRefactorings
    {
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            var renNames = new Dictionary<Guid, IRefactoringRenameLanguageModelProvidingObjectOperation>();

            foreach (var pou in args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>())
            {
                if (IsAxisGroupObject(pou.ObjectGuid))
                {
                    // Add throws if two rename operations name the same axis-group object.
                    renNames.Add(pou.ObjectGuid, pou);
                }
            }

            foreach (var ren in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
            {
                if (IsAxisGroupObject(ren.Signature.ObjectGuid))
                {
                    // Removing the entry here stops a second signature rename from being added for
                    // an object the refactoring already covers.
                    renNames.Remove(ren.Signature.ObjectGuid);
                }
            }

            foreach (var drv in renNames.Values)
            {
                if (!this.ExistsSignature(drv.ProjectHandle, drv.ObjectGuid))
                {
                    continue;
                }

                // The signature gets a fixed prefix, so renaming to Axis1 yields
                // _DeltaAxisGroupFB_agAxis1.
                var opSig = this.RefactoringFactories.CreateRenameSignatureOperation(drv.ObjectGuid, drv.Reason, "_DeltaAxisGroupFB_ag" + drv.NewName);
                args.AddOperation(opSig);

                // The variable is addressed by the GUID that GuidsHelper.Increase derives from the
                // object GUID, and it takes the plain new name.
                var opVar = this.RefactoringFactories.CreateRenameVariableOperation(GuidsHelper.Increase(drv.ObjectGuid), drv.OldName, drv.Reason, drv.NewName);
                args.AddOperation(opVar);
            }
        }

        private bool ExistsSignature(int nProj, Guid gdSig)
        {
            IPreCompileContext preCtx;
            return APEnvironment.LanguageModelMgr.FindSignature(gdSig, out preCtx) != null;
        }

        private bool IsAxisGroupObject(Guid gdObj)
        {
            var nProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The && short-circuits, so the meta-object stub is read only for an object that
            // exists.
            return this.ObjMgr.ExistsObject(nProj, gdObj)
                    && typeof(IDiaAxisGroupObject).IsAssignableFrom(this.ObjMgr.GetMetaObjectStub(nProj, gdObj).ObjectType);
        }

        protected IObjectManager8 ObjMgr
        {
            get { return APEnvironment.ObjectMgr; }
        }

        protected IRefactoringFactories RefactoringFactories
        {
            get { return APEnvironment.RefactoringService.Factories; }
        }
    }
}
