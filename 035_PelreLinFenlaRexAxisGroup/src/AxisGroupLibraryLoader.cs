/*
 * Loads the libraries an axis group object needs into the application that contains it.
 * LoadLibrary first climbs from the axis group object to the top of its parent chain. It then asks
 * RequiredLibConfigProvider for the library entries that match that top object and the current
 * SoftMotion profile version, and passes each entry to LibLoaderCreator. LibLoaderCreator builds a
 * loader only for placeholder entries. PlaceholderLoader finds the axis group's parent application
 * and does nothing if that application's library manager already lists the library for the same
 * vendor. Otherwise it looks the library up in the managed repositories and, when it is found,
 * loads it as a placeholder and proposes it as the resolution.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PelreLin.FenlaRex.AxisGroup
{
	/// <summary>
	/// Guid helpers that work on the 16 bytes returned by ToByteArray.
	/// </summary>
	internal static class GuidsHelper
	{
		/// <summary>
		/// Combines two Guids byte by byte with XOR. XOR-ing the result with either input gives
		/// back the other input.
		/// </summary>
		public static Guid Xor(Guid gdA, Guid gdB)
		{
			byte[] bytesA = gdA.ToByteArray();
			byte[] bytesB = gdB.ToByteArray();
			byte[] resultBytes = new byte[16];
			for (int i = 0; i != 16; ++i)
			{
				resultBytes[i] = (byte)(bytesA[i] ^ bytesB[i]);
			}
			return new Guid(resultBytes);
		}

		public static Guid Increase(Guid gd)
		{
			byte[] bytes = gd.ToByteArray();
			bool exceedFF = true;
			// Adds one, treating byte 0 as least significant. The carry moves to the next byte
			// only while the byte was 0xFF before it was incremented, and such a byte wraps to 00.
			// For example, bytes starting FF FF 03 become 00 00 04.
			for (int i = 0; exceedFF && (i < 16); ++i)
			{
				exceedFF = bytes[i] == 0xFF;
				bytes[i]++;
			}
			return new Guid(bytes);
		}

		/// <summary>
		/// Reads the Guid from the TypeGuidAttribute declared on T.
		/// </summary>
		public static Guid FromType<T>()
		{
			return TypeGuidAttribute.FromType(typeof(T)).Guid;
		}
	}

	internal class AxisGroupLibraryLoader : ILibraryLoader
	{
		#region ILibraryLoader Members
		public void LoadLibrary(int projectHandle, Guid axisGroupObjGuid)
		{
			RequiredLibConfigProvider reqLibCfgProvider = RequiredLibConfigProvider.Instance;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, axisGroupObjGuid);
			// Follows ParentObjectGuid links until it reaches an object whose parent is
			// Guid.Empty. The library configuration is matched against that top object, not
			// against the axis group itself.
			while(mos != null && mos.ParentObjectGuid != Guid.Empty)
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, mos.ParentObjectGuid);
			// If any object on the chain is missing, loading ends silently.
			if (mos == null)
				return;
			IEnumerable<ILibInfo> libCfgs = reqLibCfgProvider.GetLibConfig(mos, APEnvironment.SoftMotionProfileMgr.CurrentVersion.ToString());

			foreach(ILibInfo libCfg in libCfgs)
			{
				ILibraryLoader loader = LibLoaderCreator.Create(libCfg);
				// Create returns null for non-placeholder entries, so those entries are skipped.
				// Each loader gets the axis group guid rather than the top object, because it
				// finds the application from the axis group.
				loader?.LoadLibrary(projectHandle, axisGroupObjGuid);
			}
			return;
		}
		#endregion

		/// <summary>
		/// Holds services that callers may pass in. Any service left null is taken from
		/// APEnvironment on first access and then kept. The base LoadLibrary does nothing.
		/// </summary>
		private class LibraryLoaderBase : ILibraryLoader
		{
			public LibraryLoaderBase(ILibraryLoader13 elreviaLibLoader = null, IObjectManager objMgr = null, IManagedLibraryManager managedLibMgr = null) 
			{
				_elreviaLibLoader = elreviaLibLoader;

				_objManager = objMgr;

				_managedLibMgr = managedLibMgr;
			}

			#region ILibraryLoader Members
			public virtual void LoadLibrary(int projectHandle, Guid axisGroupObjGuid)
			{
			}
			#endregion

			private ILibraryLoader13 _elreviaLibLoader;

			private IObjectManager _objManager;

			private IManagedLibraryManager _managedLibMgr;

			protected virtual ILibraryLoader13 ElreViaLibraryLoader
			{
				get
				{
					if (_elreviaLibLoader == null)
						_elreviaLibLoader = APEnvironment.LibraryLoader;

					return _elreviaLibLoader;
				}
			}

			protected virtual IObjectManager ObjectManager
			{
				get
				{
					if (_objManager == null)
						_objManager = APEnvironment.ObjectMgr;

					return _objManager;
				}
			}

			protected IManagedLibraryManager ManagedLibraryManager
			{
				get
				{
					if (_managedLibMgr == null)
						_managedLibMgr = APEnvironment.ManagedLibraryMgr;

					return _managedLibMgr;
				}
			}
		}

		private class PlaceholderLoader : LibraryLoaderBase
		{
			public PlaceholderLoader(ILibInfo libCfg, ILibraryLoader13 elreviaLibLoader = null, IObjectManager objMgr = null, IManagedLibraryManager managedLibMgr = null) : base(elreviaLibLoader, objMgr, managedLibMgr)
			{
				_libInfo = libCfg;
			}

			#region ILibraryLoader Members
			/// <summary>
			/// The configured library name is used as the placeholder name.
			/// </summary>
			public override void LoadLibrary(int projectHandle, Guid axisGroupObjGuid)
			{
				AddPlaceHolder(projectHandle, axisGroupObjGuid, _libInfo.Name, _libInfo.Vendor, _libInfo.Version);
			}
			#endregion

			private readonly ILibInfo _libInfo;

			/// <summary>
			/// Stops when the direct parent is not an application or when the library manager
			/// already references the library.
			/// </summary>
			private void AddPlaceHolder(int projectHandle, Guid axisGroupObjGuid, string placeholder, string vendor, string Version)
			{
				IMetaObjectStub appMos = GetApplication(projectHandle, axisGroupObjGuid);
				if (appMos == null)
					return;

				if (IsLibInLibMan(appMos, placeholder, vendor))
					return;

				AddPlaceHolder(placeholder, vendor, Version, appMos);
			}

			IMetaObjectStub GetApplication(int projectHandle, Guid axigGroupObjGuid)
			{
				IMetaObjectStub ToolMos = ObjectManager.GetMetaObjectStub(projectHandle, axigGroupObjGuid);

				// Only the direct parent is checked. If the axis group is not placed immediately
				// under an application, the result is null and nothing is loaded.
				IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(ToolMos.ProjectHandle, ToolMos.ParentObjectGuid);

				if (!typeof(IApplicationObject).IsAssignableFrom(mosApplication.ObjectType))
					return null;

				return mosApplication;
			}

			private void AddPlaceHolder(string placeHolderLib, string vendorName, string libVer, IMetaObjectStub appMos)
			{
				// Builds the name in the form "name, version (vendor)". For example, "X", "1.0"
				// and "V" give "X, 1.0 (V)".
				string libraryName = FormatLibraryName(placeHolderLib, libVer, vendorName);
				IManagedLibraryRepository  libraryRepo;
				IManagedLibrary lib = FindLibrary(libraryName, out libraryRepo);
				if (lib != null)
				{
					// The version of the library actually found replaces the configured version,
					// so both the load and the proposed resolution name the installed version. If
					// no library is found, nothing is loaded.
					libVer = lib.Version.ToString();
					ElreViaLibraryLoader.LoadPlaceholderLibrary(placeHolderLib, FormatLibraryName(placeHolderLib, libVer, vendorName), appMos.ProjectHandle, appMos.ObjectGuid, ElreViaLibraryLoader.DefaultPlaceholderResolverTypeGuid, false);
					ElreViaLibraryLoader.ProposeUnboundPlaceholderResolution(appMos.ProjectHandle, appMos.ObjectGuid, placeHolderLib, FormatLibraryName(placeHolderLib, libVer, vendorName));
				}
			}

			private IManagedLibrary FindLibrary(string name, out IManagedLibraryRepository managedLibraryRepository)
			{
				// The repository refresh runs before every lookup.
				ClearNewestCache();
				return ManagedLibraryManager.FindLibrary(name, out managedLibraryRepository);
			}

			private static void ClearNewestCache()
			{
				// Looks up a fixed library only to get a repository instance. It then finds a
				// public instance HandleInstalled method on that repository's base type and
				// invokes it with one null argument. If there is no repository or no such method,
				// nothing happens.
				APEnvironment.ManagedLibraryMgr.FindLibrary("IoStandard, * (System)", out IManagedLibraryRepository repo);
				if(repo != null)
				{
					Type type = repo.GetType();
					Type baseType = type.BaseType;
					MethodInfo methodInfo = baseType.GetMethod("HandleInstalled", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
					methodInfo?.Invoke(repo, new object[1]);
				}
			}

			private bool IsLibInLibMan(IMetaObjectStub appMos, string targetLibName, string targetVendor)
			{
				IMetaObjectStub libManMos = GetLibManOfApp(appMos);
				// Throws InvalidOperationException when the object read is not a library manager.
				ILibManObject libManObject = ObjectManager.GetObjectToRead(libManMos.ProjectHandle, libManMos.ObjectGuid).Object as ILibManObject;
				if (libManObject == null)
					throw new InvalidOperationException();

				// A library counts as present when its vendor matches exactly, including case, and
				// either its library name or its placeholder name equals the target, ignoring
				// case. Items whose display name cannot be parsed do not count.
				return libManObject.GetAllLibraries(false).Any((ILibManItem lib) =>
				{
					if (!GetLibraryName(lib, out string libName, out string placeHolderName, out string libVer, out string vendor))
						return false;

					return !vendor.Equals(targetVendor) ? false : (libName.Equals(targetLibName, StringComparison.InvariantCultureIgnoreCase) || placeHolderName.Equals(targetLibName, StringComparison.InvariantCultureIgnoreCase));
				});
			}

			private string FormatLibraryName(string libName, string version, string vendor)
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}, {1} ({2})", libName, version, vendor);
			}

			/// <summary>
			/// Chooses which display name to parse. A bound placeholder uses its effective
			/// resolution and also returns its placeholder name. An unbound placeholder uses its
			/// default resolution. A plain library uses its own name. Returns false when no display
			/// name is available; otherwise returns ParseDisplayName's result.
			/// </summary>
			private bool GetLibraryName(ILibManItem libManItem, out string libName, out string placeHolderName, out string version, out string vendor)
			{
				libName = string.Empty;
				version = string.Empty;
				vendor = string.Empty;
				placeHolderName = string.Empty;
				string displayName = string.Empty;

				IPlaceholderLibManItem placeholderLibManItem = libManItem as IPlaceholderLibManItem;
				if (placeholderLibManItem != null)
				{
					// If a placeholder is bound to a library, we need to ask the loader for the 
					// library name:
					if (placeholderLibManItem.EffectiveResolution != null)
					{
						placeHolderName = placeholderLibManItem.PlaceholderName;
						displayName = placeholderLibManItem.EffectiveResolution.DisplayName;
					}
					// If the placeholder is not bound to a specific library, then use the placeholder's 
					// default resolution, which is at least more accurate then the placeholder name:
					else if (placeholderLibManItem.DefaultResolution != null)
						displayName = placeholderLibManItem.DefaultResolution;
				}
				else
					displayName = libManItem.Name;

				if (string.IsNullOrEmpty(displayName))
					return false;

				return ElreViaLibraryLoader.ParseDisplayName(displayName, out libName, out version, out vendor);
			}

			private IMetaObjectStub GetLibManOfApp(IMetaObjectStub mosApplication)
			{
				// Returns the first direct child whose type implements ILibManObject, or null if
				// there is none.
				foreach (Guid objId in mosApplication.SubObjectGuids)
				{
					IMetaObjectStub mos = ObjectManager.GetMetaObjectStub(mosApplication.ProjectHandle, objId);
					if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
						return mos;
				}

				return null;
			}
			
		}

		#region LibLoaderCreator
		private class LibLoaderCreator
		{
			protected LibLoaderCreator()
			{
			}

			/// <summary>
			/// Maps a library entry to a loader. Only the Placeholder type gets one; other types
			/// get null, and a null entry throws ArgumentNullException.
			/// </summary>
			public static ILibraryLoader Create(ILibInfo libCfg)
			{
				if (libCfg == null)
					throw new ArgumentNullException("libCfg");

				if (libCfg.LibraryType == LibType.Placeholder)
				{
					return new PlaceholderLoader(libCfg);
				}

				return null;
			}
		}
		#endregion
	}
}
