/*
 * Holds the data for one parameter-list report section: a title, a description, one
 * ParameterReportItem per list entry, and flags for which table columns and page items to show. It
 * can be built from an IParameterList or from a name, a comment and ready-made items. The
 * visibility flags and ImagePath are plain settable properties that start as false and null.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Reporting
{
    using System.Collections.Generic;
    using System.Linq;


    public class ParameterListReportItem
    {
        private string _title;
        private string _description;
        private List<ParameterReportItem> _parameters;
        

        /// <summary>
        /// Chains to the other constructor, turning each entry of parameterList.Entries into a
        /// ParameterReportItem; the lazy Select runs when that constructor copies it into a list.
        /// </summary>
        public ParameterListReportItem(IParameterList parameterList)
            : this(parameterList.Name, parameterList.Comment, parameterList.Entries.Select(entry => new ParameterReportItem(entry)))
        {
        }

        public ParameterListReportItem(string name, string comment, IEnumerable<ParameterReportItem> parameters)
        {
            // Enumerates parameters once into a new list, so the items are fixed here and later
            // changes to the source sequence do not show up.
            this._parameters = new List<ParameterReportItem>(parameters);
            this._title = name;
            this._description = comment;
        }

        public string Title
        {
            get { return this._title; }
        }

        public string Description
        {
            get { return this._description; }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers who add or remove items change
        /// this report item.
        /// </summary>
        public List<ParameterReportItem> Parameters
        {
            get { return this._parameters; }
        }


        public bool ColumnVisibility_Index { get; set; }
        public bool ColumnVisibility_Device { get; set; }
        public bool ColumnVisibility_Address { get; set; }
        public bool ColumnVisibility_Set { get; set; }
        public bool ColumnVisibility_SubIndex { get; set; }
        public bool ColumnVisibility_RWFlags { get; set; }
        public bool ColumnVisibility_IDText { get; set; }
        public bool ColumnVisibility_Name { get; set; }
        public bool ColumnVisibility_UserDefName { get; set; }
        public bool ColumnVisibility_OfflineValue { get; set; }
        public bool ColumnVisibility_OnlineValue { get; set; }
        public bool ColumnVisibility_Comment { get; set; }

        public bool ItemVisibility_Title { get; set; }
        public bool ItemVisibility_Description { get; set; }
        public bool ItemVisibility_DateTime { get; set; }
        public bool ItemVisibility_PageNumbers { get; set; }
        public bool ItemVisbility_Image { get; set; }
        public string ImagePath { get; set; }



    }
}
