/*
 * Collects messages so they can be added, read and cleared, and raises a collection-changed event
 * so that views can follow the list.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System.Collections.Generic;

  internal interface IParamMessageService
  {
    event System.Collections.Specialized.NotifyCollectionChangedEventHandler MessageListChanged;

    IEnumerable<IMessage> GetMessages();

    void Clear();

    void AddMessage(IMessage msg);
  }
}
