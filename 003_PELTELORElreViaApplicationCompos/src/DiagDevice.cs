/*
 * Pairs a device object with its diagnosis function block: the instance path, the block's type
 * name, and flags for the device, bus and stack interfaces that the type implements. DiagDevice
 * stores the project handle and device GUID so that Device can resolve the object again later.
 * DiagDeviceHolder adds a list of sub-devices and passes every other member to an inner
 * DiagDevice, which lets devices form a tree. FBArrayNumber starts at -1 until a caller sets it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// A tree node: a diagnosis device that has child devices below it.
    /// </summary>
    public interface IDiagDeviceHolder : IDiagDevice
    {
        IList<IDiagDevice> SubDevices
        {
            get;
        }
    }
    public interface IDiagDevice
    {
        DiagFBType FBType
        {
            get;
        }
        IDeviceObject2 Device
        {
            get;
        }
        string FBInstance
        {
            get;
        }
        string FBName
        {
            get;
        }
        /// <summary>
        /// Writable, so an index can be given to each device after it is built.
        /// </summary>
        Int32 FBArrayNumber
        {
            get;
            set;
        }
    }

    public class DiagDevice : IDiagDevice
    {
        private int m_nProj;
        /// <summary>
        /// Kept so Device can resolve the object again from the project.
        /// </summary>
        private Guid m_gdDevObj;
        /// <summary>
        /// -1 means no array index has been given yet.
        /// </summary>
        private int m_FBNum = -1;
        DiagFBType m_FBType;
        IDeviceObject2 m_devObj;
        string m_stFBInst;
        string m_stFBName;

        /// <summary>
        /// If TryToGetDiagInstance yields null for the instance or the name, FBInstance and FBName
        /// stay null and FBType keeps no flags.
        /// </summary>
        public DiagDevice(IDeviceObject2 devObj, DDGArgs args)
        {
            m_nProj = args.ProjectHandle;
            m_gdDevObj = devObj.MetaObject.ObjectGuid;

            string stName;
            string stFBInst = devObj.TryToGetDiagInstance(args, out stName);
            if (stFBInst != null && stName != null)
            {
                m_stFBInst = stFBInst;
                m_stFBName = stName;

                // The type is looked up by name within the application; if it is not found, FBType
                // stays empty.
                IDecl FBDecl = args.BufferedCI.FindDeclaration(m_nProj, args.AppGuid, stName);
                if (FBDecl != null)
                {
                    GetFBType(args, FBDecl);
                }

            }
        }

        /// <summary>
        /// Flags are added with OR, so a type implementing several interfaces gets several flags.
        /// The GUID-aware check is used when both IDecl3 and ICompileInfo5 are available; otherwise
        /// the older check without the application GUID is used.
        /// </summary>
        void GetFBType(DDGArgs args, IDecl FBDecl)
        {
            IDecl3 FBDecl3 = FBDecl as IDecl3;
            ICompileInfo5 ci5 = args.BufferedCI as ICompileInfo5;
            if (FBDecl3 != null && ci5 != null)
            {
                // Each interface is tested only when the arguments supply it.
                if (args.ItfDevice != null && ci5.ImplementsInterface(FBDecl3, args.ItfDevice, args.AppGuid))
                {
                    m_FBType |= DiagFBType.IDevice;
                }

                if (args.ItfBus != null && ci5.ImplementsInterface(FBDecl3, args.ItfBus, args.AppGuid))
                {
                    m_FBType |= DiagFBType.IBus;
                }

                if (args.ItfStack != null && ci5.ImplementsInterface(FBDecl3, args.ItfStack, args.AppGuid))
                {
                    m_FBType |= DiagFBType.IStack;
                }
            }
            else
            {
                if (args.ItfDevice != null && args.BufferedCI.ImplementsInterface(FBDecl, args.ItfDevice))
                {
                    m_FBType |= DiagFBType.IDevice;
                }

                if (args.ItfBus != null && args.BufferedCI.ImplementsInterface(FBDecl, args.ItfBus))
                {
                    m_FBType |= DiagFBType.IBus;
                }

                if (args.ItfStack != null && args.BufferedCI.ImplementsInterface(FBDecl, args.ItfStack))
                {
                    m_FBType |= DiagFBType.IStack;
                }
            }

        }

        public DiagFBType FBType
        {
            get { return m_FBType; }
        }

        public IDeviceObject2 Device
        {
            get
            {
                // Resolves again when nothing is cached or the cached object has lost its
                // MetaObject. The constructor never fills m_devObj, so the first read always
                // resolves.
                if (m_devObj == null || m_devObj.MetaObject == null)
                {
                    m_devObj = GH.Resolve<IDeviceObject2>(m_nProj, m_gdDevObj);
                }

                return m_devObj;
            }
        }

        public string FBInstance
        {
            get { return m_stFBInst; }
        }

        public string FBName
        {
            get { return m_stFBName; }
        }

        public Int32 FBArrayNumber
        {
            get { return m_FBNum; }
            set { m_FBNum = value; }
        }
    }

    public class DiagDeviceHolder : IDiagDeviceHolder, IDiagDevice
    {
        DiagDevice m_DiagDevice;
        /// <summary>
        /// Starts empty; callers add children through SubDevices.
        /// </summary>
        IList<IDiagDevice> m_SubDevices = new List<IDiagDevice>();
        public DiagDeviceHolder(IDeviceObject2 devObj, DDGArgs args)
        {
            m_DiagDevice = new DiagDevice(devObj, args);
        }

        /// <summary>
        /// Wraps an existing DiagDevice and shares its state, so setting FBArrayNumber through the
        /// holder also changes the wrapped device.
        /// </summary>
        public DiagDeviceHolder(DiagDevice diagDevice)
        {
            m_DiagDevice = diagDevice;
        }

        public IList<IDiagDevice> SubDevices
        {
            get { return m_SubDevices; }
        }

        public DiagFBType FBType
        {
            get { return m_DiagDevice.FBType; }
        }

        public IDeviceObject2 Device
        {
            get { return m_DiagDevice.Device; }
        }

        public string FBInstance
        {
            get { return m_DiagDevice.FBInstance; }
        }

        public string FBName
        {
            get { return m_DiagDevice.FBName; }
        }

        public Int32 FBArrayNumber
        {
            get { return m_DiagDevice.FBArrayNumber; }
            set { m_DiagDevice.FBArrayNumber = value; }
        }
    }
}
