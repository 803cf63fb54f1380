/*
 * Keeps one OnlineWatch per online object in a static list, creating the watch on its first
 * request. Dispose patches remove single entries, and a project switch clears them all.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch
{
    internal static class OnlineWatchFactory
    {
        private static readonly List<OnlineWatch> _listOnlineWatch = new();

        public static void RemoveOnlineWatch(object onlineObj)
        {
            _listOnlineWatch.RemoveAll(item => item.OnlineObject == onlineObj);
        }

        public static OnlineWatch GetOnlineWatch(object onlineObj)
        {
            // Matches by reference, because == on object compares identity. The search is linear
            // in the number of tracked objects.
            var onlineWatch = _listOnlineWatch.Find(item => item.OnlineObject == onlineObj);
            if (onlineWatch == null)
            {
                onlineWatch = new OnlineWatch(onlineObj);
                _listOnlineWatch.Add(onlineWatch);
            }
            return onlineWatch;
        }

        public static void Clear()
        {
            if (_listOnlineWatch == null)
            {
                return;
            }
            foreach (var onlineWatch in _listOnlineWatch)
            {
                // Each watch's expressions are emptied before the list itself is cleared.
                onlineWatch.Clear();
            }
            _listOnlineWatch.Clear();
        }

    }
}
