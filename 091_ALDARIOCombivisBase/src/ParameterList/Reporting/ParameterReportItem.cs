/*
 * Copies one parameter list entry into plain string properties for reporting. The constructor
 * reads every column once through GetColumnContent and stores the text, so the item is a snapshot.
 * Later changes to the entry do not show up unless a new item is built.
 */
using System;
using System.Linq;
using System.Windows;

using ALDARIOParameterModelInterfaces;

namespace ALDARIO.Combivis.Base.ParameterList.Reporting
{
    public class ParameterReportItem
    {
        private IParameterListEntry _entry;

        /// <summary>
        /// The entry must not be null: the first GetColumnContent call would throw a
        /// NullReferenceException before any property is set.
        /// </summary>
        public ParameterReportItem(IParameterListEntry entry)
        {
            _entry = entry;

            Index = _entry.GetColumnContent(ParameterListColumnIndex.Index);
            DeviceRef = _entry.GetColumnContent(ParameterListColumnIndex.DeviceRef);
            Address = _entry.GetColumnContent(ParameterListColumnIndex.Address);
            Set = _entry.GetColumnContent(ParameterListColumnIndex.Set);
            SubIndex = _entry.GetColumnContent(ParameterListColumnIndex.SubIndex);
            RWFlags = _entry.GetColumnContent(ParameterListColumnIndex.RWFlags);
            IDText = _entry.GetColumnContent(ParameterListColumnIndex.IDText);
            Name = _entry.GetColumnContent(ParameterListColumnIndex.Name);
            UserDefName = _entry.GetColumnContent(ParameterListColumnIndex.UserDefName);
            // Offline and online values are read as two separate columns, so a report can show
            // both side by side.
            OfflineValue = _entry.GetColumnContent(ParameterListColumnIndex.OfflineValue);
            OnlineValue = _entry.GetColumnContent(ParameterListColumnIndex.OnlineValue);
            Comment = _entry.GetColumnContent(ParameterListColumnIndex.Comment);
        }

        /// <summary>
        /// The setters are public, so report code can change a copied value without touching the
        /// underlying entry.
        /// </summary>
        public string Index { get; set; }
        public string DeviceRef { get; set; }
        public string Address { get; set; }
        public string Set { get; set; }
        public string SubIndex { get; set; }
        public string RWFlags { get; set; }
        public string IDText { get; set; }
        public string Name { get; set; }
        public string UserDefName { get; set; }
        public string OfflineValue { get; set; }
        public string OnlineValue { get; set; }
        public string Comment { get; set; }
    }
}
