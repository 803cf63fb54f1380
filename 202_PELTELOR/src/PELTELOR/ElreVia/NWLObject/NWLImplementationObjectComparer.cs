/*
 * Decides whether two embedded network-list implementation objects are equal for a project
 * comparison. Two nulls count as equal, and a null on only one side counts as different. Otherwise
 * the default view modes must match and the network arrays must have the same length. The networks
 * are then compared pairwise by position, so the same networks in a different order compare
 * unequal.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	[TypeGuid("{B8A30316-B2C9-4eef-93FA-47AC3992DA45}")]
	public class NWLImplementationObjectComparer : IEmbeddedObjectComparer
	{
		/// <summary>
		/// A null type is rejected; any type that implements INWLImplementationObject, including
		/// derived types, is accepted.
		/// </summary>
		public bool AcceptsObjectType(Type embeddedObjectType)
		{
			return ((embeddedObjectType != null) && 
				(typeof(INWLImplementationObject).IsAssignableFrom(embeddedObjectType)));
		}

		public bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// A non-null object of any other type makes these direct casts throw
			// InvalidCastException, so only objects that pass AcceptsObjectType should reach this
			// method.
			INWLImplementationObject leftObj = (INWLImplementationObject)leftEmbeddedObject;
			INWLImplementationObject rightObj = (INWLImplementationObject)rightEmbeddedObject;
			
			if (leftObj == null && rightObj == null) return true;
			if ((leftObj == null && rightObj != null) || (leftObj != null && rightObj == null)) return false;
			
			// default view mode must be equal
			if (leftObj.DefaultViewMode != rightObj.DefaultViewMode) return false;
			
			INetwork[] leftNetwork = leftObj.NetworkList;
			INetwork[] rightNetwork = rightObj.NetworkList;
			
			if (leftNetwork.Length != rightNetwork.Length) return false;
			
			NWLItemsComparer itemComparer = new NWLItemsComparer();
			// A single comparer with no extra parameters is reused for every network pair, and the
			// three ignore flags are passed with each call instead.
			itemComparer.Initialize(DiffComparerParams.None);
			
			for (int i = 0; i < leftNetwork.Length; i++)
			{
				if (!itemComparer.Equals(leftNetwork[i], rightNetwork[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)) return false;
			}
			
			return true;
		}
	}
}
