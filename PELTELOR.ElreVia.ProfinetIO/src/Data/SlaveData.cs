// Written for this build: the PROFINET IO plug-in's communication settings of a device (RT class, send clock, reduction ratio, phase,
// watchdog factor, VLAN id) as the members of its connector's parameter 1024 hold them, and its access point module's ident number (1026).
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    internal interface ISlaveParamters
    {
        ushort RTClass { get; }
        ushort VLANID { get; }
        ushort SendClock { get; }
        ushort ReductionRatio { get; }
        ushort Phase { get; }
        /// <summary>The watchdog as a factor of the send interval (data hold factor).</summary>
        ushort WatchdogInterval { get; }
    }

    internal class SlaveParamters : ISlaveParamters
    {
        public ushort RTClass { get; set; } = (ushort)RT_Class.RT_CLASS_1;
        public ushort VLANID { get; set; }
        public ushort SendClock { get; set; } = 32;
        public ushort ReductionRatio { get; set; } = 1;
        public ushort Phase { get; set; } = 1;
        public ushort WatchdogInterval { get; set; } = 3;
    }

    internal static class SlaveData
    {
        static readonly string[] s_members = { "RTClass", "SendClock", "ReductionRatio", "Phase", "WatchdogInterval", "VLANID" };

        /// <summary>The settings of the connector (the defaults where a member holds no value, or without the parameter).</summary>
        internal static SlaveParamters LoadSlaveParameters(IConnector con)
        {
            var settings = new SlaveParamters();
            Read(new ParameterSetAdapter(con.HostParameterSet).ReadStruct(Parameters.SlaveParameters.Id), settings);
            return settings;
        }

        /// <summary>Fills <paramref name="settings"/> with the members of the structure that hold a value.</summary>
        internal static void Read(StructParameter parameters, SlaveParamters settings)
        {
            if (!parameters.Exists)
                return;
            ushort[] values = { settings.RTClass, settings.SendClock, settings.ReductionRatio, settings.Phase, settings.WatchdogInterval, settings.VLANID };
            for (int i = 0; i < s_members.Length; i++)
            {
                if (parameters.ReadString(s_members[i]).Length > 0)
                    values[i] = parameters.ReadNumber<ushort>(s_members[i]);
            }
            settings.RTClass = values[0];
            settings.SendClock = values[1];
            settings.ReductionRatio = values[2];
            settings.Phase = values[3];
            settings.WatchdogInterval = values[4];
            settings.VLANID = values[5];
        }

        /// <summary>Writes the settings into the connector's parameter 1024 (added, of a local structure type, when it has none).</summary>
        internal static void SaveSlaveParamters(IConnector con, ISlaveParamters settings)
        {
            IParameterSet parameters = con.HostParameterSet;
            if (!parameters.Contains(Parameters.SlaveParameters.Id))
                parameters.AddParameter(Parameters.SlaveParameters.Id, "SlaveParameters", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "local:TSlaveParameters");
            StructParameter structure = new ParameterSetAdapter(parameters).ReadStruct(Parameters.SlaveParameters.Id);
            ushort[] values = { settings.RTClass, settings.SendClock, settings.ReductionRatio, settings.Phase, settings.WatchdogInterval, settings.VLANID };
            for (int i = 0; i < s_members.Length; i++)
                structure.Write(s_members[i], values[i].ToString());
        }
    }

    /// <summary>The access point module of a device.</summary>
    internal class Module
    {
        public uint identNr;
    }

    internal static class ModuleData
    {
        /// <summary>The module of the connector: its ident number (member ModuleIdentNumber of parameter 1026; 0: none).</summary>
        internal static Module LoadModule(IConnector con)
        {
            StructParameter module = new ParameterSetAdapter(con.HostParameterSet).ReadStruct(Parameters.ModuleParameters.Id);
            return new Module { identNr = module.Exists ? module.ReadNumberOrZero<uint>("ModuleIdentNumber") : 0 };
        }
    }
}
