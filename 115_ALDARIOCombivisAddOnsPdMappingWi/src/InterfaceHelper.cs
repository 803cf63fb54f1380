/*
 * Gives the wizard access to platform components through the ComponentManager singleton, each
 * looked up by a fixed GUID. The cursor provider and the EtherCAT helper are created lazily on
 * first access and then cached in static fields, so later callers share one instance. The CAN and
 * EtherCAT exporters are created anew on every call. The file also declares the cursor provider
 * and EtherCAT helper contracts that these lookups return.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.CAN;
using ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.EtherCAT;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard
{
  /// <summary>
  /// Looks up platform components by fixed GUIDs through the ELREVIA component manager.
  /// </summary>
  public static class PdMappingWizardInterfacesHelper
  {
    private static ISpecialCursorsProvider _specialCursorsProvider;

    private static IEtherCATHelper _etherCATHelper;

    public static ISpecialCursorsProvider SpecialCursorsProvider
    {
      get
      {
        // If CreateInstance returns null, nothing is cached and the next access tries the lookup
        // again.
        if (_specialCursorsProvider == null)
        {
          _specialCursorsProvider = ComponentManager.Singleton.CreateInstance<ISpecialCursorsProvider>(GUID_SpecialCursorsProvider);
        }

        return _specialCursorsProvider;
      }
    }

    public static IEtherCATHelper EtherCATHelper
    {
      get
      {
        if (_etherCATHelper == null)
        {
          _etherCATHelper = ComponentManager.Singleton.CreateInstance<IEtherCATHelper>(GUID_EtherCATHelper);
        }

        return _etherCATHelper;
      }
    }

    public static ICANDeviceDescriptionExporter CreateCANDeviceDescriptionExporter()
    {
      // There is no cache here, so two calls can return two separate exporters with separate
      // options.
      return ComponentManager.Singleton.CreateInstance<ICANDeviceDescriptionExporter>(GUID_CANDeviceDescriptionExporter);
    }

    public static IEtherCATDeviceDescriptionExporter CreateEtherCATDeviceDescriptionExporter()
    {
      return ComponentManager.Singleton.CreateInstance<IEtherCATDeviceDescriptionExporter>(GUID_EtherCATDeviceDescriptionExporter);
    }

    /// <summary>
    /// Static field initializers run when the class is initialized, before any of its members
    /// execute, so the getters above can use these GUIDs even though they are declared later in the
    /// class.
    /// </summary>
    private static Guid GUID_SpecialCursorsProvider = new Guid("{E9DB43A1-B73B-4638-BFA7-BB543C0AF8C0}");

    private static Guid GUID_CANDeviceDescriptionExporter = new Guid("{A387D42F-2334-4EE1-B8EA-C5A55DF22210}");

    private static Guid GUID_EtherCATDeviceDescriptionExporter = new Guid("{9C156615-318D-415F-A173-7942380E10F7}");

    private static Guid GUID_EtherCATHelper = new Guid("{4A131EA3-795E-4E7C-BD06-10EFD1454FB5}");
  }

  /// <summary>
  /// Three of these cursors come from methods that take a number, a maximum or an expected device
  /// reference, instead of from fixed properties.
  /// </summary>
  public interface ISpecialCursorsProvider
  {
    /// <summary>
    /// Gets the 'AllMappingsFull' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorAllMappingsFull(Int32 max);

    /// <summary>
    /// Gets the 'InsertMapping' cursor
    /// </summary>
    System.Windows.Forms.Cursor  CursorInsertMapping { get; }

    /// <summary>
    /// Gets the 'MoveMapping' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorMoveMapping { get; }

    /// <summary>
    /// Gets the 'NotAvailableForPD' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorNotAvailableForPD { get; }

    /// <summary>
    /// Gets the 'ReadOnlyNotAssignable' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorReadOnlyNotAssignable { get; }

    /// <summary>
    /// Gets the 'ReplaceMapping' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorReplaceMapping { get; }

    /// <summary>
    /// Gets the 'WouldExceedMaxBytes' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorWouldExceedMaxBytes(Int32 max);

    /// <summary>
    /// Gets the 'WrongDevice' cursor
    /// </summary>
    System.Windows.Forms.Cursor CursorWrongDevice(Int32 expectedDeviceReference);
  }

  /// <summary>
  /// The template path comes from two overloads: one chooses by a Boolean flag, the other by a
  /// template file name.
  /// </summary>
  public interface IEtherCATHelper
  {
    String GetEtherCATDeviceDescriptionTemplatePath(Boolean forF5);

    String GetEtherCATDeviceDescriptionTemplatePath(String templateFile);

    String ALDARIOCustomerModulesFilePath
    {
      get;
    }
  }
};
