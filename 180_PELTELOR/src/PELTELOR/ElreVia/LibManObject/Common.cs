/*
 * Shared static helpers for library manager objects and their placeholder items. The placement
 * rules count library manager objects under a parent by scanning the object manager's stubs. The
 * name helpers turn library titles into identifiers and split display strings into title, version
 * and company, and AbstractVersion.Parse turns the version text into an exact, newest-matching or
 * same-as-container version. Placeholder resolution first asks a LibraryResolutionContext for a
 * stored answer, then asks the library loader, and stores the new answer back. Resolver instances
 * and two event helpers are created lazily and then shared through static fields by every caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.LibManObject
{
	internal abstract partial class Common
	{
		public static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		public static readonly Guid GUID_ONLINEHELPSERVICE = new Guid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}");

		internal static readonly System.Version V3320 = new System.Version(3, 3, 2, 0);

		internal static readonly System.Version V3410 = new System.Version(3, 4, 1, 0);

		/// <summary>
		/// Cache of resolver objects keyed by resolver Guid. Only GetResolver fills it, all callers
		/// share it, and no code here removes entries.
		/// </summary>
		private static LDictionary<Guid, object> s_resolvers = new LDictionary<Guid, object>();

		/// <summary>
		/// See interface method.
		/// </summary>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			// Returns false for every child type, so this object takes no children at all.
			return false;
		}
		#region AcceptsParentObject Implementation
		/// <summary>
		/// See interface method.
		/// </summary>
		public static bool AcceptsParentObject(int nProjectHandle, IObject parentObject)
		{
			// Allowed only at project top level (a null parent, counted under Guid.Empty) or
			// directly under an application, and only while that parent has no library manager
			// object yet. Any other parent type is refused.
			if ( parentObject == null || parentObject is IApplicationObject )
				return GetLibManObjectCount(nProjectHandle, parentObject != null ? parentObject.MetaObject.ObjectGuid : Guid.Empty) == 0;
			else
				return false;
		}

		/// <summary>
		/// Counts direct children of parentObjectGuid whose type implements ILibManObject by
		/// scanning every object in the project, so the cost grows with project size. Guid.Empty
		/// selects objects that have no parent.
		/// </summary>
		private static int GetLibManObjectCount(int nProjectHandle, Guid parentObjectGuid)
		{
			int nCount = 0;

			Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			Debug.Assert(objectGuids != null);
			foreach ( Guid objectGuid in objectGuids ) {
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(mo != null);

				if ( mo.ParentObjectGuid == parentObjectGuid &&
					 typeof(ILibManObject).IsAssignableFrom(mo.ObjectType) )
					nCount++;
			}

			return nCount;
		}
		#endregion

		#region OnCheckRelationships Implementation
		/// <summary>
		/// See interface method.
		/// </summary>
		public static int CheckRelationships(int nProjectHandle, IObject parentObject, IObject[] childObjects)
		{
			// Returns -1 for a parent that is not absent, not PLC logic and not an application.
			// For an accepted parent it returns 0 only when no child objects are given and exactly
			// one library manager object exists under that parent. Zero or several such objects,
			// or any children passed in, give 1.
			if ( parentObject == null || parentObject is IPlcLogicObject || parentObject is IApplicationObject ) {
				if ( childObjects == null || childObjects.Length == 0 ) {
					if ( GetLibManObjectCount(nProjectHandle, parentObject != null ? parentObject.MetaObject.ObjectGuid : Guid.Empty) == 1 )
						return 0;
				}

				return 1;
			} else {
				return -1;
			}
		}
		#endregion

		/// <summary>
		/// Prefers the library's DefaultNamespace and falls back to its title, both passed through
		/// MakeValidIdentifier. For example, an empty DefaultNamespace and the title "My Lib" give
		/// "My_Lib", and a null title gives an empty string.
		/// </summary>
		public static string GetDefaultNamespace(IManagedLibrary manlib)
		{
			string stDefaultNamespace;
			string stLibDefaultNamespace = MakeValidIdentifier(manlib.DefaultNamespace);
			string stTitle = MakeValidIdentifier(manlib.Title);

			if ( stLibDefaultNamespace != null && stLibDefaultNamespace.Length > 0 )
				stDefaultNamespace = stLibDefaultNamespace;
			else if ( stTitle != null )
				stDefaultNamespace = stTitle;
			else
				stDefaultNamespace = string.Empty;

			return stDefaultNamespace;
		}

		/// <summary>
		/// Null input returns null rather than an empty string, and GetDefaultNamespace relies on
		/// this to decide whether the title can be used.
		/// </summary>
		public static string MakeValidIdentifier(string st)
		{
			if ( st == null )
				return null;

			LStringBuilder sb = new LStringBuilder();
			char c;
			for ( int i = 0; i < st.Length; i++ ) {
				c = st[i];
				// Each non-alphanumeric character becomes '_'. A leading digit gets a '_' prefix,
				// for example "PELTELOR Lib" becomes "PELTELOR_Lib". Empty input stays empty.
				if ( char.IsLetterOrDigit(c) )
					sb.Append(c);
				else
					sb.Append('_');
			}
			// Only the first character is checked, after the replacement, so "3D View" becomes
			// "_3D_View".
			if ( sb.Length > 0 && char.IsDigit(sb[0]) )
				sb.Insert(0, "_");

			return sb.ToString();
		}

		/// <summary>
		/// Derives an id from the CRC32 checksum of the bytes of a freshly generated Guid, so each
		/// call yields an effectively random value.
		/// </summary>
		public static long CreateItemId()
		{
			Crc32 crc32 = new Crc32();
			crc32.Update(Guid.NewGuid().ToByteArray());
			return crc32.Value;
		}

		/// <summary>
		/// Parses a string of the format Title, Version (Company)
		/// </summary>
		public static bool ParseDisplayName(string stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany)
		{
			// Three scans share the index i. The title runs up to the first ',', the version up to
			// the next '(', and the company up to the next ')', and each delimiter is skipped.
			// "MyLib, 1.2.3 (Vendor)" gives "MyLib", " 1.2.3 " and "Vendor"; Parse trims the
			// version text.
			Debug.Assert(stDisplayName != null);
			int i = 0;
			LStringBuilder sbTitle = new LStringBuilder();
			LStringBuilder sbVersion = new LStringBuilder();
			LStringBuilder sbCompany = new LStringBuilder();

			for ( ; i < stDisplayName.Length; i++ ) {
				if ( stDisplayName[i] == ',' ) { i++; break; }
				sbTitle.Append(stDisplayName[i]);
			}
			for ( ; i < stDisplayName.Length; i++ ) {
				if ( stDisplayName[i] == '(' ) { i++; break; }
				sbVersion.Append(stDisplayName[i]);
			}
			for ( ; i < stDisplayName.Length; i++ ) {
				if ( stDisplayName[i] == ')' ) { i++; break; }
				sbCompany.Append(stDisplayName[i]);
			}
			// Any exception from AbstractVersion.Parse clears all outputs and returns false. One
			// example is the FormatException raised when a display name has no comma, which leaves
			// the version text empty. A blank title also returns false but keeps the parsed
			// outputs.
			try {
				stTitle = sbTitle.ToString();
				version = AbstractVersion.Parse(sbVersion.ToString());
				stCompany = sbCompany.ToString();
				return stTitle.Trim().Length > 0;
			} catch {
				stTitle = null;
				version = null;
				stCompany = null;
				return false;
			}
		}

		/// <summary>
		/// Splits on both separator characters, drops "." components, and lets ".." remove itself
		/// together with the component before it, then joins with the platform separator. Where
		/// that separator is '\' each kept component is lowercased, so "C:/Libs/./A/../B" becomes
		/// "c:\libs\b".
		/// </summary>
		public static string CanonicalizePath(string stPath)
		{
			if ( stPath == null ) return null;
			LList<string> arComponents = new LList<string>(stPath.Split(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
			for ( int i = 0; i < arComponents.Count; i++ ) {
				if ( arComponents[i] == "." ) {
					arComponents.RemoveAt(i);
					i--;
				} else if ( arComponents[i] == ".." ) {
					arComponents.RemoveAt(i); // remove ".."
					arComponents.RemoveAt(i - 1); // remove previous path comp
					// Stepping back two places makes the next pass look at the component that
					// followed "..", which now sits where the removed one was.
					i -= 2;
				} else {
					arComponents[i] = Path.DirectorySeparatorChar == '\\' ? arComponents[i].ToLowerInvariant() : arComponents[i];
				}
			}
			return string.Join(Path.DirectorySeparatorChar.ToString(), arComponents.ToArray());
		}

		/// <summary>
		/// The first call for a Guid creates the resolver through APEnvironment.TryCreate and
		/// caches the returned value, so later calls skip creation.
		/// </summary>
		internal static object GetResolver(Guid resolverGuid)
		{
			object r;
			if ( s_resolvers.TryGetValue(resolverGuid, out r) )
				return r;

			r = APEnvironment.TryCreate(resolverGuid);
			s_resolvers[resolverGuid] = r;
			return r;
		}

		public static string ResolvePlaceholderLibrary(ILibraryResolutionContext ctx, 
			int nRootLibManProjectHandle, Guid rootLibManObjectGuid, string stPlaceholderName,
			string stDefaultResolution, bool bConsiderRedirection, Guid resolverGuid, 
			out string stResolutionInfo, out bool bHasBeenRedirected)
		{
			// Only a LibraryResolutionContext can hold stored answers. With any other context, or
			// with null, every call goes to the library loader and nothing is stored.
			LibraryResolutionContext ctxLRC = ctx as LibraryResolutionContext;
			if ( ctxLRC != null ) {
				string stResolution;
				if ( ctxLRC.GetResolvePlaceholderLibraryResult(nRootLibManProjectHandle, rootLibManObjectGuid, stPlaceholderName, stDefaultResolution, bConsiderRedirection, resolverGuid, out stResolution, out stResolutionInfo, out bHasBeenRedirected) ) {
					return stResolution;
				}
			}

			// The loader is asked relative to the parent of the root library manager object. When
			// that object does not exist or has no parent, Guid.Empty is passed.
			Guid parentObjectGuid = Guid.Empty;
			if ( APEnvironment.ObjectMgr.ExistsObject(nRootLibManProjectHandle, rootLibManObjectGuid) ) {
				IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nRootLibManProjectHandle, rootLibManObjectGuid);
				if ( mostub.ParentObjectGuid != Guid.Empty )
					parentObjectGuid = mostub.ParentObjectGuid;
			}

			try {
				string stResolution = APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(nRootLibManProjectHandle,
					parentObjectGuid, stPlaceholderName, stDefaultResolution, bConsiderRedirection, resolverGuid,
					out stResolutionInfo, out bHasBeenRedirected); 
				if ( ctxLRC != null )
					ctxLRC.PutResolvePlaceholderLibraryResult(nRootLibManProjectHandle, rootLibManObjectGuid, stPlaceholderName, stDefaultResolution, bConsiderRedirection, resolverGuid, stResolution, stResolutionInfo, bHasBeenRedirected);

				return stResolution;
			} catch {
				bHasBeenRedirected = false;
				stResolutionInfo = Strings.ResolutionInfoUnknown;
				return null;
			}
		}

		/// <summary>
		/// Walks from objectGuid itself up through its parents and returns the first stub whose
		/// type implements IDeviceObject. It returns null once it has passed a top-level object.
		/// </summary>
		internal static IMetaObjectStub GetParentDeviceObject(int nProjectHandle, Guid objectGuid)
		{
			while ( objectGuid != Guid.Empty ) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(mos != null);
				if ( typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) )
					return mos;
				objectGuid = mos.ParentObjectGuid;
			}

			return null;
		}

		internal static IMetaObjectStub GetParentApplicationObject(int nProjectHandle, Guid objectGuid)
		{
			while ( objectGuid != Guid.Empty ) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(mos != null);
				if ( typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) )
					return mos;
				objectGuid = mos.ParentObjectGuid;
			}

			return null;
		}

		/// <summary>
		/// Takes the identification from an IDeviceProperty on the stub when there is one, which
		/// avoids loading the object. Otherwise it loads the object for reading and prefers the
		/// IDeviceObject5 identification without simulation. A null stub or a non-device object
		/// gives null.
		/// </summary>
		internal static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
		{
			if ( mos == null )
				return null;
			foreach ( IObjectProperty op in mos.Properties ) {
				if ( op is IDeviceProperty ) {
					return ((IDeviceProperty) op).DeviceIdentification;
				}
			}
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			if ( mo.Object is IDeviceObject5 ) {
				return ((IDeviceObject5) mo.Object).DeviceIdentificationNoSimulation;
			} else if ( mo.Object is IDeviceObject ) {
				return ((IDeviceObject) mo.Object).DeviceIdentification;
			}

			return null;
		}

		internal static bool TreatManagedLibManItemsAsPlaceholders
		{
			get {
				return APEnvironment.LibraryMappingProviders.Any() && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0);
			}
		}

		private static InterprocessReliableRepositoryEvents s_interprocessReliableRepositoryEvents;

		/// <summary>
		/// Created on first access and then reused by every caller; DongleWatcher below follows the
		/// same pattern.
		/// </summary>
		internal static InterprocessReliableRepositoryEvents InterprocessReliableRepositoryEvents
		{
			get {
				if ( s_interprocessReliableRepositoryEvents == null ) {
					s_interprocessReliableRepositoryEvents = new InterprocessReliableRepositoryEvents();
				}
				return s_interprocessReliableRepositoryEvents;
			}
		}

		private static DongleWatcher s_dongleWatcher = null;
		internal static DongleWatcher DongleWatcher
		{
			get
			{
				if (s_dongleWatcher == null)
				{
					s_dongleWatcher = new DongleWatcher();
				}
				return s_dongleWatcher;
			}
		}

		/// <summary>
		/// True only when the engine's OEM customization has this key in the "LibManObject" section
		/// and its boolean value is true. A missing key gives false without the value being read.
		/// </summary>
		internal static bool UnconditionalFixOfCDS39236()
		{
			//-inifile "LibManObject=UnconditionalFixOfCDS39236:1"
			return ((IEngine3) APEnvironment.Engine).OEMCustomization.HasValue("LibManObject", "UnconditionalFixOfCDS39236") == true
				&& ((IEngine3) APEnvironment.Engine).OEMCustomization.GetBoolValue("LibManObject", "UnconditionalFixOfCDS39236") == true;
		}
	}
	/// <system>Version representation for library manager</system>
	internal abstract class AbstractVersion
	{
		/// <summary>
		/// "=" maps to SameAsContainerVersion. A trailing "*" gives a NewestVersion holding the
		/// leading components, so "1.2.*" stands for any 1.2.x. Otherwise two to four numbers give
		/// an ExactVersion.
		/// </summary>
		public static AbstractVersion Parse(string st)
		{
			if ( st == null ) throw new ArgumentNullException("st");
			if ( st.Trim() == "=" ) return new SameAsContainerVersion();
			string[] arComponents = st.Trim().Split('.');
			Debug.Assert(arComponents != null && arComponents.Length > 0);
			try {
				if ( arComponents[arComponents.Length - 1] == "*" ) {
					switch ( arComponents.Length ) {
					case 1: return new NewestVersion();
					case 2: return new NewestVersion(int.Parse(arComponents[0]));
					case 3: return new NewestVersion(int.Parse(arComponents[0]), int.Parse(arComponents[1]));
					case 4: return new NewestVersion(int.Parse(arComponents[0]), int.Parse(arComponents[1]), int.Parse(arComponents[2]));
					default: throw new FormatException("Too many components");
					}
				} else {
					switch ( arComponents.Length ) {
					case 1: throw new FormatException("Too few components");
					case 2: return new ExactVersion(int.Parse(arComponents[0]), int.Parse(arComponents[1]));
					case 3: return new ExactVersion(int.Parse(arComponents[0]), int.Parse(arComponents[1]), int.Parse(arComponents[2]));
					case 4: return new ExactVersion(int.Parse(arComponents[0]), int.Parse(arComponents[1]), int.Parse(arComponents[2]), int.Parse(arComponents[3]));
					default: throw new FormatException("Too many components");
					}
				}
			}
			catch ( ArgumentOutOfRangeException ex ) {
				throw new FormatException("One component is out of range", ex);
			}
		}
	}
	/// <system>Exact Version: [Major].[Minor]([.Build]([.Revision])?)?</system>
	internal class ExactVersion : AbstractVersion
	{
		public readonly int Major;
		public readonly int Minor;
		/// <system>-1 if unspecified</system>
		public readonly int Build;
		/// <system>-1 if unspecified</system>
		public readonly int Revision;

		/// <summary>
		/// Build and Revision start at -1, and the longer constructors chain to this one. An unset
		/// component therefore stays -1, and each component that is given is checked to be
		/// non-negative.
		/// </summary>
		public ExactVersion(int nMajor, int nMinor)
		{
			if ( nMajor < 0 ) throw new ArgumentOutOfRangeException("nMajor");
			if ( nMinor < 0 ) throw new ArgumentOutOfRangeException("nMinor");
			Major = nMajor;
			Minor = nMinor;
			Build = -1;
			Revision = -1;
		}

		public ExactVersion(int nMajor, int nMinor, int nBuild) : this(nMajor, nMinor)
		{
			if ( nBuild < 0 ) throw new ArgumentOutOfRangeException("nBuild");
			Build = nBuild;
		}

		public ExactVersion(int nMajor, int nMinor, int nBuild, int nRevision) : this(nMajor, nMinor, nBuild)
		{
			if ( nRevision < 0 ) throw new ArgumentOutOfRangeException("nRevision");
			Revision = nRevision;
		}

		public override string ToString()
		{
			string st = string.Format("{0}.{1}", Major, Minor);
			if ( Build >= 0 ) {
				st += string.Format(".{0}", Build);
				if ( Revision >= 0 ) {
					st += string.Format(".{0}", Revision);
				}
			}
			return st;
		}

		/// <summary>
		/// Uses the System.Version constructor that matches the set components, so unset parts stay
		/// -1 in the result as well.
		/// </summary>
		public Version ToVersion()
		{
			if ( Revision < 0 ) {
				if ( Build < 0 ) {
					return new Version(Major, Minor);
				} else {
					return new Version(Major, Minor, Build);
				}
			} else {
				return new Version(Major, Minor, Build, Revision);
			}
		}
	}

	/// <system>Newest matching version: * | [Major].* | [Major].[Minor].* | [Major].[Minor].[Build].*</system>
	/// <remarks>-1 if unspecified</remarks>
	internal class NewestVersion : AbstractVersion
	{
		/// <system>or megaversion</system>
		public readonly int Major;
		public readonly int Minor;
		public readonly int Build;

		/// <summary>
		/// -1 means that component and all later ones are free; ToString and Matches stop at the
		/// first negative field.
		/// </summary>
		public NewestVersion()
		{
			Major = -1;
			Minor = -1;
			Build = -1;
		}

		public NewestVersion(int nMajor) : this()
		{
			if ( nMajor < 0 ) throw new ArgumentOutOfRangeException("nMajor");
			Major = nMajor;
		}

		public NewestVersion(int nMajor, int nMinor) : this(nMajor)
		{
			if ( nMinor < 0 ) throw new ArgumentOutOfRangeException("nMinor");
			Minor = nMinor;
		}

		public NewestVersion(int nMajor, int nMinor, int nBuild) : this(nMajor, nMinor)
		{
			if ( nBuild < 0 ) throw new ArgumentOutOfRangeException("nBuild");
			Build = nBuild;
		}

		public override string ToString()
		{
			if ( Major < 0 )
				return "*";
			if ( Minor < 0 )
				return string.Format("{0}.*", Major);
			if ( Build < 0 )
				return string.Format("{0}.{1}.*", Major, Minor);
			return string.Format("{0}.{1}.{2}.*", Major, Minor, Build);
		}

		/// <summary>
		/// Returns the highest version that Matches accepts, or null when the collection is empty
		/// or nothing matches. For "1.2.*" and {1.2.0, 1.2.5, 1.3.0} the result is 1.2.5.
		/// </summary>
		public Version Evaluate(ICollection<Version> versions)
		{
			if ( versions == null ) throw new ArgumentNullException("versions");
			Version vNewestVersion = null;
			foreach ( Version v in versions )
				if ( Matches(v) )
					if ( vNewestVersion == null || v > vNewestVersion )
						vNewestVersion = v;
			return vNewestVersion;
		}

		/// <summary>
		/// A System.Version built from two parts has Build -1, so a pattern with a fixed build such
		/// as "1.2.3.*" never matches it.
		/// </summary>
		private bool Matches(Version version)
		{
			Debug.Assert(version != null);
			if ( Major < 0 )
				return true;
			if ( Minor < 0 )
				return version.Major == Major;
			if ( Build < 0 )
				return version.Major == Major && version.Minor == Minor;
			return version.Major == Major && version.Minor == Minor && version.Build == Build;
		}
	}

	internal class SameAsContainerVersion : AbstractVersion
	{
		public override string ToString()
		{
			return "=";
		}
	}
}
