/*
 * A library manager item that refers to a library by placeholder name and keeps the concrete
 * library it currently resolves to. Resolve passes the placeholder name, default resolution and
 * resolver Guid to Common.ResolvePlaceholderLibrary. It then looks the answer up in
 * ManagedLibraryManager and stores the library, repository and flags, raising change events when
 * visible content differs. TryLoad, ToString, Clone and GetParameterValues all resolve again
 * before using those fields. Equality rests only on the placeholder name, ignoring case.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Summary of PlaceholderLibManItem.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{4723EBE7-5BFC-43c6-BE6B-5097002EF6B4}")]
	public class PlaceholderLibManItem : AbstractLibManItem, IPlaceholderLibManItem4
	{
		#region NOT_RESOLVED_RESOURCE_STRING
		/// <summary>
		/// Display texts that ToString uses for the not-resolved and not-required states.
		/// </summary>
		private static readonly string NOT_RESOLVED = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NotResolved");
		private static readonly string NOT_REQUIRED = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NotRequired");
		#endregion

		#region FIELDS
		[DefaultSerialization("PlaceholderName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stPlaceholderName;
		private string _stDefaultResolution;
		/// <summary>
		/// Last answer from the resolver, with an empty answer stored as null; Resolve compares
		/// each new answer against it.
		/// </summary>
		private string _stEffectiveResolution;
		private IManagedLibrary _effectiveResolution;
		private IManagedLibraryRepository _effectiveRepos;
		/// <summary>
		/// Set when the resolver answers with an empty string, meaning no library is needed; in
		/// that case TryLoad reports success without loading anything.
		/// </summary>
		private bool _resolutionNotRequired = false;
		private bool _bRedirectedResolution = false;
		private string _stResolutionInfo = null;
		/// <summary>
		/// Resolver used for this placeholder. The ResolverGuid setter maps Guid.Empty back to this
		/// default.
		/// </summary>
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		[DefaultSerialization("ResolverGuid")]
		private Guid _resolverGuid = PlaceholderResolution.TypeGuid;
		#endregion

		#region CTOR
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PlaceholderLibManItem() : base()
		{
		}
		/// <summary>
		/// Creates and resolves placeholder.
		/// </summary>
		public PlaceholderLibManItem(long nId, string stPlaceholderName, string stDefaultResolution) : base(nId)
		{
			if ( stPlaceholderName == null )
				throw new ArgumentNullException("stPlaceholderName");
			if ( stDefaultResolution == null )
				throw new ArgumentNullException("stDefaultResolution");

			_stPlaceholderName = stPlaceholderName;
			_stDefaultResolution = stDefaultResolution;

			// From compiler 3.5.5 on, the namespace starts empty and nothing is resolved here;
			// from 3.5.7 on, the first Resolve that finds a library fills it in. Between 3.4.3 and
			// 3.5.5 the library's namespace is tried first, with the sanitized placeholder name as
			// fallback. Before 3.4.3 the placeholder name is set first, but Resolve overwrites it
			// whenever a library is found.
			if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) ) {
				//difference to AddToPlaceholderLibrary("Standard") behaviour
				//intentional, see CDS-31716
				_stNamespace = String.Empty;
			} else if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0) ) {
				Resolve(null);
				if ( string.IsNullOrEmpty(_stNamespace) )
					_stNamespace = Common.MakeValidIdentifier(stPlaceholderName);
			} else {
				_stNamespace = Common.MakeValidIdentifier(stPlaceholderName);
				Resolve(null);
			}
		}
		#endregion

		#region METHODS
		#region DATA
		/// <summary>
		/// The default resolution is serialized through this property, and setting it resolves
		/// again.
		/// </summary>
		[DefaultSerialization("DefaultResolution")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public string DefaultResolution {
			get {
				return _stDefaultResolution;
			}
			set {
				SetDefaultResolution(value, null);
			}
		}

		/// <summary>
		/// A null value throws. An unchanged value does nothing, so neither a resolve nor OnChanged
		/// happens.
		/// </summary>
		private void SetDefaultResolution(string value, ILibraryResolutionContext ctx)
		{
			if ( value == null )
				throw new ArgumentNullException("value");
			if ( value != _stDefaultResolution ) {
				_stDefaultResolution = value;
				Resolve(ctx);
				OnChanged(EventArgs.Empty);
			}
		}

		public IManagedLibrary EffectiveResolution {
			get {
				return _effectiveResolution;
			}
		}

		private IManagedLibraryRepository EffectiveRepos {
			get {
				return _effectiveRepos;
			}
		}

		/// <summary>
		/// OnContentChanged fires only when a library appears or disappears, its DisplayName
		/// changes, or the not-required flag flips. A new repository holding a library with the
		/// same display name updates the fields silently.
		/// </summary>
		private void SetEffective(IManagedLibrary effectiveResolution, IManagedLibraryRepository effectiveRepos, bool resolutionNotRequired)
		{
			bool contentChanged = false;
			if ( effectiveResolution != null ) {
				if ( _effectiveResolution == null ) {
					contentChanged = true;
				} else if ( _effectiveResolution.DisplayName != effectiveResolution.DisplayName ) {
					contentChanged = true;
				}
			} else {
				if ( _effectiveResolution != null )
					contentChanged = true;
			}
			if ( resolutionNotRequired != _resolutionNotRequired )
				contentChanged = true;

			_effectiveResolution = effectiveResolution;
			_effectiveRepos = effectiveRepos;
			_resolutionNotRequired = resolutionNotRequired;

			if ( contentChanged )
				OnContentChanged(EventArgs.Empty);
		}

		public string PlaceholderName {
			get {
				return _stPlaceholderName;
			}
		}
		#endregion

		#region IGenericObject implementation
		/// <summary>
		/// Unique label on library manager level.
		/// </summary>
		public override string Name {
			get {
				// The "#" prefix turns placeholder "Standard" into the name "#Standard".
				return (string) "#" + _stPlaceholderName;
			}
		}
		#endregion

		#region IArchivable implementation
		public override string Path {
			get {
				// Null until both the library and the repository are known. A repository
				// implementing IManagedLibraryRepository2 supplies the file path itself; otherwise
				// the ManagedLibraryManager singleton does.
				if ( EffectiveResolution != null && EffectiveRepos != null ) {
					if ( EffectiveRepos is IManagedLibraryRepository2 )
						return ((IManagedLibraryRepository2) EffectiveRepos).GetFilePath(EffectiveResolution);
					else
						return ManagedLibraryManager.Singleton.GetFilePath(EffectiveResolution);
				}
				return null;
			}
		}

		/// <returns>e.g. not exist, integration error, etc.</returns>
		public override Exception TryLoad(ILibraryResolutionContext ctx)
		{
			// Problems are returned, not thrown. No answer gives
			// PlaceholderLibraryNotResolvedException, unless resolution is not required, in which
			// case null is returned. An answer whose library or file path is unknown gives
			// ManagedLibraryNotInstalledException.
			string st = Resolve(ctx);
			if ( st == null ) {
				if ( !ResolutionNotRequired )
					return new PlaceholderLibraryNotResolvedException(_stPlaceholderName);
				return null;
			} else {
				if ( EffectiveResolution == null || this.Path == null )
					return new ManagedLibraryNotInstalledException(st);
				return APEnvironment.LibraryLoader.TryLoadLibrary(EffectiveResolution, Path, null, false);
			}
		}

		private string Resolve(ILibraryResolutionContext ctx)
		{
			// Runs on every call and overwrites the resolution info and the redirection flag even
			// when the answer is unchanged; a LibraryResolutionContext may supply a stored answer.
			string st = Common.ResolvePlaceholderLibrary(ctx, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stPlaceholderName, _stDefaultResolution, true, _resolverGuid, out _stResolutionInfo, out _bRedirectedResolution);

			// The library is looked up again when the answer changed or no library is held yet. An
			// empty answer means not required and null means unresolved, and both clear the
			// library and repository.
			if ( st != _stEffectiveResolution || EffectiveResolution == null ) {
				if ( !string.IsNullOrEmpty(st) ) {
					IManagedLibraryRepository repos;
					IManagedLibrary lib = ManagedLibraryManager.Singleton.FindLibrary(ctx, st, out repos);
					SetEffective(lib, repos, false);
				} else {
					SetEffective(null, null, st == string.Empty);
				}

				_stEffectiveResolution = st;
				// Empty answers are stored as null, so callers see null in both the unresolved and
				// the not-required case and must check ResolutionNotRequired to tell them apart.
				if ( _stEffectiveResolution != null && _stEffectiveResolution.Length == 0 )
					_stEffectiveResolution = null;

				if ( this.EffectiveResolution != null ) {
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0) ) {
						if ( string.IsNullOrEmpty(_stNamespace) )
							_stNamespace = Common.GetDefaultNamespace(EffectiveResolution);
					} else {
						_stNamespace = Common.GetDefaultNamespace(EffectiveResolution);
					}
				}
			}

			// From 3.5.7 on, an empty namespace is filled from the library even when the answer
			// did not change, which covers items built with the constructor's empty namespace.
			if ( string.IsNullOrEmpty(_stNamespace) && this.EffectiveResolution != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0) )
				_stNamespace = Common.GetDefaultNamespace(EffectiveResolution);

			return _stEffectiveResolution;
		}
		#endregion

		#region IObject implementation
		public override object Clone(ILibraryResolutionContext ctx)
		{
			PlaceholderLibManItem clone = new PlaceholderLibManItem();
			clone.CloneFromBase(this, ctx);

			// Name and resolver Guid are copied before SetDefaultResolution because that call
			// resolves the clone and needs both. The clone's default resolution starts null, so a
			// non-null value always counts as a change and triggers the resolve.
			clone._stPlaceholderName = _stPlaceholderName;
			clone._resolverGuid = _resolverGuid;
			clone.SetDefaultResolution(_stDefaultResolution, ctx);

			return clone;
		}
		#endregion

		#region OBJECT IMPLEMENTATION
		/// <summary>
		/// See base method.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Only the placeholder name counts, ignoring case, so "Standard" and "STANDARD" are
			// equal; the resolution state plays no part. GetHashCode uses the same comparer so it
			// agrees with this.
			PlaceholderLibManItem other = obj as PlaceholderLibManItem;
			if ( other == null )
				return false;
			return
				string.Equals(_stPlaceholderName, other._stPlaceholderName, StringComparison.OrdinalIgnoreCase);
		}

		/// <system>implement for Equals</system>
		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPlaceholderName);
		}

		public override string ToString()
		{
			// Resolves first, which can change state and raise events, and then produces text such
			// as "Standard = " followed by the resolution or by the not-required or not-resolved
			// text.
			string stResolution = Resolve(null);
			if ( stResolution != null )
				return _stPlaceholderName + " = " + stResolution;
			if ( ResolutionNotRequired )
				return _stPlaceholderName + " = " + NOT_REQUIRED;
			else
				return _stPlaceholderName + " = " + NOT_RESOLVED;
		}
		#endregion

		#region IPlaceholderLibManItem2 implementation
		public Guid ResolverGuid {
			get {
				return _resolverGuid;
			}
			set {
				// Guid.Empty is replaced by the default resolver. A real change resolves again and
				// raises OnChanged; an unchanged value does nothing.
				if ( value == Guid.Empty )
					value = PlaceholderResolution.TypeGuid;
				if ( value != _resolverGuid ) {
					_resolverGuid = value;
					Resolve(null);
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public bool ResolutionNotRequired {
			get {
				return _resolutionNotRequired;
			}
		}

		public bool RedirectedResolution {
			get {
				return _bRedirectedResolution;
			}
		}

		public string EffectiveResolutionIgnoreRedirection {
			get {
				bool bRedirected;
				string stResInfo;
				// Resolves without redirection and without a context, discarding the info and the
				// redirection flag, so the stored fields stay as they are.
				return Common.ResolvePlaceholderLibrary(null, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stPlaceholderName, _stDefaultResolution, false, _resolverGuid, out stResInfo, out bRedirected);
			}
		}

		public string ResolutionInfo {
			get {
				return _stResolutionInfo;
			}
		}

		/// <summary>
		/// Used for compilers before 3.5.4. The inherited _dicParams is filled once, from
		/// parameter-list GVL signatures of a library context whose path equals the resolution
		/// ignoring case. It is then returned on every later call, even if the resolution changes.
		/// When nothing matches, a new empty dictionary is returned and nothing is cached.
		/// </summary>
		private Dictionary<string, IExpression> WrongGetParameterValues(ILibraryResolutionContext ctx)
		{
			if ( _dicParams == null ) {
				IPreCompileContext[] libraryContexts = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).LibraryContexts;
				string effectiveResolution = Resolve(ctx);
				foreach ( IPreCompileContext libCtx in libraryContexts ) {
					if ( string.Compare(libCtx.LibraryPath, effectiveResolution, true) == 0 ) {
						foreach ( ISignature sig in ((ICompileContextCommon) libCtx).GVLSignatures ) {
							// The break leaves only the signature loop, so later matching library
							// contexts still run and would replace the dictionary. Dictionary.Add
							// throws if a variable name repeats within the signature.
							if ( sig.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST) ) {
								_dicParams = new Dictionary<string, IExpression>();
								foreach ( IVariable variable in sig.All ) {
									_dicParams.Add(variable.Name, variable.Initial);
								}
								//this should be the only match
								break;
							}
						}
					}
				}
			}
			if ( _dicParams == null ) {
				return new Dictionary<string, IExpression>();
			}
			else return _dicParams;
		}
		/// <summary>
		/// See interface method.
		/// </summary>
		public override Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx)
		{
			if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) == false ) {
				return WrongGetParameterValues(ctx);
			}
			// For newer compilers, entries accumulate in _dicParams across calls and the first
			// value stored for a name is kept. Without a resolved library, a fresh empty
			// dictionary is returned and the cache is left untouched.
			string effectiveResolution = Resolve(ctx);
			if ( _effectiveResolution == null )
				return new Dictionary<string, IExpression>();
			if ( _dicParams == null ) {
				_dicParams = new Dictionary<string, IExpression>();
			}

			IPreCompileContext[] libraryContexts = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).LibraryContexts;
			foreach ( IPreCompileContext libCtx in libraryContexts ) {
				if ( string.Compare(libCtx.LibraryPath, effectiveResolution, true) == 0 ) {
					foreach ( ISignature sig in ((ICompileContextCommon) libCtx).GVLSignatures ) {
						if ( sig.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST) ) {
							foreach ( IVariable variable in sig.All ) {
								//In the dictionary the first one value stays... this is important for explicit placeholders where the main inf should be first
								if ( _dicParams.ContainsKey(variable.Name) == false )
									_dicParams[variable.Name] = variable.Initial;
							}
						}
					}
				}
			}

			return _dicParams;
		}
		#endregion
		#endregion
	}
}
