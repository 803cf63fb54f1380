// Written for this build (060's own code, not shipped): one row of the processing window's progress list.
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// One step of the running backup/restore as the processing window shows it: its title, its share of the whole bar
    /// (Percent) and how far it is (ProgressValue of ProgressTotalItems).
    /// </summary>
    public class ProgressItem : ObservableObject
    {
        private string _progressTitle;
        private double _percent;
        private int _progressTotalItems;
        private int _progressValue;

        public string ProgressTitle
        {
            get { return _progressTitle; }
            set { Set(ref _progressTitle, value); }
        }

        public double Percent
        {
            get { return _percent; }
            set { Set(ref _percent, value); }
        }

        public int ProgressTotalItems
        {
            get { return _progressTotalItems; }
            set { Set(ref _progressTotalItems, value); }
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set { Set(ref _progressValue, value); }
        }
    }
}
