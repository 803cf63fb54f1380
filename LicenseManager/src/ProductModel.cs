// Written for this build (not shipped): the licence manager's table of the licences of a container.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>The licences of the chosen container: one row each, with its name and state.</summary>
    internal class ProductModel : AbstractTreeTableModel
    {
        public ProductModel(IEnumerable<ILicenseInfo> licenses)
        {
            UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, null, null, true);
            UnderlyingModel.AddColumn(Strings.ColumnState, HorizontalAlignment.Left, null, null, true);
            if (licenses != null)
            {
                foreach (ILicenseInfo license in licenses)
                    UnderlyingModel.AddRootNode(new LicenseNode(license));
            }
        }
    }

    /// <summary>A licence in the table, with the texts the dialog's detail fields show.</summary>
    internal class LicenseNode : ITreeTableNode
    {
        public LicenseNode(ILicenseInfo license)
        {
            License = license;
        }

        public ILicenseInfo License { get; }

        public string Name => License.Name ?? string.Empty;
        public string Company => License.Company ?? string.Empty;
        public string Description => License.Description ?? string.Empty;
        public string UnitCounter => License.UnitCounter.ToString(CultureInfo.CurrentCulture);
        public string UsagePeriod => License.UsagePeriod.ToString(CultureInfo.CurrentCulture);
        public string FeatureMap => License.FeatureMap.ToString(CultureInfo.CurrentCulture);
        public string FirmCode => License.FirmCode.ToString(CultureInfo.CurrentCulture);
        public string ProductCode => License.ProductCode.ToString(CultureInfo.CurrentCulture);
        public string ActivationTime => Time(License.ActivationTime);
        public string ExpirationTime => Time(License.ExpirationTime);

        public string Quantity
        {
            get
            {
                uint nQuantity;
                string stAddition;
                if (!License.GetQuantity(out nQuantity, out stAddition))
                    return string.Empty;
                return string.IsNullOrEmpty(stAddition) ? nQuantity.ToString(CultureInfo.CurrentCulture) : nQuantity + " " + stAddition;
            }
        }

        static string Time(DateTime time)
        {
            return time == DateTime.MinValue ? string.Empty : time.ToString(CultureInfo.CurrentCulture);
        }

        public ITreeTableNode Parent => null;
        public bool HasChildren => false;
        public int ChildCount => 0;
        public ITreeTableNode GetChild(int nIndex) { throw new ArgumentOutOfRangeException(nameof(nIndex)); }
        public int GetIndex(ITreeTableNode node) { return -1; }
        public void SwapChildren(int nIndex1, int nIndex2) { }

        public object GetValue(int nColumnIndex)
        {
            return nColumnIndex == 0 ? Name : License.State.ToString();
        }

        public void SetValue(int nColumnIndex, object value) { }
        public bool IsEditable(int nColumnIndex) { return false; }
    }
}
