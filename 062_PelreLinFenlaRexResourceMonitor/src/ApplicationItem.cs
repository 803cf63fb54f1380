/*
 * Holds one application's name, identifier and selection flag for data binding. Every setter
 * raises PropertyChanged with its own property name, and changing the selection also raises
 * AppSelectChangedEvent so that an owner can react.
 */
namespace PelreLin.FenlaRex.ResourceMonitor
{
    using System;
    using System.ComponentModel;

    internal class ApplicationItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised on every IsSelected assignment, even when the value does not change. The
        /// constructor writes the fields directly, so it raises neither event.
        /// </summary>
        public event EventHandler AppSelectChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged;

        private Guid _appGuid;

        private string _appName;

        private bool _isSelected;

        public ApplicationItem(string name, Guid guid)
        {
            _appName = name;
            _appGuid = guid;
        }

        public string AppName
        {
            get
            {
                return _appName;
            }
            set
            {
                _appName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AppName"));
            }
        }

        public Guid AppGuid
        {
            get
            {
                return _appGuid;
            }
            set
            {
                _appGuid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AppGuid"));
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
                // The sender and the arguments are both null, so a handler cannot tell which item
                // changed.
                AppSelectChangedEvent?.Invoke(null, null);
            }
        }
    }
}
