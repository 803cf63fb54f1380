using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CodeARM
{ 

	#region Target settings MotorolaByteOrder

	///<summary>Target settings used by the ARM code generator.</summary>
	[TypeGuid("{616F164D-BCD9-424B-BE4C-C142D203B7C4}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
        /// <summary>
        /// Little or Big Endian
        /// </summary>
        internal static IRegisteredTargetSetting MotorolaByteOrder
		{
			// Each access asks the provider again, so callers see the current device's setting
			// rather than a value cached when the class was loaded.
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER); }
		}
        /// <summary>
        /// Floating-point unit (FPU)
        /// </summary>
        internal static IRegisteredTargetSetting FloatingPointUnit
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU); }
        }
        /// <summary>
        /// calling convention (ABI)
        /// </summary>
        internal static IRegisteredTargetSetting CCallingConvention
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_C_CALLING_CONVENTION); }
        }
        /// <summary>
        /// Atomic read/write width
        /// </summary>
        internal static IRegisteredTargetSetting AtomicReadWrite64
        {
            // Only the setting handle is returned here; whether 64-bit reads and writes are atomic
            // is decided by whoever reads its value.
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT); }
        }
        /// <summary>
        /// Stackref-Optimierung für Endpunktfunktion aktiv/inaktiv
        /// </summary>
        internal static IRegisteredTargetSetting CEStackframe
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_CESTACKFRAME); }
        }
        /// <summary>
        /// Stack alignment
        /// </summary>
        internal static IRegisteredTargetSetting StackAlignment
        {
            // This setting is looked up by a literal path instead of a CGConstants key, so
            // renaming the key in the constants will not reach it.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\stack-alignment"); }
        }
        /// <summary>
        /// A5,R11,R12 as free register or not
        /// </summary>
        internal static IRegisteredTargetSetting ReservedRegisters
        {
            // The summary names A5, R11 and R12 as the registers this setting governs.
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_RESERVED_REGISTERS); }
        }
        /// <summary>
        /// Load-Store Register Exclusive instruction for atomic access, or not
        /// </summary>
        internal static IRegisteredTargetSetting LoadStoreRegisterExclusive
        {
            // Read together with the atomic width, this handle lets callers choose between
            // exclusive load/store and plain access for atomic operations.
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_LOAD_STORE_REGISTER_EXCLUSIVE); }
        }
        /// <summary>
        /// Should DIV instruction by generated or a software routine to be used.
        /// </summary>
        internal static IRegisteredTargetSetting GenerateDIV
        {
            // The handle only reports the device's choice; falling back to a software division
            // routine is left to the caller.
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_GENERATE_DIV); }
        }
	}

	#endregion


}
