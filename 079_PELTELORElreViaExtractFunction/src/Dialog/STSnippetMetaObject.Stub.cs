// Written for this build: the members of the stand-in host's meta object stub that the snippet's meta object lacks.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	partial class STSnippetMetaObject
	{
		/// <summary>The type of the snippet's object (null without one).</summary>
		public Type ObjectType
		{
			get { return _obj?.GetType(); }
		}

		/// <summary>The types of the objects embedded in the snippet's object (none without one).</summary>
		public Type[] EmbeddedObjectTypes
		{
			get { return _obj?.EmbeddedObjects?.Select(o => o.GetType()).ToArray() ?? Type.EmptyTypes; }
		}
	}
}
