using System;
using System.Collections.Generic;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.Common;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.EtherCAT
{
  /// <summary>
  /// export mode enumeration
  /// </summary>
  public enum EtherCATExportMode
  {
    /// <summary>
    /// Members carry implicit values 0, 1 and 2 in this order; inserting a member shifts later
    /// values.
    /// </summary>
    Module,
    ESI_NonMDP,
    ESI_MDP
  };

  /// <summary>
  /// Revision number check rules; '#' stands for a generic wildcard in the parts that allow it.
  /// </summary>
  public enum DeviceTypeTypeCheckRevisionNo
  {
    /// <summary>
    /// no checking at all performed
    /// </summary>
    NONE,
    /// <summary>
    /// found revision number must match exactly,
    /// wildcards are NOT allowed
    /// </summary>
    EQ,
    /// <summary>
    /// found revision number must match exactly or
    /// can use be replaced by the generic '#'-wildcard,
    /// format: <string>.<#_wildcard>
    /// </summary>
    EQ_OR_G,
    /// <summary>
    /// found LW part of revision number must match exactly,
    /// wildcards are NOT allowed
    /// </summary>
    LW_EQ,
    /// <summary>
    /// found LW part of revision number must match exactly or
    /// found HW part of revision number must match exactly or can
    /// be replaces by the generic '#'-wildcard,
    /// format: <#_LW_wildcard>.<HW>
    /// </summary>
    LW_EQ_HW_EQ_OR_G,
    /// <summary>
    /// found number of HW path of revision number must match exactly,
    /// wildcards are NOT allowed
    /// </summary>
    HW_EQ,
    /// <summary>
    /// found HW part of revision number must match exactly or
    /// found LW part of revision number must match exactly or
    /// can be replaced by the generic '#'-wildcard,
    /// format: <LW>.<#_HW_wildcard>
    /// </summary>
    HW_EQ_LW_EQ_OR_G
  };

  /// <summary>
  /// Product code check: either no check or an exact match against the expected value.
  /// </summary>
  public enum DeviceTypeTypeCheckProductCode
  {
    /// <summary>
    /// no checking performed
    /// </summary>
    NONE,
    /// <summary>
    /// found product code must equal to the expected
    /// value to match
    /// </summary>
    EQ
  };

  /// <summary>
  /// class holds all required informations to export parameters to a eds file or directly to the ds301 device repository
  /// </summary>
  public interface IEtherCATExportOptions
  {
    Boolean AllowDS301SetProgParameters { get; set; }

    Int32 DefaultRevisionNumber { get; set; }

    String DeviceName { get; set; }

    Int32 DS402SubProfileValue { get; set; }

    String EtherCATGroupType { get; set; }

    Boolean ExportInvisibleParameters { get; set; }

    EtherCATExportMode ExportMode { get; set; }

    Boolean ExportSetProgrammableAsArray { get; set; }

    Boolean ExportSupervisorParameters { get; set; }

    String GetDefaultDeviceName();

    Boolean InstallToDeviceRepository { get; set; }

    String EtherCATDeviceDescriptionTemplate { get; set; }

    IEtherCATModuleClasses ModuleClasses { get; set; }

    /// <summary>
    /// temporary list of module ids
    /// 
    /// note: required for ESI export
    /// </summary>
    List<Int32> ModuleIDs { get; set; }

    List<String> ModuleNames { get; set; }

    Int32 NumberOfSlots { get; set; }

    IEnumerable<IXML_ParameterBaseViewModel> Objects { get; set; }

    /// <summary>
    /// ProductCode is Int64, while the CAN options use UInt32, so values move between them only
    /// through a conversion.
    /// </summary>
    Int64 ProductCode { get; set; }

    DeviceTypeTypeCheckProductCode ProductCodeCheck { get; set; }

    IDS301ProductCodeConstraints ProductCodeConstraints { get; set; }

    DeviceTypeTypeCheckRevisionNo RevisionNoCheck { get; set; }

    /// <summary>
    /// Read-only reference; callers change the revision number through the model's own properties.
    /// </summary>
    IRevisionNumberModel RevisionNumber { get; }

    Boolean SaveAsSeparateFile { get; set; }

    String SaveFilePath { get; set; }

    /// <summary>
    /// supports period mode: asynchronous and dc synchronous
    /// </summary>
    Boolean SupportsDCSync { get; set; }

    String TypeName { get; set; }

    /// <summary>
    /// UseLrdLwrSpecified records whether UseLrdLwr carries a value at all; SetDefaultOptions takes
    /// it as a nullable Boolean.
    /// </summary>
    Boolean UseLrdLwr { get; set; }

    Boolean UseLrdLwrSpecified { get; set; }
    
    /// <summary>
    /// supported safety module PDO descriptions to be added, if not empty
    /// </summary>
    List<String> SupportedSafetyModulePdoDescriptions { get; set; }

    /// <summary>
    /// Safety modules are typed as Object, so callers must cast them to the type the implementation
    /// supplies.
    /// </summary>
    List<Object> AvailableSafetyModules { get; set; }
      
    bool	IncludeSafetyModule { get; set; }
      
    Object SelectedSafetyModule { get;set;}
      
  }

  /// <summary>
  /// EtherCAT exporter; SetDefaultOptions fills ExportOptions in a single call before the export.
  /// </summary>
  public interface IEtherCATDeviceDescriptionExporter : IDS301DeviceDescriptionExporter
  {
    IEtherCATExportOptions ExportOptions { get; }

    /// <summary>
    /// The custom product code range is given as an inclusive-looking min and max pair of Int64
    /// values, and the module class names feed IEtherCATModuleClasses.
    /// </summary>
    void SetDefaultOptions(UInt32 defaultProductCode,
                           Int64 productCodeCustomMin,
                           Int64 productCodeCustomMax,
                           String customModuleClass,
                           String defaultModuleClass,
                           String etherCATGroupType,
                           Boolean allowDS301SetProgParas,
                           Int32 numberOfAvailableSlots,
                           Int32 ds402SubProfileValue,
                           String templateFile,
                           Boolean supportsDCSync,
                           Boolean? useLrdLwrFunctionality,
                           Boolean exportInvisibleParameters,
                           Boolean exportSupervisorParameters,
                           Int32 configIdDevice,
                           Int32 configIdOperator,
                           Boolean considerOperatorConfigIDForRevisionNumber,
                           Int32 numberOfActuallyUsedSlots,
                           List<String> supportedSafetyModulePdoDescriptions);
  }

  /// <summary>
  /// Available module class names, plus the class names used for custom and default modules.
  /// </summary>
  public interface IEtherCATModuleClasses
  {
    List<String>  ModuleClasses { get; set; }
    String CustomModuleClass { get; }
    String DefaultModuleClass { get; }
  }
}
