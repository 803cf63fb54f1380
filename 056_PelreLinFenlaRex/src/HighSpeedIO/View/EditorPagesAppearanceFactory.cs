/*
 * Decides whether the device editor shows each editor page opened on a high-speed I/O device.
 * ShowEditor asks GetShowHidePredict for a predicate. GetPageIndex maps the page to a column
 * through its PageIdentifier, and GetObjectIndex maps the connector's device to a row through the
 * Utilities checks. The predicate then comes from _objectPageMatrix. For the built-in I/O device's
 * I/O mapping page it comes instead from _IoMappingPageMatrix, keyed by a prefix of the page name.
 * Predicates run on every call, so option and registry settings are read fresh each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using Microsoft.Win32;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    [TypeGuid("{E48CBA64-F165-410B-B84A-E9B87668CEA0}")]
    internal class EditorPagesAppearanceFactory : IAppearancePageFactory2
    {
        #region private static attributes & constants

        /// <summary>
        /// Constant predicates used for pages whose visibility does not depend on any setting.
        /// </summary>
        private static readonly Func<bool> Show = () => true;

        private static readonly Func<bool> Hide = () => false;

        /// <summary>
        /// The Digital I/O parameter page needs only the generic configuration option.
        /// </summary>
        private static readonly Func<bool> DioParamPredict = () => ShowParameterPage();

        /// <summary>
        /// Pages using these two predicates need both checks in ShowInternalPage to pass.
        /// </summary>
        private static readonly Func<bool> IecObjPredict = () => ShowInternalPage();

        private static readonly Func<bool> SoParamPredict = () => ShowInternalPage();

        /// <summary>
        /// Column count of _objectPageMatrix; the three constants below are its column indices.
        /// </summary>
        private const int PAGE_COUNT = 3;
        private const int IO_MAPPING_PAGE = 0;        //must identical with _objectPageMatrix
        private const int PARAM_PAGE = 1;
        private const int IEC_OBJ_PAGE = 2;

        /// <summary>
        /// Row count of _objectPageMatrix. The constants below are row indices in matrix order, so
        /// a new device kind needs a constant, a matrix row and a check in GetObjectIndex.
        /// </summary>
        private const int OBJ_COUNT = 11;  //must identical with _objectPageMatrix
        private const int BUILTIN_IO_OBJ = 0;
        private const int DIGITAL_IO_OBJ = 1;
        private const int SSI_ENCODER_OBJ = 2;
        private const int ENCODER_AXIS_OBJ = 3;
        private const int PULSE_ENCODER_OBJ = 4;
        private const int TIMER_OBJ = 5;
        private const int COUNTER_OBJ = 6;
        private const int CAPTURE_OBJ = 7;
        private const int COMPARE_OBJ = 8;
        private const int PULSE_OUTPUT_AXIS_OBJ = 9;
        private const int PULSE_OUTPUT_OBJ = 10;

        /// <summary>
        /// These names are the keys of _IoMappingPageMatrix. They must match the prefix cut from
        /// the page name exactly, including case.
        /// </summary>
        private const string BUILTIN_IO_INTERFACE_NAME = "BuiltIn_IO";
        private const string PO_AXIS_INTERFACE_NAME = "Pulse_Output_Axis";
        private const string CAP_COM_INTERFACE_NAME = "Capture_Compare";
        private const string PULSE_ENCODER_INTERFACE_NAME = "Pulse_Encoder";
        private const string SSI_ENCODER_INTERFACE_NAME = "SSI_Encoder";
        private const string DIO_INTERFACE_NAME = "DIO";

        /// <summary>
        /// Of the built-in device's I/O mapping pages, only the BuiltIn_IO one is shown. Page names
        /// whose prefix is not listed here fall back to Show.
        /// </summary>
        private readonly Dictionary<string, Func<bool>> _IoMappingPageMatrix = new Dictionary<string, Func<bool>>
            {
                {BUILTIN_IO_INTERFACE_NAME, Show},
                {DIO_INTERFACE_NAME, Hide},
                {SSI_ENCODER_INTERFACE_NAME, Hide},
                {PULSE_ENCODER_INTERFACE_NAME, Hide},
                {CAP_COM_INTERFACE_NAME, Hide},
                {PO_AXIS_INTERFACE_NAME, Hide}
            };
        
        // Criterion to decide whether an Editor Page is shown/hided:
        // Connector type (*_IO_mapping, *_Parameter, *_IEC_Objects(Matrix[0] describes special case for I/O mapping) with concrete Device.
        private readonly Func<bool>[,] _objectPageMatrix = new Func<bool>[OBJ_COUNT, PAGE_COUNT]
            {
                {Show,  SoParamPredict, Show    },      //BuiltIn IO
                {Show,  DioParamPredict, IecObjPredict},//Digital IO
                {Hide,  SoParamPredict, IecObjPredict  },//SSI_Encoder
                {Hide,  SoParamPredict, IecObjPredict  },//Encoder_Axis
                {Hide,  SoParamPredict, IecObjPredict  },//Pulse_Encoder
                {Hide,  SoParamPredict, IecObjPredict  },//Timer
                {Hide,  SoParamPredict, IecObjPredict  },//Counter
                {Hide,  SoParamPredict, IecObjPredict  },//Capture
                {Hide,  SoParamPredict, IecObjPredict  },//Compare
                {Hide,  SoParamPredict, IecObjPredict  },//Pulse_Output_Axis
                {Hide,  SoParamPredict, IecObjPredict  },//Pulse_Output
            };

        #endregion

        #region private static methods

        /// <summary>
        /// Reads the bool ShowGenericConfiguration from a fixed sub key of the applications option
        /// root. The result is false when no bool value is stored.
        /// </summary>
        private static bool ShowParameterPage()
        {
            bool result = false;
            IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Applications).CreateSubKey("{5F370A46-A40D-41dd-9B9E-8094E2158F4C}");
            if (key.HasValue("ShowGenericConfiguration", typeof(bool)))
            {
                result = (bool)key["ShowGenericConfiguration"];
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the generic configuration option is on and the Enable value under
        /// the HSIO key in HKEY_LOCAL_MACHINE is a non-empty string. A missing key or value reads
        /// as null and gives false.
        /// </summary>
        private static bool ShowInternalPage()
        {
            if (!ShowParameterPage())
            {
                return false;
            }

            if (string.IsNullOrEmpty( (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Delta Industrial Automation\\BribeLor-AX\\HSIO", "Enable", null)))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region private instance methods

        /// <summary>
        /// Maps a page to a matrix column, or returns -1 for pages without IEditorPageAppearance
        /// and for unknown identifiers. An IOMappingEditor page whose name contains the localized
        /// IEC objects page name counts as the IEC objects page. That name check must therefore
        /// stay ahead of the plain I/O mapping result.
        /// </summary>
        private int GetPageIndex(IEditorPage page) 
        {
            IEditorPageAppearance appearPage = page as IEditorPageAppearance;

            if (appearPage == null)
            {
                return -1;
            }

            if (string.Equals(appearPage.PageIdentifier, "IOMappingEditor", StringComparison.InvariantCulture))
            {
                if (page.PageName.Contains(Resources.IEC_OBJECTS_EDITOR_PAGE_NAME))
                {
                    return IEC_OBJ_PAGE;
                }

                return IO_MAPPING_PAGE;
            }

            if (string.Equals(appearPage.PageIdentifier, "ParameterEditor", StringComparison.InvariantCulture))
            {
                return PARAM_PAGE;
            }

            if (string.Equals(appearPage.PageIdentifier, "IECObjectsEditor", StringComparison.InvariantCulture))
            {
                return IEC_OBJ_PAGE;
            }

            return -1;
        }

        /// <summary>
        /// Maps the device identification to a matrix row by trying the Utilities checks in row
        /// order. The first check that matches wins, and -1 means none matched.
        /// </summary>
        private int GetObjectIndex(IDeviceObject deviceObject)
        {
            if (Utilities.IsBuiltInIo(deviceObject.DeviceIdentification))
            {
                return BUILTIN_IO_OBJ;
            }
            
            if (Utilities.IsDigitalIo(deviceObject.DeviceIdentification))
            {
                return DIGITAL_IO_OBJ;
            }

            if (Utilities.IsSsiEncoder(deviceObject.DeviceIdentification))
            {
                return SSI_ENCODER_OBJ;
            }

            if (Utilities.IsEncoderAxis(deviceObject.DeviceIdentification))
            {
                return ENCODER_AXIS_OBJ;
            }

            if (Utilities.IsPulseEncoder(deviceObject.DeviceIdentification))
            {
                return PULSE_ENCODER_OBJ;
            }

            if (Utilities.IsTimer(deviceObject.DeviceIdentification))
            {
                return TIMER_OBJ;
            }

            if (Utilities.IsCounter(deviceObject.DeviceIdentification))
            {
                return COUNTER_OBJ;
            }

            if (Utilities.IsCapture(deviceObject.DeviceIdentification))
            {
                return CAPTURE_OBJ;
            }

            if (Utilities.IsCompare(deviceObject.DeviceIdentification))
            {
                return COMPARE_OBJ;
            }

            if (Utilities.IsPulseOutputAxis(deviceObject.DeviceIdentification))
            {
                return PULSE_OUTPUT_AXIS_OBJ;
            }

            if (Utilities.IsPulseOutput(deviceObject.DeviceIdentification))
            {
                return PULSE_OUTPUT_OBJ;
            }

            return -1;
        }

        #endregion

        #region IAppearancePageFactory2

        /// <summary>
        /// Picks the predicate and the match value that ShowEditor returns. The match is 1000 when
        /// a matrix entry decided the page and -1 otherwise. The built-in I/O mapping page is
        /// handled first because its visibility depends on the page name, not on the row. A
        /// negative page or object index falls back to Show with match -1.
        /// </summary>
        private Func<bool> GetShowHidePredict(IConnector connector, IEditorPage page, out int match)
        {
            match = -1;
            IDeviceObject5 deviceObject = connector.GetDeviceObject() as IDeviceObject5;

            int pageIndex = GetPageIndex(page);
            int objIndex = GetObjectIndex(deviceObject);

            if (IsHsioInnerIoMappingPage(pageIndex, objIndex))
            {
                //Special case: process Hsio{_BuiltinIo, _DigitalIo, _PulseOutputAxis_Z, _PulseOutputAxis_X, _PulseOutputAxis_Y} I/O page
                int pos;
                return GetPredictor4HsioInnerIoMappingPage(page, out match, out pos);
            }

            if (pageIndex < 0 || pageIndex > PAGE_COUNT || objIndex < 0 || objIndex > OBJ_COUNT)
            {
                return Show;
            }

            //All other(well-known and unknown) condition
            match = 1000;
            return _objectPageMatrix[objIndex, pageIndex];
        }

        /// <summary>
        /// True only for the I/O mapping column combined with the built-in I/O row.
        /// </summary>
        private bool IsHsioInnerIoMappingPage(int pageIndex, int objIndex)
        {
            return IO_MAPPING_PAGE == pageIndex && BUILTIN_IO_OBJ == objIndex;
        }

        /// <summary>
        /// Takes the interface name from the page name: the text before "I/O", or the first
        /// space-separated word when there is no "I/O". It then cuts the name before a
        /// case-sensitive "mapping". For example, "DIO I/O Mapping" has "I/O" at index 4, which
        /// gives "DIO". That maps to Hide, so match is 1000 and the page is hidden. An unlisted
        /// name gives Show with match -1.
        /// </summary>
        private Func<bool> GetPredictor4HsioInnerIoMappingPage(IEditorPage page, out int match, out int pos)
        {
            match = -1;

            pos = page.PageName.IndexOf("I/O", StringComparison.InvariantCulture);
            string name;
            if (-1 == pos)
            {
                string[] parts = page.PageName.Split(' ');
                name = parts.Any() ? parts[0] : string.Empty;
            }
            else
            {
                name = page.PageName.Substring(0, pos).Trim();
            }

            pos = name.IndexOf("mapping", StringComparison.InvariantCulture);
            if (-1 != pos)
            {
                name = name.Substring(0, pos).Trim();
            }

            if (!string.IsNullOrEmpty(name) && _IoMappingPageMatrix.ContainsKey(name))
            {
                match = 1000;
                return _IoMappingPageMatrix[name];
            }

            return Show;
        }

        /// <summary>
        /// Sets bShowEditor by calling the chosen predicate, and the page stays shown if no
        /// predicate comes back. The return value is the match from GetShowHidePredict.
        /// </summary>
        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;//Default: Page is shown
            int match;
            Func<bool> predict = GetShowHidePredict(connector, page, out match);
            if (null != predict)
            {
                bShowEditor = predict();
            }

            return match;
        }

        /// <summary>
        /// Keeps the given order by returning a new list with the same pages, and returns -1.
        /// </summary>
        public int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }

        #endregion

    }
}
