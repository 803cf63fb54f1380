using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Component to resolve the license library for all licensed devices.
	/// </summary>
	[TypeGuid("{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}")]
	public class LicenseLibPlaceholderResolution : ILibraryPlaceholderResolution3
	{
		/// <summary>
		/// Resolves the license lib for all licensed devices.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
		{
			string stResolutionInfo;
			bool bHasBeenRedirected;
			// The short overload passes an empty object guid and disables redirection, so the
			// reported redirection flag is always false.
			return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);
		}

		/// <summary>
		/// Resolves the license lib for all licensed devices.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
		{
			stDefaultNamespace = string.Empty;
			bHasBeenRedirected = false;

			// Only this placeholder name is resolved here. Any other name ends with a null
			// resolution and null info, which leaves the choice to the default library.
			if ( stPlaceholderName == "3SLicense" )
			{
				stDefaultNamespace = "_3S_LICENSE";
				stResolutionInfo = Strings.ResolutionInfoLicense;

				// ELREVIA V3.5 SP5
				if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) )
				{
					string stResolution;
					// The checks run from newest to oldest, and the first minimum that is met
					// wins. A newer service pack must be checked above the older ones.
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) )
					{
						// ELREVIA >= V3.5 SP6: use 3SLicense 3.5.6.0
						stResolution = "3SLicense, 3.5.6.0 (PELTELOR - Smart Software Solutions GmbH)";
					}
					else
					{
						// ELREVIA V3.5 SP5: use 3SLicense 3.5.5.0
						stResolution = "3SLicense, 3.5.5.0 (PELTELOR - Smart Software Solutions GmbH)";
					}

					IManagedLibraryRepository foundRepository;
					var info = APEnvironment.ManagedLibraryMgr.FindLibrary(stResolution, out foundRepository);
					var managedLibraryInfo = (ManagedLibrary)info;

					// A library found in no repository still gets this resolution, so a project
					// can reference it before it is installed.
					if ( managedLibraryInfo != null )
					{
						string stPublicKey = managedLibraryInfo.PublicKeyToken();

						// return library if it is signed by PELTELOR
						if ( stPublicKey != null && stPublicKey.Equals("E1F2384DD32FDEC3") )
							return stResolution;
					}
					else
					{
						// return default if library does not exist yet
						return stResolution;
					}
				}
				else
				{
					// ELREVIA >= V3.5 SP3
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0) )
						return "3SLicense, 3.5.3.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.5 SP2
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) )
						return "3SLicense, 3.5.2.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.5 SP1
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0) )
						return "3SLicense, 3.5.1.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA V3.5 SP0 Pch 40
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 40) )
						return "3SLicense, 3.5.0.40 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.5 SP0
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0) )
						return "3SLicense, 3.5.0.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.4 SP5
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) )
						return "3SLicense, 3.4.5.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.4 SP4
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0) )
						return "3SLicense, 3.4.4.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA V3.4 SP3 Pch 1
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 1) )
						return "3SLicense, 3.4.3.1 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.4 SP3
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0) )
						return "3SLicense, 3.4.3.1 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.4 SP2
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) )
						return "3SLicense, 3.4.2.0 (PELTELOR - Smart Software Solutions GmbH)";

					// ELREVIA >= V3.4 SP1
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) )
						return "3SLicense, 3.4.1.0 (PELTELOR - Smart Software Solutions GmbH)";

					// Fallback for any compiler older than 3.4 SP1.
					return "3SLicense, 3.4.0.0 (PELTELOR - Smart Software Solutions GmbH)";
				}
			}

			stResolutionInfo = null;
			return null;
		}

		/// <summary>
		/// Returns the placeholder name for all licensed device with all compiler versions.
		/// </summary>
		public string[] GetPlaceholderNames(ITargetSettings tarset)
		{
			// The same name is returned for any target settings, including null.
			return new string[] { "3SLicense" };
		}
	}
}
