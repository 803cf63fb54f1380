/*
 * View-model for one filter choice: a value plus a checked flag, each raising change notification
 * through BaseViewModel only when the new value differs.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public class FilterSourceItem : BaseViewModel
    {
        object data;
        public FilterSourceItem(object data,bool ischecked)
        {
            Data = data;
            IsChecked = ischecked;
        }
        public object Data
        {
            get {
                return data;
            }
            set
            {
                // Compares object references, so a new boxed copy of an equal value still counts
                // as a change.
                if (data != value)
                {
                    data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

        bool isChecked = true;
        public bool IsChecked
        {
            get {
                return isChecked;
            }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        public override string ToString()
        {
            // Data must not be null, since its ToString is called directly.
            return Data.ToString();
        }
    }
}
