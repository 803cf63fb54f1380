using PELTELOR.ElreVia.ProjectArchive;
using GalaSoft.MvvmLight;
using System;


namespace PelreLin.FenlaRex.StartupCommand
{
    /// <summary>
    /// ArchiveCategoryItem view model
    /// </summary>
    class ArchiveCategoryItem : ObservableObject
    {
        private bool _isSelected;
        private string _name;

        /// <summary>
        /// Only the name is taken from the category. The caller sets the GUID afterwards.
        /// </summary>
        public ArchiveCategoryItem(IProjectArchiveCategory category)
        {
            Name = category.Name;
        }

        /// <summary>
        /// get/set archive category guid  
        /// </summary>
        public Guid ArchiveCategoryGuid { get; set; }
        /// <summary>
        /// get/set Is archive category selected  
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// get/set archive category name  
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
    }
}
