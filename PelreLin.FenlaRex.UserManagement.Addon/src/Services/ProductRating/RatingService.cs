// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// the rating service of the add-on, which shows its rating dialogs.
using DIAStudio.Web.Common;
using PelreLin.FenlaRex.UserManagement.Addon.Interface;

namespace PelreLin.FenlaRex.UserManagement.Addon.Services.ProductRating
{
    /// <summary>Shows the rating dialog and the prompt that asks for a rating.</summary>
    public class RatingService : IRatingService
    {
        public void ShowRatingDialog(User user)
        {
            using (var view = new ProductRatingView(new ProductRatingViewModel(user)))
                view.ShowDialog();
        }

        /// <summary>Whether the user chose to rate the product.</summary>
        public bool PromptRatingDialog()
        {
            return new PromptProductRatingView().ShowDialog() == true;
        }
    }
}
