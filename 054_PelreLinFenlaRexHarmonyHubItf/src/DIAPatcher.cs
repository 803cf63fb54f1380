/*
 * Applies every Harmony patch in the assembly that declares T, once per instance, when the event
 * it waits for arrives.
 */
using PELTELOR.ElreVia.Core;
using System.Reflection;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public class DIAPatcher<T> : IDIAPatcher where T : IDIAPatcher
    {
        #region Fields

        protected bool _isPatched;
        protected readonly EventId TargetEventId;

        #endregion

        #region Ctor

        public DIAPatcher(EventId targetEventId) => TargetEventId = targetEventId;

        #endregion

        #region Methods

        /// <summary>
        /// 呼叫 Patching 方法
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="targetObj"></param>
        public void DoPatching(EventId eventId, object targetObj)
        {
            // Exact equality on the flags enum: a patcher waiting for UIReady ignores a call
            // carrying UIReady | OnLoadComplete.
            if (eventId != TargetEventId)
                return;

            DoPatching(targetObj);
        }

        /// <summary>
        /// 注入部分需額外傳入依附資訊
        /// </summary>
        /// <param name="targetObj"></param>
        protected virtual void DoPatching(object targetObj)
        {
            // Repeated events or calls return here, so the assembly is not patched twice by this
            // instance.
            if (_isPatched)
                return;

            Harmony harmony = new Harmony(nameof(T));
            harmony.PatchAll(typeof(T).Assembly);
            _isPatched = true;
        }

        #endregion
    }
}
