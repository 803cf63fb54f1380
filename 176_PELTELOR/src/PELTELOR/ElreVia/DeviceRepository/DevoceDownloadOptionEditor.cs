/*
 * Supplies an application-level options page for device download settings: name and description
 * come from localized strings, icons are loaded from embedded resources by full resource name, and
 * the page is hidden when device download is not supported.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceRepository
{
    [TypeGuid("{0E43BF81-E078-4C3C-8913-F0B20EAD4C0A}")]
    public class DevoceDownloadOptionEditor : IOptionEditor2
    {
        #region IOptionEditor2 Members

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Application; }
        }

        public string Name
        {
            get { return Strings.DeviceDownloadOptionEditor_Name; }
        }

        public string Description
        {
            get { return Strings.DeviceDownloadOptionEditor_Description; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico"); }
        }

        public Control CreateControl()
        {
            return new DeviceDownloadOptionControl();
        }

        /// <summary>
        /// The control must be the one returned by CreateControl, because it is cast straight to
        /// DeviceDownloadOptionControl and any other control type throws; that control fills in the
        /// message and failing control.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            return ((DeviceDownloadOptionControl)control).Save(ref stMessage, ref failedControl);
        }

        /// <summary>
        /// Visibility is the negation of the global DeviceDownloadNotSupported flag, so the page
        /// shows only while download is supported.
        /// </summary>
        public bool IsVisible()
        {
            return !OptionsHelper.DeviceDownloadNotSupported;
        }

        #endregion
    }
}
