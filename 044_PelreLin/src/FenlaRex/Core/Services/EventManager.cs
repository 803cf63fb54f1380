using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    // Applies a singleton pattern to little complexity when create instance and better performance when create or invoke event
    [TypeGuid("{46794230-B5E9-422C-8179-842AB02AC8C9}")]
    public sealed class EventManager : IEventManager
    {
        // For better multi-thread safeness
        // Prepared to handle <eventName, eventRaiser> pair.
        // Due to the DesingEditor=>CategorySettingRequested => MainWindow.CategorySettingRequested
        // => DiaCategoriesManager.TryApplyCategoryChange =>CategoryChanging => MainWindow.OnCategoryChanging
        // => PromptSaveChanges => UpdateParser =>? GxlParser.GxlFileName
        // MainWindow.CategorySettingRequested can not be invoked before CategoryChanging complete:
        // stop the stack to prevent this situation to happen.
        private ConcurrentStack<KeyValuePair<string, IEventSource>> eventStack = new ConcurrentStack<KeyValuePair<string, IEventSource>>();

        private static EventManager instance;
        private Dictionary<string, EventPublisherBase> eventPublisherDic = new Dictionary<string, EventPublisherBase>();

        static EventManager()
        {
            instance = new EventManager();
        }
        private EventManager() { }

        public static IEventManager Instance
        {
            get
            {
                return instance;
            }
        }

        public bool IsPreviousEventFiredByMe(IEventSource src)
        {
            if (eventStack.Any())
            {
                // Wait for a while to make sure the event has been pushed into container
                int waitCounter = 5;
                KeyValuePair<string, IEventSource> curEvent;
                // TryPeek is retried at most five times, 10 ms apart, so a caller waits about 50
                // ms at worst.
                while (!eventStack.TryPeek(out curEvent) && waitCounter > 0)
                {
                    // Still during pushing process
                    waitCounter--;
                    Thread.Sleep(10);
                }
                // If the stack empties during the wait, curEvent stays default and its Value is
                // null, so this returns false for any non-null source.
                return curEvent.Value == src; // Fired by myself
            }

            // An empty stack means no event is in progress, which counts as fired by the caller.
            return true; // No events fired before
        }

        public int EventStackDeeps => eventStack.Count;

        public IList<KeyValuePair<string, IEventSource>> GetEventStackSnapshot()
        {
            // Copies the entries into a new list, so later pushes and pops do not change what the
            // caller sees.
            return eventStack.Select(eventInfo => new KeyValuePair<string, IEventSource>(eventInfo.Key, eventInfo.Value)).ToList();
        }


        public bool AreEventsSameCategory()
        {
            // Zero or one event in progress always counts as one category.
            if(EventStackDeeps <= 1)
            {
                return true;
            }

            // First() on a ConcurrentStack is the most recently pushed entry, which every other
            // entry is compared against.
            var eventCategory = eventStack.First().Value.Category;
            if (eventStack.Any(eventInfo => eventInfo.Value.Category != eventCategory))
            {
                return false;
            }

            return true;
        }
        public bool AddEventPublisher<TEventArgs>(string eventName, EventPublisher<TEventArgs> eventPublisher) where TEventArgs : EventArgs
        {
            // The first publisher registered under a name wins; a duplicate name is rejected
            // rather than replaced.
            if (this.eventPublisherDic.ContainsKey(eventName))
            {
                return false;
            }

            this.eventPublisherDic.Add(eventName, eventPublisher);
            return true;
        }

        public bool RemoveEventPublisher(string eventName)
        {
            if (this.eventPublisherDic.ContainsKey(eventName))
            {
                this.eventPublisherDic.Remove(eventName);
                return true;
            }
            return false;
        }

        public string[] GetEventPublisherNames()
        {
            return this.eventPublisherDic.Keys.ToArray();
        }
        public void RaiseEvent<TEventArgs>(string eventName, IEventSource sender, TEventArgs e) where TEventArgs : EventArgs
        {
            var pub = this.GetEventPublisher<TEventArgs>(eventName);
            // Unknown names and type mismatches are ignored, and nothing is pushed.
            if (pub == null)
            {          
                return;
            }    
            // The pushed source is the publisher's own Sender, not the sender argument, which is
            // never used here.
            eventStack.Push(new KeyValuePair<string, IEventSource>(eventName, pub.Sender));
            try
            {
                pub.RaiseEvent(e);
            }
            finally
            {
                // Wait for a while to make sure the event has been popped from container
                int waitCounter = 5;
                // Pops once the handlers have returned or thrown, so nested raises unwind in order;
                // after five failed tries it gives up without popping.
                while (!eventStack.TryPop(out var curEvent) && waitCounter > 0)
                {
                    // Still during pushing process
                    waitCounter--;
                    Thread.Sleep(10);
                }
            }
        }

        public void AddEventHandler<TEventArgs>(string eventName, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs
        {
            EventPublisher<TEventArgs> pub = null;
            try
            {
                pub = GetEventPublisher<TEventArgs>(eventName);
                // A null publisher from an unknown name goes to the weak event manager, and its
                // failure is rethrown here with the event name.
                EventSubscriber<TEventArgs>.AddHandler(pub, handler);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Unable to add event handler to EventPublisher {0}.", eventName), e);
            }
        }

        public void RemoveEventHandler<TEventArgs>(string eventName, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs
        {
            EventPublisher<TEventArgs> pub = GetEventPublisher<TEventArgs>(eventName);

            if(pub == null)
            {
                return;
            }

            EventSubscriber<TEventArgs>.RemoveHandler(pub, handler);
        }

        private EventPublisher<TEventArgs> GetEventPublisher<TEventArgs>(string eventName) where TEventArgs : EventArgs
        {
            if (this.eventPublisherDic.ContainsKey(eventName))
            {
                // A publisher registered with other event-args types yields null here, as if the
                // name were unknown.
                return this.eventPublisherDic[eventName] as EventPublisher<TEventArgs>;
            }

            return null;
        }

    }

    /// <summary>
    ///  More information about weak events can be found at
    ///  https://msdn.microsoft.com/en-us/library/aa970850(v=vs.110).aspx
    /// </summary>
    /// <remarks>
    /// Resharper marks this class as "redundant type arguments" but it can not be removed 
    /// or the compilation will not find the methods in the static WeakEventManager class
    /// </remarks>
    internal static class EventSubscriber<TEventArgs> where TEventArgs : EventArgs
    {
        public static void AddHandler(EventPublisher<TEventArgs> source, EventHandler<TEventArgs> OnEvent)
        {
            // This build: a runtime without WPF's weak event manager (Mono) subscribes the handler plainly.
            try { AddWeakHandler(source, OnEvent); } catch (TypeLoadException) { source.Event += OnEvent; }
        }

        private static void AddWeakHandler(EventPublisher<TEventArgs> source, EventHandler<TEventArgs> OnEvent)
        {
            // The handler is held weakly, so a subscriber that is otherwise unreferenced can be
            // collected without being removed first.
            System.Windows.WeakEventManager<EventPublisher<TEventArgs>, TEventArgs>.AddHandler(source, nameof(EventPublisher<TEventArgs>.Event), OnEvent);
        }

        public static void RemoveHandler(EventPublisher<TEventArgs> source, EventHandler<TEventArgs> OnEvent)
        {
            try { RemoveWeakHandler(source, OnEvent); } catch (TypeLoadException) { source.Event -= OnEvent; } // this build: as AddHandler
        }

        private static void RemoveWeakHandler(EventPublisher<TEventArgs> source, EventHandler<TEventArgs> OnEvent)
        {
            System.Windows.WeakEventManager<EventPublisher<TEventArgs>, TEventArgs>.RemoveHandler(source, nameof(EventPublisher<TEventArgs>.Event), OnEvent);
        }
    }
}
