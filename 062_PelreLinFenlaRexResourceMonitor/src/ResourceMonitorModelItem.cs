/*
 * Small observable items that the monitor binds to. ApplicationItem reports selection changes both
 * through its own event and through property-change notification. MemoryAreaItem and CoreItem only
 * carry values.
 */
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    class ApplicationItem : ObservableObject
    {
        private bool _isSelected;

        private string _appName;

        public ApplicationItem(string name, Guid guid)
        {
            AppName = name;
            AppGuid = guid;
        }

        //Select changed event will be triggered when any application item's selected state is changed;
        public event EventHandler AppSelectChangedEvent;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The event and the notification are raised on every assignment, even when the
                // value does not change.
                _isSelected = value;

                // The event fires before PropertyChanged, so its handlers run while bindings still
                // hold the old state.
                if (AppSelectChangedEvent != null)
                {
                    AppSelectChangedEvent(this, EventArgs.Empty);
                }
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public string AppName
        {
            get { return _appName; }
            set
            {
                _appName = value;
                RaisePropertyChanged(nameof(AppName));
            }
        }

        public Guid AppGuid { get; set; }
    }

    /// <summary>
    /// Name, capacity and used size of one memory area; these auto-properties raise no
    /// notifications.
    /// </summary>
    public class MemoryAreaItem : ObservableObject
    {
        public string MemoryName { get; set; }

        public int MaxSize { get; set; }

        public int UsedSize { get; set; }
    }

    /// <summary>
    /// Identifier and usage text for one CPU core, kept as strings.
    /// </summary>
    public class CoreItem : ObservableObject
    {
        public string CoreId { get; set; }

        public string CoreUsage { get; set; }
    }
}
