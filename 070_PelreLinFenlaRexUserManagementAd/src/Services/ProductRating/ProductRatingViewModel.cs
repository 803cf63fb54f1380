/*
 * Backs a product rating dialog. Constructing it with a non-null user starts loading rating
 * parameters from the Rating service; each parameter becomes a ProductRatingItem, and the loading
 * tip is hidden once at least one arrives. Sending builds one UserRatingV2 per item from its star
 * index and comments, and submits them all in one call. A true result raises CloseEvent. A load
 * failure logs, shows an offline prompt and raises CloseEvent. A send failure logs, prompts and is
 * reported as success, so the dialog still closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PelreLin.DranoVel.Web.Service;
using PelreLin.FenlaRex.CommonUtilities;
using DIAStudio.Web.Common;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace PelreLin.FenlaRex.UserManagement.Addon.Services.ProductRating;

public class ProductRatingViewModel : ViewModelBase
{
    private readonly ObservableCollection<ProductRatingItem> _items;
    private readonly User User;
    private Visibility loadingVisible;

    public event Action CloseEvent;

    public Visibility LoadingTipVisible
    {
        get => loadingVisible;
        set => Set(ref loadingVisible, value);
    }

    public ObservableCollection<ProductRatingItem> Items => _items;
    /// <summary>
    /// A new RelayCommand is built each time this property is read.
    /// </summary>
    public RelayCommand SendCommand => new(OnSend, true);

    public ProductRatingViewModel(User authRes)
    {
        _items = new ObservableCollection<ProductRatingItem>();
        User = authRes;
        LoadingTipVisible = Visibility.Visible;
        if (User != null)
        {
            // Not awaited: the constructor returns while the fetch runs, and errors are handled
            // inside. With a null user the list stays empty and the loading tip stays visible.
            SetRatingParameterAsync();
        }
    }

    private async Task SetRatingParameterAsync()
    {
        try
        {
            // The parameters are requested for app id 4 and the assembly's major.minor version,
            // e.g. "1.2".
            var rsp = await new Rating()
                .GetRatingParameterV2(4,
                    GetType().Assembly.GetName().Version.ToString(2),
                    GetLanguageString());
            // An empty response leaves the old items in place and the loading tip visible.
            if (rsp.Any())
            {
                _items.Clear();
                foreach (var ratingParam in rsp)
                {
                    var ratingItem = new ProductRatingItem(ratingParam.Name)
                    {
                        Id = ratingParam.Id
                    };
                    _items.Add(ratingItem);
                }

                LoadingTipVisible = Visibility.Collapsed;
            }
        }
        catch (Exception ex)
        {
            APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            APEnvironment.MessageService.Prompt(Resource.BOP_INTERNET_OFFLINE);
            var action = CloseEvent;
            // No subscriber means nothing to close.
            if (action == null) return;
            action();
        }
    }

    private string GetLanguageString()
    {
        // These culture IDs are the Chinese cultures, which send their own IETF tag (2052 gives
        // "zh-CN"). Every other culture falls back to "en-US".
        switch (CultureInfo.CurrentUICulture.LCID)
        {
            case 4:
            case 1028:
            case 2052:
            case 3076:
            case 31748:
                return CultureInfo.CurrentUICulture.IetfLanguageTag;
        }

        return "en-US";
    }

    private void OnSend()
    {
        // The continuation reads the finished task's result, and only a true result closes the
        // dialog.
        SendUserRatingAsync().ContinueWith(result =>
        {
            if (result.Result)
            {
                CloseEvent.Invoke();
            }
        });
    }

    private async Task<bool> SendUserRatingAsync()
    {
        var sendResult = false;
        try
        {
            if (User != null)
            {
                var ratingService = new Rating();
                var se = new List<UserRatingV2>();
                foreach (var ratingItem in _items)
                {
                    var score = new UserRatingV2
                    {
                        Rating = ratingItem.SelectedStarIndex,
                        ParameterId = ratingItem.Id,
                        AppId = 4,
                        UserId = User.UserId,
                        AppVersion = GetType().Assembly.GetName().Version.ToString(4),
                        Comments = ratingItem.Comments
                    };
                    se.Add(score);
                }

                sendResult = await ratingService.SubmitUserRatingV2(se);
            }
        }
        catch (Exception ex)
        {
            APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            APEnvironment.MessageService.Prompt(Resource.BOP_INTERNET_OFFLINE);
            // Reporting true after the offline prompt lets OnSend close the dialog rather than
            // leave it open.
            sendResult = true;
        }

        return sendResult;
    }
}
