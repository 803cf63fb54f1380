/*
 * Maps operation type names to config handler instances. The map is static and shared by all
 * factories. The first construction or Initialize call that finds it empty creates one instance of
 * each IDeviceConfigHandler type in the plug-in cache and keys it by OperationType; when two
 * handlers report the same type, the first is kept. Later calls return at once unless the map is
 * still empty.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("E0F30174-0EB1-42E4-911B-F3148552F71B")]
    public class ConfigHandlerFactory : IConfigHandlerFactory
    {
        /// <summary>
        /// Shared by every factory instance and filled only once.
        /// </summary>
        private static Dictionary<string, IDeviceConfigHandler> _handlerMap = new Dictionary<string, IDeviceConfigHandler>();

        public ConfigHandlerFactory()
        {
            Initialize();
        }

        public static void Initialize()
        {
            // A non-empty map counts as initialized, so an empty scan is repeated on the next
            // call.
            if (_handlerMap.Count > 0)
                return;

            Guid[] handlers = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceConfigHandler).FullName, (VersionConstraint)null);
            foreach (var handlerCO in handlers)
            {
                IDeviceConfigHandler handler = ComponentManager.Singleton.CreateInstance<IDeviceConfigHandler>(handlerCO);
                if (handler != null && !_handlerMap.ContainsKey(handler.OperationType))
                {
                    _handlerMap.Add(handler.OperationType, handler);
                }
            }
        }

        public static Dictionary<string, IDeviceConfigHandler> HandlerMap
        {
            get { return _handlerMap; }
        }

        public IDeviceConfigHandler GetDeviceConfigHandler(string operationType)
        {
            IDeviceConfigHandler handler = null;
            // Returns null for an operation type with no registered handler.
            HandlerMap.TryGetValue(operationType, out handler);
            return handler;
        }
    }
}
