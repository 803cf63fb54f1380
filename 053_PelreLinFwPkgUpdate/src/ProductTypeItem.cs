/*
 * Builds the firmware tree node for one catalog product, displayed under the matching device's
 * name rather than the product id. It adds one selectable version item per catalog version.
 */
using PelreLin.FenlaRex.Core.Interface;
using System;

namespace PelreLin.FwPkg.Update
{
    // Firmware -> productType
    internal class ProductTypeItem : ParentDownloadItemBase
    {
        public ProductTypeItem(ProductInfo product, string deviceName, FirmwareOnlineDownloadVM onlineDownloadVM)
        {
            DisplayName = deviceName;

            Init(product, onlineDownloadVM);
        }

        private void Init(ProductInfo product, FirmwareOnlineDownloadVM vm)
        {
            foreach (var versionItem in product.Versions)
            {
                // The version string becomes the row's name, Name is the file name, and the type
                // and id go into the download path.
                var item = new VersionItem(versionItem.Version, product.Type, product.Id, versionItem.Name, versionItem.Md5, vm);
                Children.Add(item);
            }
        }
    }
}
