/*
 * Holds the facts the tree shows for one library: names, state, effective version, and the display
 * name resolved on each device, keyed by device Guid. Most values are fixed at construction.
 * ErrorState, AtLeastOneUnsignedDependency and HasChildren are set afterwards, as LibraryTreeNode
 * does with object initializers.
 */
using System;
using System.Collections.Generic;
 
namespace PELTELOR.ElreVia.LibManEditor
{
	public class LibraryInfo
	{
		public string DisplayName 
		{ 
			get; 
			private set; 
		}
		public LibraryState State 
		{ 
			get; 
			private set; 
		}
		public LibraryErrorState ErrorState 
		{ 
			get; 
			set; 
		}

		public bool AtLeastOneUnsignedDependency
		{
			get;
			set;
		}

		public string NodeText 
		{ 
			get; 
			private set; 
		}
		public string EffectiveVersion 
		{ 
			get; 
			private set; 
		}
		public IDictionary<Guid, String> ResolutionByDevice 
		{ 
			get; 
			private set; 
		}
		public bool ExplicitlyRedirected 
		{ 
			get; 
			private set; 
		}
		public bool HasChildren 
		{ 
			get; 
			set; 
		}

		public bool LibInPool
		{
			get;
			private set;
		}

		public LibraryInfo(string displayName, LibraryState state,
			string nodeText, string effectiveVersion,
			IDictionary<Guid, String> resolutionByDevice, bool explicitlyRedirected, bool bInPool)
		{
			DisplayName = displayName;
			State = state;
			NodeText = nodeText;
			EffectiveVersion = effectiveVersion;
			// A null map becomes an empty one, so readers can enumerate ResolutionByDevice without
			// a null check.
			ResolutionByDevice = resolutionByDevice ?? new Dictionary<Guid, String>();
			ExplicitlyRedirected = explicitlyRedirected;
			LibInPool = bInPool;
		}
	}
}
