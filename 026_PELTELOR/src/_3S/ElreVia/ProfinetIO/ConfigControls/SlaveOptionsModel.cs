/*
 * Holds the slave option settings for a device: whether a shared device is supported, and whether
 * it is selected. The model loads them from the host parameter set and saves them back together
 * with its port configuration controls. Property setters raise change notifications through the
 * base view model. LoadData reads struct parameter 1024 to decide whether shared device is
 * enabled, and only then reads parameter 1025. SaveData first saves every PortConfigControl in
 * portControls. When shared device is enabled, it then makes sure the TSlaveOptions_V1 type and
 * parameter 1025 exist before writing the SharedDevice value.
 */
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.ConfigControlPortControls;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    internal class SlaveOptionsModel : AbstractViewModel, IParameterDataModel, INotifyPropertyChanged
    {
        /// <summary>
        /// SaveData saves each control in this list before it writes the shared device setting.
        /// </summary>
        internal List<PortConfigControl> portControls = new List<PortConfigControl>();

        public SlaveOptionsModel()
        {
        }

        #region Properties

        //------------------------------------------------------------
        // shared Device
        //------------------------------------------------------------
        private bool _SharedDevice;
        private bool _SharedDeviceEnabled;
        #endregion

        #region Interface


        internal bool SharedDevice
        {
            get { return _SharedDevice; }
            set
            {
                _SharedDevice = value;
                base.NotifyPropertyChanged("SharedDevice");
            }
        }

        internal bool SharedDeviceEnabled
        {
            get { return _SharedDeviceEnabled; }
            set
            {
                _SharedDeviceEnabled = value;
                base.NotifyPropertyChanged("SharedDeviceEnabled");
            }
        }

        #endregion


        public override void LoadData(IConnector con)
        {
            ParameterSetAdapter param = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            StructParameter Struct = param.ReadStruct(1024);
            // The result is true only when struct 1024 exists, its structVersion is at least 1 and
            // SharedDeviceSupported is true. For example, structVersion 0 gives false whatever the
            // flag says.
            SharedDeviceEnabled = (Struct.Exists == true && Struct.ReadNumber<uint>("structVersion") >= 1 && Struct.ReadBool("SharedDeviceSupported") == true) ? true : false;

            // When the option is not enabled, SharedDevice is not read and keeps whatever value it
            // already had.
            if (SharedDeviceEnabled == true)
            {
                uint parameter = 1025u;
                Struct = param.ReadStruct(parameter);
                // If parameter 1025 does not exist, SharedDevice becomes false.
                SharedDevice = Struct.Exists == true && Struct.ReadBool("SharedDevice") == true ? true : false;
            }
        }

        public override void SaveData(IConnector con)
        {

            //save changes of Port Configurations.
            foreach (PortConfigControl uc in this.portControls)
            {
                uc.SaveData(con);
            }

            // When shared device is disabled, neither the type nor parameter 1025 is created or
            // written.
            if (SharedDeviceEnabled == true)
            {
                //create types
                CreateSlaveOptionsType(con.GetDeviceObject() as IDeviceObject14);

                // The type is created in the call above before this parameter is added, because
                // the new parameter names it as its type.
                uint parameter = 1025u; //SlaveOptions
                //create Parameter
                if (!con.HostParameterSet.Contains(parameter))
                {
                    // The parameter is added only when it is absent, so repeated saves reuse the
                    // existing one.
                    IParameter addedParam = con.HostParameterSet.AddParameter(parameter, "SlaveOptions",
                        AccessRight.ReadWrite,
                        AccessRight.ReadWrite,
                        ChannelType.None,
                        "local:TSlaveOptions_V1");
                }

                ParameterSetAdapter param = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                StructParameter Struct = param.ReadStruct(parameter);
                // The bool is written as the text "TRUE" or "FALSE", in the same form as the
                // "FALSE" defaults given in CreateSlaveOptionsType.
                Struct.Write("SharedDevice", SharedDevice.ToString().ToUpperInvariant());
            }
        }

        /// <summary>
        /// Does nothing when the device is null, when it has no type definitions, or when
        /// TSlaveOptions_V1 already exists. The device is null whenever GetDeviceObject does not
        /// return an IDeviceObject14, because the caller uses an as-cast.
        /// </summary>
        private void CreateSlaveOptionsType(IDeviceObject14 device)
        {
            if (device != null && device.TypeDefinitions != null)
            {
                ITypeList typeList = device.TypeDefinitions;

                ITypeStructureUnion _tdDevice = null;
                if (!typeList.Types.ContainsKey("TSlaveOptions_V1"))
                {
                    _tdDevice = typeList.AddStructureType("local", "TSlaveOptions_V1");
                    // Components are added in this order: a UDINT structVersion that defaults to
                    // 1, the SharedDevice bit, and then seven dummy bits. Together with
                    // SharedDevice, the dummy bits make eight bits in all.
                    _tdDevice.AddComponent("structVersion", "std:UDINT", device.StringTable3.CreateStringRef("local", "structVersion", "structVersion"), "1");
                    _tdDevice.AddComponent("SharedDevice", "std:BIT", device.StringTable3.CreateStringRef("local", "SharedDevice", "SharedDevice"), "FALSE");
                    //Add dummy Bits to fill upt a byte
                    IStringRef comment = device.StringTable3.CreateStringRef("local", "dummy", "dummy");
                    _tdDevice.AddComponent("dummy1", "std:BIT", comment, "FALSE");
                    _tdDevice.AddComponent("dummy2", "std:BIT", comment, "FALSE");
                    _tdDevice.AddComponent("dummy3", "std:BIT", comment, "FALSE");
                    _tdDevice.AddComponent("dummy4", "std:BIT", comment, "FALSE");
                    _tdDevice.AddComponent("dummy5", "std:BIT", comment, "FALSE");
                    _tdDevice.AddComponent("dummy6", "std:BIT", comment, "FALSE");
                    _tdDevice.AddComponent("dummy7", "std:BIT", comment, "FALSE");
                }
            }
        }

        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            // Returns true for every parameter change, whatever the sender or arguments.
            return true;
        }

        public void FireChange()
        {
            //ensure that the save button is enabled
            this.NotifyPropertyChanged("Change");
        }
    }
}
