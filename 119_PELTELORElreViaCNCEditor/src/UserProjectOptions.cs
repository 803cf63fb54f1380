/*
 * Keeps per-object editor settings for the current user, each kind in its own Hashtable that maps
 * an object Guid to a settings value under a user option subkey. Reads return the given default
 * when the table or the entry is missing. Every write replaces the whole table with a copy that
 * keeps only entries for objects still in the primary project. Reading splitter settings first
 * moves any older table of Guid-to-ratio values into the newer splitter settings and then deletes
 * it.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using System.Collections;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal static class UserProjectOptions
	{
		private static readonly string SUB_KEY     = "{73BDA9A4-1789-49c0-9DFD-CBF3458B60F5}";

		private static readonly string DYNAMIC_OPTIONS    = "AnalyzeDynamics";		// value: DynamicsProperty
		
		#region migration 2.8
		
		private static readonly string SPLITTERPOS = "SplitterPosition";
		#endregion
		
		#region migration 3.4
		private static readonly string VIEWSETTINGS        = "ViewSettings";		// value: ViewSettings
		private static readonly string SPLITTERSETTINGS    = "SplitterSettings";	// value: SplitterSettings
		#endregion
		
		public static DynamicsProperty GetDynamicSettings (Guid gdObj)
		{
			return ReadPerObject<DynamicsProperty>(DYNAMIC_OPTIONS, gdObj, null);
		}
		
		public static void SetDynamicSettings (Guid gdObj, DynamicsProperty dp)
		{
			StorePerObject<DynamicsProperty>(DYNAMIC_OPTIONS, gdObj, dp);
		}
		
		public static ViewSettings GetViewSettings (Guid gdObj)
		{
			return ReadPerObject<ViewSettings>(VIEWSETTINGS, gdObj, null);
		}
		
		public static void SetViewSettings (Guid gdObj, ViewSettings vs)
		{
			StorePerObject<ViewSettings>(VIEWSETTINGS, gdObj, vs);
		}
		
		public static SplitterSettings GetSplitterSettings (Guid gdObj)
		{
			// The old value is deleted after conversion, so the migration runs only once, and it
			// must finish before the read so the converted entries are found.
			if (OptionKey.HasValue(SPLITTERPOS, typeof(Hashtable)))
			{
				ConvertSplitterPos();
				OptionKey.DeleteValue(SPLITTERPOS);
			}
			return ReadPerObject<SplitterSettings>(SPLITTERSETTINGS, gdObj, null);
		}
		
		public static void SetSplitterSettings (Guid gdObj, SplitterSettings sps)
		{
			StorePerObject<SplitterSettings>(SPLITTERSETTINGS, gdObj, sps);
		}
		
		private static void ConvertSplitterPos()
		{
			Hashtable ht = (Hashtable)OptionKey[SPLITTERPOS];
			// Entries that are not Guid to double are skipped. Each stored entry rewrites and
			// prunes the whole table again.
			foreach (DictionaryEntry entry in ht)
			{
				if (entry.Key is Guid && entry.Value is double)
				{
					SetSplitterSettings((Guid)entry.Key, new SplitterSettings ((double)entry.Value, false, false));
				}
			}
		}
		
		/// <summary>
		/// A stored value of a different type makes the cast throw InvalidCastException.
		/// </summary>
		private static T ReadPerObject<T>(string stKey, Guid gdObj, T defValue)
		{
			if (OptionKey.HasValue(stKey, typeof(Hashtable)))
			{
				Hashtable ht  = (Hashtable)OptionKey[stKey];
				if (!ht.ContainsKey(gdObj))
					return defValue;
				return (T)ht[gdObj];
			}
			return defValue;
		}
		/// <summary>
		/// The value for gdObj is overwritten if present, and the table written back holds only
		/// entries whose object still exists.
		/// </summary>
		private static void StorePerObject<T>(string stKey, Guid gdObj, T t)
		{
			Hashtable ht = OptionKey.HasValue(stKey, typeof(Hashtable)) ? (Hashtable)OptionKey[stKey]
																		: new Hashtable();
			ht[gdObj] = t;
			Hashtable htClean = new Hashtable();
			foreach (DictionaryEntry entry in ht)
			{
				// The just-stored entry is dropped as well if its object is absent.
				if (ObjectExists((Guid)entry.Key))
					htClean.Add(entry.Key, entry.Value);
			}
			OptionKey[stKey] = htClean;
		}

		/// <summary>
		/// The key is fetched again from the option storage on every access. No instance is cached.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get	
			{
				IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser);
				return key.CreateSubKey(SUB_KEY);
			}
		}
		
		private static bool ObjectExists(Guid gd)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;			
			// With no primary project, every Guid counts as existing, so nothing is pruned.
			return project == null || APEnvironment.ObjectMgr.ExistsObject(project.Handle, gd);
		}
	}
}
