/*
 * Component-registered factory that builds a Fieldbus from a name, bus type and Guid; an empty
 * Guid gets a freshly generated one.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Devices.Interface;
using System;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{23A764E7-1660-4937-8417-476FAB6D0F65}")]
    public class FieldbusFactory : IFieldbusFactory
    {
        public IFieldbus Create(string name, FBusType type, Guid fieldbusGuid)
        {
            return new Fieldbus(name, type, fieldbusGuid);
        }
    }
}
