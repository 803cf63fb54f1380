/*
 * Finds message-details handlers among the discovered plug-ins and ranks them for a given message.
 * The constructor fills a static map of handler instances from the plug-in cache.
 * GetMessageDetailsHandlers then asks each handler to score the message and returns the matches,
 * best score first.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    [TypeGuid("{030ABA3C-8020-4BE7-942E-88B8E8BFD214}")]
    public class MessageDetailsHandlerFactory : IMessageDetailsHandlerFactory
    {
        private static readonly Dictionary<Guid, IDiaMessageDetailsHandler> _handlerMap = new Dictionary<Guid, IDiaMessageDetailsHandler>();

        private bool _initialized;
        public MessageDetailsHandlerFactory()
        {
            this.Initialize();
        }

        public IEnumerable<IDiaMessageDetailsHandler> GetMessageDetailsHandlers<T>(IMessage message) where T : class, IDiaMessageDetailsHandler
        {
            // The comparer reverses MatchCode order, so Values come out with the highest score
            // first.
            SortedList<MatchCode, IDiaMessageDetailsHandler> matches = new SortedList<MatchCode, IDiaMessageDetailsHandler>(Comparer<MatchCode>.Create((x, y) => y.CompareTo(x)));

            foreach (var guidToView in _handlerMap)
            {
                MatchCode score = guidToView.Value.GetMatch(message);
                // Unknown means no match. When two handlers give the same score, only the one
                // enumerated first is kept, because SortedList keys must be unique.
                if (!score.Equals(MatchCode.Unknown) && !matches.ContainsKey(score))
                {
                    matches.Add(score, guidToView.Value);
                }
            }
            return matches.Values;
        }

        private void Initialize()
        {
            if (_initialized) return;
            _initialized = true;

            // Each plug-in type registered under the handler interface name is instantiated once.
            // A null result or any exception during creation skips that type.
            foreach (var guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDiaMessageDetailsHandler).FullName, null))
            {
                try
                {
                    IDiaMessageDetailsHandler viewPresenter = ComponentManager.Singleton.CreateInstance<IDiaMessageDetailsHandler>(guid);
                    if (viewPresenter != null)
                        _handlerMap.Add(guid, viewPresenter);
                }
                catch { }
            }
        }
    }
}
