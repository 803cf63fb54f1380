/*
 * Defines two immutable event payloads: one tells listeners whether changed data needs re-sorting,
 * and the other carries error text with a flag saying whether the message counts as an error.
 */
using System;

namespace PelreLin.FenlaRex.Commission.LCWizard.InterfacesAndEvents
{
    public class DataChangedEventArgs : EventArgs
    {
        private readonly bool _needSort;
        
        public DataChangedEventArgs(bool needSort)
        {
            _needSort = needSort;
        }
        
        public bool NeedSort
        {
            get { return _needSort; }
        }
    }

    public class ComissionErrorEventArgs : EventArgs
    {
        private readonly string _errorText;

        private readonly bool _isError;

        /// <summary>
        /// Both values are set only here and are read-only afterwards, so an instance cannot change
        /// after it is raised.
        /// </summary>
        public ComissionErrorEventArgs(string errorText, bool isError)
        {
            _errorText = errorText;
            _isError = isError;
        }

        public string ErrorText
        {
            get { return _errorText; }
        }

        public bool IsError
        {
            get { return _isError; }
        }
    }
}
