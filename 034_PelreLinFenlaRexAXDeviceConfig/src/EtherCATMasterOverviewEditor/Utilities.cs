using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using GalaSoft.MvvmLight.Threading;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor
{
    /// <summary>
    /// provides some utilitiy functions used by Ecat master editor
    /// </summary>
    public static class Utilities
    {
        public static readonly int DEFAULT_ADDRESS = 1001;

        public static readonly long ETC_AUTO_CONFIG = 0x30000000;
        public static readonly long ETC_PORT_NUMBER = 0x40110010;
        public static readonly long ETC_PHYS_ADR_PARA_ADR = 0x40110000; // physical address of EtherCAT slave

        public static readonly decimal STATION_ALIAS_MINIMUM = 1;
        /// <summary>
        /// uint.MaxValue &gt;&gt; 16 is 65535, so aliases run 1..65535 and fit in 16 bits; 0 is
        /// below the minimum.
        /// </summary>
        public static readonly decimal STATION_ALIAS_MAXIMUM = uint.MaxValue >> 16;
        public static readonly int ETC_MODULE_PARENT_CONNECTOR = 0x43;
        /// <summary>
        /// Same index as ETC_AUTO_CONFIG, so both names read one parameter.
        /// </summary>
        public static readonly long ETC_EXPERT_SETTINGS = 0x30000000;
        public static readonly long ETC_OPTIONAL = 0x40110003;
        public static readonly string ETC_DESC_OPTIONAL = "Optional";

        public static readonly long ETC_DEVICE_IDENTITY_MODE = 0x40110006;
        public static readonly string ETC_DESC_DEVICE_IDENTITY_MODE = "DeviceIdenticationMode";

        public static readonly long ETC_DEVICE_IDENTITY_ADO = 0x40110005;
        public static readonly string ETC_DESC_DEVICE_IDENTITY_ADO = "DeviceIdenticationADO";

        public static readonly long ETC_STATION_ALIAS = 0x40110002;
        public static readonly string ETC_DESC_STATION_ALIAS = "StationAlias";

        private const BindingFlags NON_PUBLIC_FIELDS_FLAGS = BindingFlags.NonPublic;

        internal static Type XMLFileHelperType { get; set; }

#region ====== icon util ======
        /// <summary>
        /// Returns the device icon which will be used inside the tree. If the object is a device object the
        /// icon information will be taken from the object. If the object is not a device object, an empty icon is returned.
        /// </summary>
        /// <param name="metaObject">Meta object (might be also a device object).</param>
        /// <returns>Bitmap device icon if found, else null.</returns>
        public static Bitmap GetDeviceIcon(IMetaObject metaObject)
        {
            Bitmap bitmap = null;

            IDeviceObject deviceObject = metaObject?.Object as IDeviceObject;
            if (deviceObject != null)
            {
                bitmap = deviceObject.DeviceInfo.Icon?.ToBitmap();
            }

            if (bitmap == null)
            {
                IObjectFactory objectFactory = APEnvironment.CreateDeviceObjectFactory();
                bitmap = objectFactory?.SmallIcon?.ToBitmap();
            }

            return bitmap;
        }
#endregion
        /// <summary>
        /// True when bit 0 of the auto-config parameter is set; false when the parameter is absent.
        /// Throws for a null provider.
        /// </summary>
        public static bool IsAutoConfig(IIoProvider ioProvider)
        {
            if (ioProvider == null)
                throw new System.ArgumentException("ioProvider");

            bool bAutoConfig = false;
            IParameter param = ioProvider.ParameterSet.GetParameter(ETC_AUTO_CONFIG);

            if (param != null)
            {
                int nAutoConfigState = 0;
                Int32.TryParse(param.Value, out nAutoConfigState);
                // Only bit 0 counts: a value of 3 gives true, 2 gives false. A non-numeric value
                // fails TryParse, leaves 0 and reads as not auto-config.
                bAutoConfig = ((nAutoConfigState & 0x1) != 0);
            }

            return bAutoConfig;
        }

        /// <summary>
        /// Returns a section with the name stName which is a child section of subsection. If there
        /// does not exists a section with this name it is automatically created.
        /// </summary>
        /// <param name="param">A parameter set.</param>
        /// <param name="subsection">Used as starting point for search.</param>
        /// <param name="stName">Name of section.</param>
        /// <returns>The section.</returns>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            if (param == null)
                throw new System.ArgumentException("param");

            IParameterSection2[] sections = (subsection == null ? param.GetTopLevelSections() : subsection.SubSections);
            IParameterSection2 section = FindSection(sections, stName);
            if (section == null)
            { // create new
                if (param.StringTable != null)
                {
                    IStringTable stringTable = param.StringTable;
                    // The name and an empty description become string refs with empty namespace
                    // and id; -1 is passed as the position to both add calls.
                    IStringRef sName = stringTable.CreateStringRef("", "", stName);
                    IStringRef sDesc = stringTable.CreateStringRef("", "", "");

                    if (subsection != null)
                        section = subsection.AddSubSection(sName, sDesc, -1);
                    else
                        section = param.AddParameterSection(sName, sDesc, -1);
                }
            }
            return section;
        }

        /// <summary>
        /// Finds the section with given name.
        /// </summary>
        /// <param name="sections">The sections we search in.</param>
        /// <param name="stName">Name of the section.</param>
        /// <returns>The found section or null.</returns>
        private static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                    return section;
            }
            return null;
        }

        /// <summary>
        /// Generalized implementation of SetValue pattern:
        /// - callback sets value(s) of a parameter or property
        /// - exceptions thrown by the callback are logged
        /// - if the meta object is flagged to be modified, it is stored on the UI thread
        /// </summary>
        /// <param name="editor">Device editor instance (POU, Parameter, Network etc.)</param>
        /// <param name="objToModify">Object to modify (but not yet saved)</param>
        /// <param name="callback">General set fucntion (for parameter, network variable, properties)</param>
        internal static void SetValue(object editor, IMetaObject objToModify, Func<bool> callback)
        {
            bool isChanged = false;

            try
            {
                isChanged = callback();
            }
            catch (Exception ex)
            {
                // Frame 1 is the method that called SetValue, so the log names the real caller
                // rather than this helper.
                MethodBase mb = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
                APEnvironment.LogWrapper.Error(mb.ReflectedType.FullName + "." + mb.Name, ex.Message);
            }
            finally
            {
                // Runs even when the callback throws, so an object already opened for modification
                // is still handed back through SetObject. isChanged then stays false.
                if (objToModify != null && objToModify.IsToModify)
                    DispatcherHelper.CheckBeginInvokeOnUI(() => APEnvironment.ObjectMgr.SetObject(objToModify, isChanged));
            }
        }

        /// <summary>
        /// Returns null when no helper type is registered or the object is not a device object.
        /// Otherwise the wrapper holds whatever CreateInstance builds.
        /// </summary>
        internal static XMLFileHelperWrapper CreateXmlHelper(IObject @object)
        {
            Type type = XMLFileHelperType;
            if (type == null)
            {
                return null;
            }
            if (!(@object is IDeviceObject deviceObject))
            {
                return null;
            }
            object[] parameters = { deviceObject };
            return new XMLFileHelperWrapper(
                CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, parameters));
        }

        /// <summary>
        /// Single throws when no constructor, or more than one, fits the argument types, so the ?.
        /// only guards a null result, never an empty match. A null argument throws at GetType.
        /// </summary>
        private static object CreateInstance(Type classType, BindingFlags flags, object[] parameters)
        {
            return classType.GetTypeInfo().GetConstructors(flags).Single(x =>
            {
                if (x.GetParameters().Count() != parameters.Length) return false;
                for (int i = 0; i < x.GetParameters().Count(); i++)
                    if (!x.GetParameters()[i].ParameterType.IsAssignableFrom(parameters[i].GetType())) return false;
                return true;
            })?.Invoke(parameters);
        }
    }

    internal class XMLFileHelperWrapper
    {
        /// <summary>
        /// ReadDescription is called up front, so the properties below see loaded data.
        /// </summary>
        internal XMLFileHelperWrapper(object @object)
        {
            XMLFileHelper = @object;
            if (XMLFileHelper != null)
            {
                Reflection.InvokePrivateMethod(XMLFileHelper, "ReadDescription");
            }
        }

        internal object XMLFileHelper { get; }

        internal string IdentificationAdo
        {
            get
            {
                if (XMLFileHelper == null)
                {
                    return string.Empty;
                }
                object result = Reflection.GetProperty(XMLFileHelper, "IdentificationAdo");
                if (result != null)
                {
                    return result.ToString();
                }
                return string.Empty;
            }
        }

        internal bool HasIdentificationReg134
        {
            get
            {
                if (XMLFileHelper == null)
                {
                    return false;
                }
                object property = Reflection.GetProperty(XMLFileHelper, "HasIdentificationReg134");
                // A missing or null property reads as false; a non-bool value throws on the cast.
                return property != null && (bool)property;
            }
        }
    }
}
