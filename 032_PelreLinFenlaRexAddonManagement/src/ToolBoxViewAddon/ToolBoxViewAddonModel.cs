/*
 * Keeps one shared model that forwards host events to the optional toolbox view manager add-on
 * imported through MEF. Nothing is forwarded until Init runs. Init subscribes to the object added,
 * removed and renamed events, and each of them becomes ObjectModified; it also subscribes to
 * engine exiting and UI ready. When the UI is ready, the frame's ViewOpened event is hooked so
 * each opened view reaches the add-on. On exit the add-on's SaveDate runs.
 */
using System.ComponentModel.Composition;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.AddonManagement.Resources;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AddonManagement.ToolBoxViewAddon
{
    internal class ToolBoxViewAddonModel : IMEFModel
    {
        /// <summary>
        /// Single shared instance: CalleTiaFactory reads the add-on through it, and GetInstance
        /// returns it.
        /// </summary>
        public static ToolBoxViewAddonModel Instance { get; } = new ToolBoxViewAddonModel();

        // AllowDefault (this build): the toolbox add-on (part 051) may be absent; every call below skips a missing one.
        [Import(typeof(ICalleTiaManager), AllowDefault = true)]
        private ICalleTiaManager _toolBoxViewManagerAddon;

        /// <summary>
        ///     DIA toolbox view manager addon, prepared for toolbox view addon calls.
        /// </summary>
        public ICalleTiaManager ToolBoxViewManagerAddon
        {
            get { return _toolBoxViewManagerAddon; }
            set { _toolBoxViewManagerAddon = value; }
        }

        #region IMEFModel members
        public IMEFModel GetInstance()
        {
            return Instance;
        }

        public void Init()
        {
            // Init events that notify the toolbox view manager addon
            // about project and engine changes.
            InitEvents();
        }

        public void InitEvents()
        {
            // Monitore on project objects changing
            var objMgr = APEnvironment.ObjectMgr;
            objMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            objMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            objMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);

            APEnvironment.Engine.Exiting += new EngineStateHandler(OnEngineExiting);
            APEnvironment.Engine.UIReady += new EngineStateHandler(OnEngineUIReady);
        }

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            ToolBoxViewManagerAddon?.ObjectModified();
		}

        private void OnEngineUIReady()
        {
            // ViewOpened is hooked only if the add-on is present at this moment. The frame is cast
            // to IFrame2 to reach that event, and an explicit cast throws if the frame does not
            // implement it. The handler then removes itself from UIReady, so the hook is added at
            // most once even if UIReady fires again.
            if (ToolBoxViewManagerAddon != null)
                ((IFrame2)APEnvironment.Engine.Frame).ViewOpened += Frame_ViewOpened;

            APEnvironment.Engine.UIReady -= OnEngineUIReady;
        }

        private void OnEngineExiting()
        {
            ToolBoxViewManagerAddon?.SaveDate();
        }

        private void Frame_ViewOpened(object sender, ViewEventArgs e)
        {
            ToolBoxViewManagerAddon?.ViewOpened(e.View);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            ToolBoxViewManagerAddon?.ObjectModified();
		}

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            ToolBoxViewManagerAddon?.ObjectModified();
		}
        #endregion
    }
}
