/*
 * Holds one registered com service together with its callback, a communication reference that
 * stays empty until ComServiceStorage sets it, and a list of invoke IDs seeded with the ID given
 * at construction.
 */
using System.Collections.Generic;
using Jigfdt.Fdt100;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    internal class ComServiceStorageElement
    {
        private IFdtComService _comService;
        private IFdtCommunicationEvents _callback;
        private string _stComRef = string.Empty;
        private List<string> _stInvokeIDs = new List<string>();

        internal ComServiceStorageElement(IFdtComService comService, IFdtCommunicationEvents callback, string stInvokeID)
        {
            _comService = comService;
            _callback = callback;
            _stInvokeIDs.Add(stInvokeID);
        }

        internal IFdtComService ComService
        {
            get
            {
                return _comService;
            }
        }

        internal IFdtCommunicationEvents Callback
        {
            get
            {
                return _callback;
            }
        }

        internal string InitialInvokeID
        {
            get
            {
                // Returns whatever sits at index 0. After RemoveInvokeID removes that entry the
                // next ID moves up, and on an empty list this throws ArgumentOutOfRangeException.
                return _stInvokeIDs[0];
            }
        }

        internal List<string> ListOfInvokeIDs
        {
            get
            {
                // Returns the live list, not a copy, so changes made through it alter this
                // element.
                return _stInvokeIDs;
            }
        }

        internal string CommunicationReference
        {
            get
            {
                return _stComRef;
            }
        }

        internal void UpdateComRef(string stComRef)
        {
            _stComRef = stComRef;
        }

        internal void AddInvokeID(string stInvokeID)
        {
            _stInvokeIDs.Add(stInvokeID);
        }

        internal void RemoveInvokeID(string stInvokeID)
        {
            // List.Remove drops only the first occurrence, so a duplicate added through
            // AddInvokeID stays.
            _stInvokeIDs.Remove(stInvokeID);
        }
    }
}
