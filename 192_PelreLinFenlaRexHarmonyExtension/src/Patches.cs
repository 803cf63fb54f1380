using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.LanguageModelManager.Signature;
using PELTELOR.ElreVia.RecipeManObject;
// ReSharper disable RedundantUsingDirective (because of PreProcessorDirective)
// ReSharper disable UnusedMember.Global
namespace PelreLin.FenlaRex.HarmonyExtension.LoadProjectPatch;

#region BuildCommandHelperPatch

// Prevents a new code generation from starting while another one is still in progress.

[DiaAutoHarmonyPatch("{0C55DA1D-4482-4558-B903-6A65C137474D}", "PELTELOR.ElreVia.BuildCommands.BuildCommandHelper", "GenerateCode")]
static class BuildCommandHelperPatch
{
    static bool _isInBuildProgress;

    static bool Prefix(out bool __state)
    {
        // Returning false skips the original GenerateCode, so a request made during a running
        // build is dropped, not queued.
        __state = false;
        if (_isInBuildProgress) return false;
        _isInBuildProgress = true;
        __state = true;
        return true;
    }

    public static void Postfix(bool __state)
    {
        if (__state)
            _isInBuildProgress = false;
    }

    [HarmonyFinalizer()]
    public static Exception Finalizer(Exception __exception, bool __state)
    {
        // The flag is cleared here as well as in Postfix so that a build that throws does not
        // block every later build.
        if (__state)
            _isInBuildProgress = false;
        // Returning null from a Harmony finalizer swallows any exception thrown by GenerateCode,
        // so a failed build does not propagate to the caller.
        return null;
    }
}
#endregion

#region APEnvironment Class
static class APEnvironment
{
    /// <summary>
    /// Lazy defers dependency injection until a property is first read, so the services are
    /// resolved only once the component model is available.
    /// </summary>
    static Lazy<DependencyBag> s_bag = new(() => new DependencyBag());

    public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

    public static IEngine3 Engine => s_bag.Value.ElreViaEngineProvider.Value;

    public static IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

    public static ILMServiceProvider3 LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

    public static void Initialize()
    { }
}

class DependencyBag : IDependencyInjectable
{
    public DependencyBag()
    {
        // Injection fills the provider properties below; they are null before this call returns.
        ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    public void InjectionComplete()
    {
    }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine3> ElreViaEngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILMServiceProvider3> LMServiceProviderProvider { get; private set; }
}
#endregion

#region LanguageModelManagerSignaturePatch
// Clear and insert variables in one operation.
// This helps to reduce events on the changed event.
[DiaAutoHarmonyPatch("{B4C0C448-BE76-4F08-86A0-B0E2D8C761A0}", "PELTELOR.ElreVia.LanguageModelManager.Signature.Signature", "set_AllVariables")]
static class LanguageModelManagerSignaturePatch
{
    static bool Prefix(object __instance, IList<_IVariable> value)
    {
        // Safety: prevent conversion error when this object is unexpected.
        if (__instance is not _ISignature sig)
            return true;

        // Get the signature's internal variable list.
        var varList = Reflection.GetPrivateFieldValue(sig, "m_alVariables") as IList<_IVariable>;

        // This list will not change while we're here. Therefore, lock on the object, then clear and insert.
        lock (varList)
        {
            varList.Clear();

            // Inserting at ascending indexes keeps the order of value; an empty value leaves the
            // list empty.
            var nIndex = 0;
            foreach (var variable in value)
                sig.InsertVariable(variable, nIndex++);
        }

        // Returning false skips the original setter, so the list is filled only by the inserts
        // above.
        return false;
    }
}
#endregion

#region RecipeManObjectGetLanguageModelPatch
[DiaAutoHarmonyPatch("{DC77639C-E0EC-4CBE-9CAB-982B656ACA8E}", "PELTELOR.ElreVia.RecipeManObject.RecipeManObject", "GetLanguageModel")]
static class RecipeManObjectGetLanguageModelPatch
{
#pragma warning disable IDE0060 // Remove unused parameter
    static bool IsProjectLoaded()
    {
        // A project loads items lazily - but all of the items needed for language-model lazy load
        // might not be available at the same time, even if no projects shown as loading in the object mgr.
        //
        // We need to wait until the app-level objects are loaded so that the lazy-load completes correctly.
        // If these objects do not exist, dependents that requested the language environment may not properly
        // initialize.

        if (APEnvironment.Engine.Projects.PrimaryProject is null)
            return false;

        var objMgr = APEnvironment.ObjectMgr;
        foreach (var currentProject in APEnvironment.Engine.Projects.Projects)
        {
            // Only projects that provide a language model must finish loading; other projects are
            // ignored.
            if (currentProject.HasAttribute(ProjectAttributes.ProvidesLanguageModel) &&
                !objMgr.IsLoadProjectFinished(currentProject.Handle, out _))
                return false;
        }

        return true;
    }

    static bool s_bLazyLoadAttached;

    /// <summary>
    /// Returning true lets the original GetLanguageModel run once every language-model project has
    /// loaded.
    /// </summary>
    static bool Prefix(ref string __result)
    {
        if (!IsProjectLoaded())
        {
            AttachToLMMLazyLoadEvent();
            // While projects are still loading, the recipe object gets an empty language model;
            // the handler attached above updates it once lazy loading completes.
            __result = string.Empty;
            return false;
        }
        
        return true;
    }

    static void AttachToLMMLazyLoadEvent()
    {
        // Many early requests can arrive before loading ends; the flag keeps the handler
        // subscribed only once.
        if (s_bLazyLoadAttached) return;
        APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
        s_bLazyLoadAttached = true;
    }

    static void OnAfterLazyLibraryLoad(object sender, EventArgs e)
    {
        // We want to suppress OnChanged events while we lazy-load libraries with project.
        var lmm = sender as _ILanguageModelManagerConsolidated;
        // When the sender is not the consolidated manager, changed events stay unsuppressed and
        // the precompile check below is skipped.
        if (lmm != null)
            lmm.SuppressChangedEvents = true;

        // Start a lengthy operation
        var callback = APEnvironment.Engine.StartLengthyOperation();

        try
        {
            // Update the language models of all recipe manager objects in the primary project.

            var primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject;
            // This return still passes through finally, so event suppression, cursor and the
            // lengthy operation are always restored.
            if (primaryProjectHandle is null) 
                return;

            var recipeMan = new List<IMetaObjectStub>();
            foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle.Handle))
            {
                var objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle.Handle, guid);
                // The type is checked on the stub, so objects that are not recipe managers are
                // never fully loaded here.
                if (typeof(IRecipeManObject).IsAssignableFrom(objStub.ObjectType))
                    recipeMan.Add(objStub);
            }

            Cursor.Current = Cursors.WaitCursor;
            // The task total equals the object count, and progress runs from 0 to count minus 1;
            // with three recipe objects it reports 0, 1 and 2.
            callback.NextTask(Resource.UPDATE_LANGUAGE_MODEL, recipeMan.Count, "");
            for (var i = 0; i < recipeMan.Count; i++)
            {
                var recipeObjStub = recipeMan[i];
                var fullName = APEnvironment.ObjectMgr.GetFullName(primaryProjectHandle.Handle, recipeObjStub.ObjectGuid);

                // Update progress bar status - file descriptor
                callback.TaskProgress(fullName, i);

                APEnvironment.Engine.UpdateLanguageModel(primaryProjectHandle.Handle, recipeObjStub.ObjectGuid);
            }

            // Finish precompile checks when the delayed loader has no pending callback.
            if (lmm != null && Reflection.GetPrivateFieldValue(lmm.DelayedLoader, "_callback") == null)
                (APEnvironment.LMServiceProvider.PreCompileService as ILMPreCompileCheckerService)!.FinishPrecompileChecks();
        }
        finally
        {
            if (lmm != null)
                lmm.SuppressChangedEvents = false;

            Cursor.Current = Cursors.Default;

            // End lengthy operation
            callback.Finish();

            // Unsubscribing after one run means the next early request attaches again; clearing
            // the flag after the removal keeps the two in step.
            APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= OnAfterLazyLibraryLoad;
            s_bLazyLoadAttached = false;
        }
    }
}
#endregion

/// <summary>
/// This patcher is required to satisfy ELREVIA in order to start patching.
/// </summary>
[Export(typeof(IDIAPatcher))]
[DiaPatcher("{571616F0-8D20-444F-8A47-02F9A971DB2F}")]
public class UiReadyPatcher() : DIAPatcher<UiReadyPatcher>(EventId.UIReady);
