/*
 * Describes a virtual project node that is located in a repository by URL and revision; the second
 * version also exposes its object id.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnRemotePSNode : ISvnVirtualPSNode
	{
		Uri Url { get; }

		ISvnRevision Revision { get; }

		bool HasValidNodeUrl ();
	}

	[ReleasedInterface]
	public interface ISvnRemotePSNode2 : ISvnRemotePSNode
	{
		ISvnObjectId ObjectId { get; }
	}
}
