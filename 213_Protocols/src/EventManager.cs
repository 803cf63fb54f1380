/*
 * Re-raises the language model manager's compile and location events, and the primary project
 * structure's transaction events, as events of its own. It also tracks whether a compile or
 * location is in progress. OnAllSystemInstancesAvailable does the wiring, so nothing is forwarded
 * before it runs. Before-compile and before-location handlers set the flag, and the after handlers
 * clear it once their own subscribers have run. The extended compile events pair the original
 * arguments with the editors supplied by a group-editor run.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Editors;
using CodeBase.CommonInterfaces;
using System;

namespace Protocols
{
    /// <inheritdoc/>
    [TypeGuid("{4c851d98-0345-4d9f-b094-319e23c9ede2}")]
    [SystemInterface("CodeBase.CommonInterfaces.IEventManager")]
    public class EventManager : IEventManager, ISystemInstanceRequiresInitialization
    {
        /// <inheritdoc/>
        public event EventHandler<PSChangedEventArgs> TransactionCompleted;

        /// <inheritdoc/>
        public event CompileEventHandler BeforeCompile;

        /// <inheritdoc/>
        public event CompileEventHandler AfterCompile;

        /// <inheritdoc/>
        public event AddLanguageModelEventHandler AddLateLanguageModel;

        /// <inheritdoc/>
        public event CompileEventHandler AfterLocation;

        /// <inheritdoc/>
        public event EventHandler<IExtendedCompileEventArgs> BeforeCompileExtended;

        /// <inheritdoc/>
        public event EventHandler<IExtendedCompileEventArgs> AfterCompileExtended;

        /// <inheritdoc/>
        public event EventHandler IsCompilingOrLocatingChanged;

        /// <inheritdoc/>
        public bool IsCompilingOrLocating { get; private set; }

        /// <inheritdoc/>
        public void OnAllSystemInstancesAvailable()
        {
            // The event subscriptions below are never removed in this class, so this instance
            // keeps receiving the manager's events for as long as the manager lives.
            var languageModelManager = AP.LanguageModelMgr;
      
            languageModelManager.BeforeCompile += OnBeforeCompileWrapper;
            languageModelManager.AfterCompile += OnAfterCompileWrapper;
            languageModelManager.AfterLocation += OnAfterLocationWrapper;
            languageModelManager.AddLateLanguageModel += OnAddLateLanguageModelWrapper;
            languageModelManager.BeforeLocation += OnBeforeLocationWrapper;

            // Transaction forwarding is attached only when a primary-project switch is reported.
            // The handler subscribes to the new project's structure.
            AP.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // A null new project, meaning no primary project, attaches nothing.
            if (newProject != null)
            {
                var ps = (IProjectStructure2)(AP.ObjectMgr.GetProjectStructure(newProject.Handle));
                ps.TransactionCompleted += OnTransactionCompleted;
            }
        }

        private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            // The original sender, the project structure, is passed on unchanged, whereas the
            // compile events pass this manager as sender.
            TransactionCompleted?.Invoke(sender, e);
        }

        private void OnBeforeCompileWrapper(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // forceFireEvent makes the change event fire even when the flag is already true. For
            // example, if BeforeLocation set it true and BeforeCompile follows, isChanged is false
            // but listeners are still notified.
            SetCompilingOrLocation(true, true);

            BeforeCompile?.Invoke(this, e);
            RaiseExtendedCompileEvent(BeforeCompileExtended, e);
        }

        private void OnAfterCompileWrapper(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // Subscribers run before the flag is cleared, so during AfterCompile they still see
            // IsCompilingOrLocating as true.
            AfterCompile?.Invoke(this, e);
            RaiseExtendedCompileEvent(AfterCompileExtended, e);

            SetCompilingOrLocation(false, false);
        }

        private void RaiseExtendedCompileEvent(EventHandler<IExtendedCompileEventArgs> eventHandler, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs compileEventArgs)
        {
            // With no subscriber, group editors are not run at all.
            if (eventHandler == null)
            {
                return;
            }

            // The handler is invoked inside the callback, so the arguments carry the editors
            // instance provided for that run, and all subscribers share one args object.
            AP.GroupEditorsMgr.RunGroupEditors(editors =>
            {
                var args = new ExtendedCompileEventArgs(compileEventArgs, editors);
                eventHandler(this, args);
            });
        }

        private void OnAddLateLanguageModelWrapper(object sender, AddLanguageModelEventArgs e)
        {
            if (AddLateLanguageModel != null)
                AddLateLanguageModel(this, e);
        }

        private void OnBeforeLocationWrapper(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // Not forced: the change event fires only if the flag was false beforehand.
            SetCompilingOrLocation(true);
        }

        private void OnAfterLocationWrapper(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            if (AfterLocation != null)
                AfterLocation(this, e);

            // Clearing the flag after AfterLocation lets its handlers still observe that a
            // location is in progress.
            SetCompilingOrLocation(false);
        }

        private void SetCompilingOrLocation(bool newValue, bool forceFireEvent = false)
        {
            // Example: the flag is false and SetCompilingOrLocation(false) is called, so isChanged
            // is false and nothing fires. With forceFireEvent true, the event fires anyway.
            bool isChanged = newValue != IsCompilingOrLocating;
            IsCompilingOrLocating = newValue;
            if ((isChanged || forceFireEvent) && IsCompilingOrLocatingChanged != null)
            {
                IsCompilingOrLocatingChanged(this, EventArgs.Empty);
            }
        }
    }
}
