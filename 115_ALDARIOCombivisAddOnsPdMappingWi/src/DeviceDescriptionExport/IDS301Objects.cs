/*
 * Models a DS301 process data setup as two PDO sequences, transmit and receive. Each PDO has a
 * direction, an address, an enabled-object count and its mapped objects. Each mapped object has an
 * address, a subindex, a bit length, an empty-placeholder flag, a name and its device parameter.
 */
using System;
using System.Collections.Generic;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport
{
  /// <summary>
  /// Receive is explicitly 0 and Transmit 1, so the integer values stay fixed.
  /// </summary>
  public enum DS301PDO_Direction
  {
    Receive = 0,
    Transmit = 1
  }

  public interface IDS301PDOConfiguration
  {
    IEnumerable<IDS301PDO> TransmitPDOs { get; }
    IEnumerable<IDS301PDO> ReceivePDOs { get; }
    Int32 GetNumberOfSlotsInUse();
  }

  public interface IDS301PDO
  {
    IEnumerable<IDS301MappedObject> MappedObjects { get; }
    Int32 EnabledObjectsCount { get; }
    DS301PDO_Direction Direction { get; }
    UInt16 Address { get; }
  }

  public interface IDS301MappedObject
  {
    UInt16 Address { get; }
    /// <summary>
    /// SubIndex is the only member of this interface with a setter.
    /// </summary>
    Byte SubIndex { get; set; }
    Byte BitLength { get; }
    /// <summary>
    /// Checks if object is an empty/placeholder/dummy object
    /// </summary>
    Boolean IsEmpty { get; }
    String GetName();
    IKEBDeviceParameter GetParameter();
  }
}
