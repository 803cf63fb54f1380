/*
 * Static helpers for the axis group code: finding the device above an object, classifying it as a
 * motion device, validating names, clamping text selections, deciding whether an axis group may be
 * created under a parent, and assigning axis group ids. The creation check chains several of
 * these. AllowCreationBelow climbs to the device with FindDeviceObject, then tests the parent's
 * interface and passes the device to IsMotionDevice. Every object lookup goes through the
 * ObjectHelper property, which reads the environment's helper on each access instead of holding
 * it. NormalizeSelection and the generic Clamp/MinT/MaxT helpers serve PositionHelper.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using ObjectHelper = PelreLin.FenlaRex.AxisGroup.Itf.IDiaObjectHelperProvider;
    using AG = PelreLin.FenlaRex.AxisGroup.Itf.IDiaAxisGroupObject;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.AxisGroup.AxisGroupOnline;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    public static class CommonService
    {
        /// <summary>
        /// Device type number that IsMotionDevice compares with the Type of the device
        /// identification.
        /// </summary>
        private const int DeviceTypeIdMotion = 4102;

        #region static Methods

        // Finds the device to which an object is logically connected 
        public static IDeviceObject FindDeviceObject(IObject obj)
        {
            if (obj == null)
                return null;
            IMetaObject iMo = obj.MetaObject; 
            // Searches upward from the object's meta object for a parent of type IDeviceObject; a
            // null result means no device lies above it.
            return ObjectHelper.FindParentObjectOfType<IDeviceObject>(iMo.ProjectHandle, iMo.ObjectGuid);
        }

        // any motion device
        internal static bool IsMotionDevice(IDeviceObject devObj)
        {
            IDeviceObject5 dev5 = devObj as IDeviceObject5;
            // When the device supports IDeviceObject5, the identification without simulation is
            // used, so a simulated device is still judged by its real type; otherwise the plain
            // identification is used.
            var id = dev5 != null ? dev5.DeviceIdentificationNoSimulation : devObj.DeviceIdentification;
            return id.Type == DeviceTypeIdMotion; 
        }

        public static bool AcceptsTopLevel(int nProjectHandle)
        {
            IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle); 
            // Case-insensitive suffix test on the project path, e.g. a path ending in
            // "Demo.library" passes; an unknown handle yields false.
            return prj != null && prj.Path.EndsWith("library", StringComparison.OrdinalIgnoreCase); 
        }

        // Checks if the name is a valid identifier.
        public static bool CheckIdentifier(string stName)
        {
            // use the ElreVia main scanner 
            ILanguageModelManager21 lmMgr = (ILanguageModelManager21)(APEnvironment.LanguageModelMgr); 
            IScanner scanner = lmMgr.CreateScanner(stName, true, true, true, true);
            IToken t;
            // The name is accepted only when the scanner matches an identifier token with a
            // positive result.
            return scanner.Match(TokenType.Identifier, true, out t) > 0; 
        }

        // true if only basic ASCII characters are contained. 
        public static bool IsASCII(string st)
        {
            // UTF-8 uses one byte per char only for code points below 128, so the byte count
            // equals the char count exactly when every char is basic ASCII: "abc" gives 3 == 3,
            // "äb" gives 3 != 2.
            return Encoding.UTF8.GetByteCount(st) == st.Length; 
        }
        #endregion

        #region Selection/position

        /// <summary>
        /// convert a selection with maybe negative length to an absolute position + positive length. Make sure that the result is within the valid range of positions. 
        /// </summary>      
        public static void NormalizeSelection(int nStartOffset, int nLength, int nTextLen, out int nStartOffsetN, out int nLengthN)
        {
            // Empty text pins the start to 0, and the length then becomes Min(|nLength|, 0) = 0.
            if (nTextLen == 0)
                nStartOffsetN = 0;
            else if (nLength > 0)
                nStartOffsetN = Math.Min(nStartOffset, nTextLen - 1);
            else
                // negative lengths; important for keyboard selection backwards with shift + cursor
                nStartOffsetN = Clamp(0, nStartOffset + nLength, nTextLen - 1);

            // The length is the absolute length cut to what remains after the start. With nTextLen
            // 10: start 7 and length -3 give start Clamp(0, 4, 9) = 4 and length 3; start 12 and
            // length 5 give start 9 and length Min(5, 1) = 1.
            nLengthN = Math.Min(Math.Abs(nLength), nTextLen - nStartOffsetN);
        }

        public static T Clamp<T>(T min, T val, T max) where T : IComparable<T>
        {
            // Caps val at max first, then raises it to min, so if min exceeds max the result is
            // min; Clamp(0, -3, 9) = 0.
            return MaxT(min, MinT(val, max));
        }

        public static T MaxT<T>(T v1, T v2) where T : IComparable<T>
        {
            // On a tie v1 is returned; MinT below behaves the same way.
            if (v1.CompareTo(v2) < 0)
                return v2;

            return v1;
        }

        public static T MinT<T>(T v1, T v2) where T : IComparable<T>
        {
            if (v1.CompareTo(v2) > 0)
                return v2;

            return v1;
        }
        #endregion

        #region Object manipulation

        public static bool AcceptsParentObject(IObject parentObj)
        {
            return AllowCreationBelow(parentObj); 
        }

        /// <summary>
        /// Defines whether it is permissible to create objects of type IDiaAxisGroupObject. The rule: the parent is an application in a motion device. 
        /// </summary>
        public static bool AllowCreationBelow(IObject parentObj)
        {
            if (parentObj == null)
                return false;

            // Null when no device lies above the parent; the && chain then stops before
            // IsMotionDevice, which needs a non-null device.
            var parentDevObj = FindDeviceObject(parentObj);

            var interfaceName = typeof(IApplicationObject).FullName;
            // The application interface is matched by its full type name through ReflectionHelper,
            // not by a cast.
            return parentDevObj != null && ReflectionHelper.CheckImplementsInterface(parentObj, interfaceName) && IsMotionDevice(parentDevObj);
        }

        public static uint DetermineUniqueAxisGroupId()
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            // Without a primary project there are no ids to collide with, so numbering starts at
            // 1.
            if (prj == null)
                return 1;
            
            uint max = 0;
            foreach (IDiaAxisGroupObject axisGroup in ObjectHelper.AllObjects<IDiaAxisGroupObject>(prj.Handle))
            {
                max = Math.Max(max, axisGroup.Id);
            }
            // The next id is one past the largest id in the primary project, so gaps are not
            // reused: ids 2 and 5 yield 6, and a project with no axis groups yields 1.
            return max + 1;
        }

        public static Guid GetDeviceGuid(IMetaObject mo)
        {
            IMetaObjectStub parent = ObjectHelper.FindParentObjectStubOfType<IDeviceObject>(mo.ProjectHandle, mo.ObjectGuid);
            // Guid.Empty signals that no device parent was found.
            return parent == null ? Guid.Empty : parent.ObjectGuid;
        }

        internal static IDeviceObject2 FindDeviceObjectByName(int nProj, Guid gdParent, string stDeviceName)
        {
            // Takes the first sub-object stub of gdParent whose name matches and whose type is
            // IDeviceObject2; only that match is resolved to its object.
            var devStub = Fun.Find<IMetaObjectStub>(mos => ObjectHelper.HasName(stDeviceName, mos) && ObjectHelper.HasType<IDeviceObject2>(mos), ObjectHelper.SubObjectStubs(nProj, gdParent));
            return devStub == null ? null : ObjectHelper.ObtainTarget<IDeviceObject2>(devStub);
        }

        public static Guid GetDeviceBusTask(IDeviceObject2 dev)
        {
            Guid busTaskGuid = Guid.Empty;

            // A slot device is asked for the device it holds, and that device supplies the
            // extension provider; any other device is asked directly.
            IGenericInterfaceExtensionProvider prov = (dev is ISlotDeviceObject) ? ((ISlotDeviceObject)dev).GetDeviceObject() as IGenericInterfaceExtensionProvider : dev as IGenericInterfaceExtensionProvider;

            if (prov != null)
            {
                if (prov.IsFunctionAvailable("GetBusTask"))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.AppendChild(doc.CreateElement("Input"));
                    // The function is called with an empty <Input> element, and its reply text is
                    // parsed as a GUID; XmlConvert.ToGuid throws FormatException if the text is
                    // not a GUID.
                    XmlDocument result = prov.CallFunction("GetBusTask", doc);
                    busTaskGuid = XmlConvert.ToGuid(result.DocumentElement.InnerText);
                }
            }

            // Guid.Empty when there is no provider or the provider lacks GetBusTask.
            return busTaskGuid;
        }

        private static ObjectHelper ObjectHelper => APEnvironment.AxisGroupObjectHelper;

        #endregion
    }

}
