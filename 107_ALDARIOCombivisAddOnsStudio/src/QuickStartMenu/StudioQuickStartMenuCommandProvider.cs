/*
 * Supplies the quick start menu entries as an iterator that wraps existing standard commands by
 * GUID through QuickStartMenuHelper. The sample project and source upload entries are always
 * produced, and the license request entry is added only while the CV_FULL license is not valid.
 * Because the method is lazy, the license check runs when the sequence is enumerated, and again on
 * each new enumeration.
 */
using ALDARIO.Combivis.Base.QuickStartMenu;
using System;
using System.Collections.Generic;
using ALDARIO.Combivis.Base.QuickStartMenu.QuickStartMenuUtilities;
using ALDARIO.Utilities.Icons;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.WPFLibrary.Interop.ExtensionMethods;
using ALDARIO.Combivis.AddOns.Studio.Properties;
using ALDARIO.Security.Licensing;

namespace ALDARIO.Combivis.AddOns.Studio.QuickStartMenu
{
    [TypeGuid("{FE4D565A-D8F8-460C-8F12-EDC22CE1B1C7}")]
    public class StudioQuickStartMenuCommandProvider : IQuickStartMenuCommandProvider
    {
        public static readonly Guid GUID_OpenALDARIOSampleProjectCommand = new Guid("{A3F0D99B-CFFD-4c13-B7AE-98DB55CDAB55}");
        public static readonly Guid GUID_SourceUploadCommand = new Guid("{5637cd44-cb3d-4f7c-ba9a-80e81482cd7b}");
        /// <summary>
        /// Same GUID as the TypeGuid of LicenseInfoCommand, so this entry refers to that command.
        /// </summary>
        public static readonly Guid GUID_LicenseRequestCommand = new Guid("{A3931889-12AB-4A63-93D6-62CCFEFA6E85}");

        public IEnumerable<IQuickStartMenuCommand> GetQuickStartMenuCommands()
        {
            yield return QuickStartMenuHelper.CreateQuickStartCommandFromStandardCommand(GUID_OpenALDARIOSampleProjectCommand,
                                                                                         QuickStartMenuHelper.Category_PLC,
                                                                                         int.MaxValue);

            // Only the source upload entry gets its own tooltip and its own icon, converted from a
            // Win32 icon to a bitmap and then to a WPF BitmapSource.
            yield return QuickStartMenuHelper.CreateQuickStartCommandFromStandardCommand(GUID_SourceUploadCommand,
                                                                                         QuickStartMenuHelper.Category_PLC,
                                                                                         int.MaxValue,
                                                                                         icon: IconList.ELREVIA_Device.ToBitmap().ToBitmapSource(),
                                                                                         iconTooltip: Resources.rsSourceUploadQuickStartCommandTooltip);

            // show LicenseRequestCommand only if no license available
            if (ALDARIO_LicenseChecker.SINGLETON.CheckLicense("CV_FULL") != LICENSE_STATE.VALID)
            {
                // Unlike the other two entries, this one goes in the Online category.
                yield return QuickStartMenuHelper.CreateQuickStartCommandFromStandardCommand(GUID_LicenseRequestCommand,
                                                                                             QuickStartMenuHelper.Category_Online,
                                                                                             int.MaxValue);
            }
        }
    }
}
