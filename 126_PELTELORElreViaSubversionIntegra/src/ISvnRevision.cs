/*
 * Describes a revision by its type, number or time, with a display text and an equality test
 * against another revision.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnRevision
	{
		SvnRevisionType RevisionType { get; }
       
		long Revision { get; }
        
		DateTime Time { get; }

		bool IsExplicit { get; }

		bool RequiresWorkingCopy { get; }

		string DisplayString { get; }
        
		bool Equals ( ISvnRevision other );
	}
}
