/*
 * Declares a set of get-only icon and image properties in which every member is marked obsolete as
 * an error, while the interface itself is marked only as a warning. Code may still declare
 * variables, fields or parameters of this type and compile with a warning, but any read of a
 * member through the interface stops the build. Each message points callers to an IconList
 * replacement, and setting a member's flag from true to false would turn its error back into a
 * warning.
 */
using System.Drawing;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// The false argument keeps references to the type itself compiling, so signatures that still
    /// mention it build with a warning instead of an error.
    /// </summary>
    [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", false)]
    public interface IIconList
    {
        /// <summary>
        /// Unlike most members below, this name has no prefix, and it returns an Icon, so a caller
        /// that needs an Image would have to convert it.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon Empty { get; }

        /// <summary>
        /// This is one of only two members typed as Image rather than Icon, so a replacement has to
        /// match the type of each member instead of assuming icons throughout.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Image IMG_Edit { get; }

        /// <summary>
        /// Shares the Image return type with the property above, and every member after it returns
        /// Icon.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Image IMG_Refresh { get; }

        /// <summary>
        /// Each prefixed Icon property from here on carries the same error-level flag, so none of
        /// them can be read through this interface without a compile error.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Device_NotAvailable { get; }
        
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Device_Object { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Device_Object_List { get; }

        /// <summary>
        /// Offline and Online, along with NotAvailable above, are three separate properties; no
        /// member takes a state argument to choose among them.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Device_Offline { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Device_Online { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Download { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_ErrorWarning { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_EtherCAT { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Hmi { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_HSP5 { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_LTK_Object { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Motor { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Motor_Object { get; }
        
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Navigator { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_OperationModes { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Options { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Overlay { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Parameterlist { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Parameterlist_Add { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_ParameterSaving { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Password { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_ProcessData { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_PropertyEditor { get; }

        /// <summary>
        /// Like every member, these are get-only and return disposable drawing objects, and the
        /// interface does not say whether a read yields a shared instance or a new one that the
        /// caller must dispose.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Scope_Export { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Scope_Import { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Scope_Object { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Scope_Options { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_SearchDevices { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_SetPointer { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Transparent_for_Navigator { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Upload { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_VelocityMode { get; }

        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Wizard { get; }

        /// <summary>
        /// Lightning and Update lack the prefix used by most members, so searching by that prefix
        /// for a replacement mapping misses them, as well as Empty.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon Lightning { get; }
        
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon Update { get; }
        
        /// <summary>
        /// Its error flag matches all the others, so the interface has no member that can be read
        /// without a compile error.
        /// </summary>
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> IconList instead", true)]
        Icon ALDARIO_Ftp { get; }
    }
}
