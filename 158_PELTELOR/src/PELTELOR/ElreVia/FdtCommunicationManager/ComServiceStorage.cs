/*
 * Tracks registered com services so that responses from devices can be routed back to the right
 * communication callback. A request is stored under its invoke ID. When the first response frame
 * arrives, FindAndUpdateCallback matches the entry by that initial ID and records the
 * communication reference parsed from the frame. Later lookups go by that reference:
 * FindComService appends further invoke IDs to the entry, and FindCallbackByComRef falls back to
 * those IDs, consuming each one it matches. DeleteObsoleteComServiceFromStorage drops an entry by
 * reference. The list is plain and has no locking, so all calls share it unguarded.
 */
using System;
using System.Collections.Generic;
using Jigfdt.Fdt100;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    internal class ComServiceStorage
    {
        private List<ComServiceStorageElement> _comServices = new List<ComServiceStorageElement>();

        internal void AddNewComServiceToStorage(IFdtComService comService, IFdtCommunicationEvents callback, string stInvokeID)
        {
            // Incomplete registrations are ignored without any signal to the caller; the check
            // rejects an empty invoke ID but not a null one.
            if (comService != null && callback != null && stInvokeID != string.Empty)
            {
                _comServices.Add(new ComServiceStorageElement(comService, callback, stInvokeID));
            }
        }

        internal IFdtCommunicationEvents FindAndUpdateCallback(string stFieldbusFrame, string stInvokeID)
        {
            string comRef = ExtractCommunicationReference(stFieldbusFrame);
            foreach(ComServiceStorageElement element in _comServices)
            {
                // The count check guards InitialInvokeID, which indexes element 0. The first entry
                // whose initial ID matches case-insensitively wins, and its reference is
                // overwritten even if it was already set; an unparseable frame stores an empty
                // reference.
                if(element.ListOfInvokeIDs.Count > 0 && element.InitialInvokeID.ToLowerInvariant() == stInvokeID.ToLowerInvariant())
                {
                    element.UpdateComRef(comRef);
                    return element.Callback;
                }
            }
            System.Diagnostics.Debug.Write("Could not find and update callback for DTM response");
            return null;
        }

        internal void DeleteObsoleteComServiceFromStorage(string stFieldbusFrame)
        {
            string comRef = ExtractCommunicationReference(stFieldbusFrame);
            foreach (ComServiceStorageElement element in _comServices)
            {
                // Removes only the first entry with this reference; return right after Remove
                // avoids continuing the enumeration over a changed list. An unparseable frame
                // gives an empty reference, which removes nothing (entries never given one are
                // still pending).
                if (comRef != string.Empty && element.CommunicationReference == comRef)
                {
                    _comServices.Remove(element);
                    return;
                }
            }
        }

        /// <summary>
        /// Only the first entry holding the ID loses it, and only one occurrence of that ID is
        /// removed.
        /// </summary>
        internal void RemoveInvokeIDFromComService(string stInvokeID)
        {
            foreach (ComServiceStorageElement element in _comServices)
            {
                if (element.ListOfInvokeIDs.Contains(stInvokeID))
                {
                    element.RemoveInvokeID(stInvokeID);
                    return;
                }
            }
        }

        /// <summary>
        /// First tries the communication reference (an empty one matches no entry); if none
        /// matches, falls back to invoke IDs and consumes the matched ID so it is not found again.
        /// </summary>
        internal IFdtCommunicationEvents FindCallbackByComRef(string stInvokeID, string stComRef)
        {
            foreach (ComServiceStorageElement element in _comServices)
            {
                if (stComRef != string.Empty && element.CommunicationReference == stComRef)
                {
                    return element.Callback;
                }
            }

            // ComReference not found. Second try.
            foreach (ComServiceStorageElement element in _comServices)
            {
                if (element.ListOfInvokeIDs.Contains(stInvokeID))
                {
                    element.RemoveInvokeID(stInvokeID);
                    return element.Callback;
                }
            }
            System.Diagnostics.Debug.WriteLine("Could not find callback for DTM response.");
            return null;
        }

        internal IFdtCommunicationEvents FindCallback(string stInvokeID, string stFieldbusFrame)
        {
            string comRef = ExtractCommunicationReference(stFieldbusFrame);
            return FindCallbackByComRef(stInvokeID, comRef);
        }

        internal IFdtComService FindComService(string stInvokeID, string stFieldbusFrame)
        {
            string comRef = ExtractCommunicationReference(stFieldbusFrame);
            foreach (ComServiceStorageElement element in _comServices)
            {
                // Unlike the other lookups, an empty reference is not excluded here, so it matches
                // the first entry whose reference is still empty.
                if (element.CommunicationReference == comRef)
                {
                    // Records the new invoke ID so that the fallback in FindCallbackByComRef can
                    // later route by it.
                    element.AddInvokeID(stInvokeID);
                    return element.ComService;
                }
            }
            System.Diagnostics.Debug.WriteLine("Could not find ComService for DTM response");
            return null;
        }

        /// <summary>
        /// Finds the text "communicationReference", then returns what lies between the next two
        /// double quotes, provided it parses as a GUID. For example, communicationReference="abc"
        /// yields "abc", the Guid constructor throws, and the result is empty. The substring is
        /// returned as written, so references that differ only in case or braces compare as
        /// different.
        /// </summary>
        private string ExtractCommunicationReference(string stFieldbusFrame)
        {
            string communicationReferenceGuid = string.Empty;
            int comRefIndex = stFieldbusFrame.IndexOf("communicationReference");
            if (comRefIndex >= 0)
            {
                int firstQuoteIndex = stFieldbusFrame.IndexOf('\"', comRefIndex) + 1;
                int secondQuoteIndex = stFieldbusFrame.IndexOf('\"', firstQuoteIndex);
                // A +1 on a missing quote gives 0, so firstQuoteIndex > 0 rejects it. Equal
                // indices mean empty quotes ("") and are also rejected.
                if (firstQuoteIndex > 0 && secondQuoteIndex > 0 && secondQuoteIndex > firstQuoteIndex)
                {
                    communicationReferenceGuid = stFieldbusFrame.Substring(firstQuoteIndex, (secondQuoteIndex - firstQuoteIndex));
                    try
                    {
                        // The Guid is built only to validate the text; the string itself is
                        // returned.
                        new Guid(communicationReferenceGuid);
                        return communicationReferenceGuid;
                    }
                    catch
                    {
                        System.Diagnostics.Debug.WriteLine("Unexpected XML encountered, extraction of ComRef failed: " + stFieldbusFrame);
                    }
                }
            }
            return string.Empty;
        }
    }
}
