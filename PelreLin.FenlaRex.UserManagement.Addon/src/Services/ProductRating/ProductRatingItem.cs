// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// one line of the rating dialog, with only the members its code uses.
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.UserManagement.Addon.Services.ProductRating
{
    /// <summary>A rating criterion as the dialog shows it: its name, the stars chosen and the user's comment.</summary>
    public class ProductRatingItem : ViewModelBase
    {
        int _selectedStarIndex;
        string _comments;

        public ProductRatingItem(string name)
        {
            Name = name;
        }

        public int Id { get; set; }

        public string Name { get; }

        public int SelectedStarIndex
        {
            get => _selectedStarIndex;
            set => Set(ref _selectedStarIndex, value);
        }

        public string Comments
        {
            get => _comments;
            set => Set(ref _comments, value);
        }
    }
}
