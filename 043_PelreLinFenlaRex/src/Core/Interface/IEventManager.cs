using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    ///<summary>
    ///The FenlaRex Event Manager
    ///To support raising, cancelling an event in a hierarchical way 
    ///The traditional 'event' is implemented using inverted dependencies，
    ///which may cause problem as baseline's event will be called solely 
    ///even when our uv plug-in has been present
    ///This scenario exists when we are loading projects
    ///In the view of the __C05like_DragAndDrop case, canceling an event is also hierarchical
    ///such as cancellation of dragover in the leaf dragover will prevent its drag operation to reach the base dragover to get called.
    ///this event manager will address this problem,and make the event system customized 
    /// </summary>
    public interface IEventManager
    {
        /// <summary>
        /// Add an Event named the string and corresponding and 
        /// keep a list to already registered events.
        /// </summary>
        /// <param name="eventName">events published in the family with eventName</param>
        /// <param name="eventPublisher">hold on to the source of the certain event</param>        
        /// <typeparam name="TEventArgs">event args passed as parameters for the event</typeparam>        
        /// <returns>true if success</returns>
        bool AddEventPublisher<TEventArgs>(string eventName, EventPublisher<TEventArgs> eventPublisher) where TEventArgs : EventArgs;


        /// <summary>
        /// Remove an Event named the string from the firing list.
        /// </summary>
        /// <param name="eventName">name</param>
        /// <returns>true if success</returns>
        bool RemoveEventPublisher(string eventName);

        /// <summary>
        /// Get all the registered eventnames as string
        /// </summary>
        /// <returns></returns>
        string[] GetEventPublisherNames();

        /// <summary>
        /// Raise an event regardless of the state of handlers in the EventSourceStack
        /// This is a strategy to bypass current "cacade" design.
        /// </summary>
        void RaiseEvent<TEventArgs>(string eventName, IEventSource sender, TEventArgs e) where TEventArgs : EventArgs;

        /// <summary>
        /// Add one event handler to FireEventStack
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        /// <typeparam name="TEventArgs">event args passed as parameters for the event</typeparam>
        void AddEventHandler<TEventArgs>(string eventName, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs;


        /// <summary>
        /// Remove one event handler to FireEventStack
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        /// <typeparam name="TEventArgs">event args passed as parameters for the event</typeparam>
        void RemoveEventHandler<TEventArgs>(string eventName, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs;

        /// <summary>
        /// Get a snapshot of the storage list 
        /// </summary>
        /// <returns>a snapshot of the stack</returns>
        IList<KeyValuePair<string, IEventSource>> GetEventStackSnapshot();

        /// <summary>
        /// Events are stored in the deep way
        /// </summary>
        int EventStackDeeps { get; }

        /// <summary>
        /// see if the all firing events are of same category
        /// </summary>
        bool AreEventsSameCategory();
    }

    /// <summary>
    /// Factory to new IEventManager instance
    /// </summary>
    public interface IEventMgrFactory
    {
        /// <summary>
        /// Create an event manager
        /// </summary>
        /// <returns></returns>
        IEventManager Create();
    }
}
