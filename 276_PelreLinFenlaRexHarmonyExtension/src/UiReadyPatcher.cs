/*
 * A patcher exported through MEF as IDIAPatcher and tied to the UIReady event. When it runs, it
 * calls the base patching, creates an IArchivable instance by GUID through ComponentManager, and
 * then applies the manual TraceRefactoringPatch.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.ComponentModel.Composition;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.HarmonyExtension.TraceRefactorPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{71612D5D-A778-468B-A5DB-034EC94304A1}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() :
           base(EventId.UIReady)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            base.DoPatching(targetObj);

            ComponentManager.Singleton.CreateInstance<IArchivable>(new Guid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}"));

            // The bool result is ignored, so a failed patch just leaves Perform unchanged.
            TraceRefactoringPatch.DoPatching();
        }
    }
}
