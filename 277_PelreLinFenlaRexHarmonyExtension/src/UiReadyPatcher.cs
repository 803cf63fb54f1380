/*
 * Passes views of the main frame to a TypeHintService. On each primary project switch it
 * re-subscribes to ViewOpened, so each newly opened view goes to AttachTypeHint. Until one pass
 * succeeds, it also passes every view that is already open. The service lives as long as the
 * patcher and is disposed and cleared in Dispose.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.ComponentModel.Composition;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia;
using PelreLin.FenlaRex.Controls.InputAssistant;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{1E6F59D2-3887-4448-A6F2-5EB377D9BF82}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>, IPrimaryProjectSwitchedEventHandler, IDisposable
    {
        bool _initChecked = false;
        private TypeHintService _typeHintService = new TypeHintService();
        public UiReadyPatcher() : base(EventId.UIReady)
        {
        }

        public void AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }

        public void BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }

        public void PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // MainFrame is re-read on each access; when the engine frame is not an IFrame17, the
            // switch is ignored and the initial pass stays pending.
            if (MainFrame is null) return;
            // remove event handler to prevent duplicate registration
            MainFrame.ViewOpened -= OnViewOpenedHandler;
            // add handler
            MainFrame.ViewOpened += OnViewOpenedHandler;
            // The handler is attached first, so views opened after this call are still caught once
            // the one-time pass has finished.
            if (!_initChecked)
                InitReplace();

        }
        private IFrame17 MainFrame => APEnvironment.Engine.Frame as IFrame17;
        private void InitReplace()
        {
            foreach (IView view in MainFrame.GetViews())
            {
                _typeHintService.AttachTypeHint(view);
            }
            // This is set only after every view was processed, so if AttachTypeHint throws, the
            // next switch repeats the whole pass.
            _initChecked = true;
        }
        private void OnViewOpenedHandler(object sender, ViewEventArgs e)
        {
            _typeHintService.AttachTypeHint(e.View);
        }

        #region IDisposable Support
        bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _typeHintService?.Dispose();
                    _typeHintService = null;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
