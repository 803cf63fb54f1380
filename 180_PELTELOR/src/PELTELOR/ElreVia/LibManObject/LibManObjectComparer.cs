/*
 * Decides whether two library manager objects hold the same set of library references with the
 * same settings. CheckEquality turns each side into a dictionary keyed by library name through
 * CollectItems and requires the same names on both sides. It then hands each matched pair to
 * ItemEquals, which pulls namespace, extended attributes, default resolution and parameter values
 * from each item via GetItemInfo and compares them field by field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages.Filter;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	#region LibManObjectComparer Class

	[TypeGuid("{17EA3C00-15DB-4df1-9632-381427672BAB}")]
	public class LibManObjectComparer : IObjectComparer
	{
		#region IObjectComparer Members

		/// <summary>
		/// Only library manager objects with no embedded object types are accepted; a null type, or
		/// any non-empty array of embedded types, is refused.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType != null
				&& typeof(ILibManObject).IsAssignableFrom(objectType)
				&& (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// Anything that is not an ILibManObject, null included, counts as equal only to
			// another such value, so two nulls compare equal and a null never equals a library
			// manager object.
			if (!(leftObject is ILibManObject))
				return !(rightObject is ILibManObject);

			if (!(rightObject is ILibManObject))
				return false;

			var libManObjectLeft = leftObject as ILibManObject;
			var libManObjectRight = rightObject as ILibManObject;

			Debug.Assert(libManObjectLeft != null);
			Debug.Assert(libManObjectRight != null);

			var itemsLeft = CollectItems(libManObjectLeft);
			var itemsRight = CollectItems(libManObjectRight);

			// Equal counts plus every left name being found on the right already mean both sides
			// carry the same set of names.
			if (itemsLeft.Count != itemsRight.Count)
				return false;
			
			foreach (var keyValuePair in itemsLeft)
			{
				if (!itemsRight.ContainsKey(keyValuePair.Key))
					return false;
				
				var itemLeft = keyValuePair.Value;
				var itemRight = itemsRight[keyValuePair.Key];

				if (!ItemEquals(itemLeft, itemRight))
					return false;
			}

			foreach (var rightItem in itemsRight)
			{
				if (!itemsLeft.ContainsKey(rightItem.Key))
					return false;
			}

			return true;
		}

		#endregion


		#region Support Code

		/// <summary>
		/// Libraries come from GetAllLibraries(false) and are keyed by Name; when two share a name,
		/// the later one overwrites the earlier, so only one of them takes part in the comparison.
		/// </summary>
		private static IDictionary<string, ILibManItem> CollectItems(ILibManObject lmo)
		{
			Debug.Assert(lmo != null);

			var items = new LDictionary<string, ILibManItem>();
			foreach (var item in lmo.GetAllLibraries(false))
			{
				items[item.Name] = item;
			}
			return items;
		}

		private static bool ItemEquals(ILibManItem lmiLeft, ILibManItem lmiRight)
		{
			Debug.Assert(lmiLeft != null);
			Debug.Assert(lmiRight != null);

			if (lmiLeft.Name != lmiRight.Name)
				return false;

			string stNamespaceLeft;
			Dictionary<string, IExpression> dictParamValuesLeft;
			ExtendedLibManItemAttributes attributesLeft;
			string stDefaultResolutionLeft;
			GetItemInfo(lmiLeft, out stNamespaceLeft, out dictParamValuesLeft, out attributesLeft, out stDefaultResolutionLeft);

			string stNamespaceRight;
			Dictionary<string, IExpression> dictParamValuesRight;
			ExtendedLibManItemAttributes attributesRight;
			string stDefaultResolutionRight;
			GetItemInfo(lmiRight, out stNamespaceRight, out dictParamValuesRight, out attributesRight, out stDefaultResolutionRight);

			if (stNamespaceLeft != stNamespaceRight)
				return false;

			// object.Equals treats two null attribute sets as equal and otherwise defers to the
			// attribute type's own Equals.
			if (!object.Equals(attributesLeft, attributesRight))
				return false;

			if (stDefaultResolutionLeft != stDefaultResolutionRight)
				return false;

			// Parameter expressions are compared by their string form; a null left expression
			// matches only a null right expression.
			if (dictParamValuesLeft != null)
			{
				// A non-null left dictionary, even an empty one, requires a non-null right one,
				// and parameter names must match in both directions.
				if (dictParamValuesRight == null)
					return false;

				foreach (var keyValuePair in dictParamValuesLeft)
				{
					if (!dictParamValuesRight.ContainsKey(keyValuePair.Key))
						return false;

					var exprLeft = keyValuePair.Value;
					var exprRight = dictParamValuesRight[keyValuePair.Key];

					if (exprLeft != null)
					{
						if (exprRight == null || exprLeft.ToString() != exprRight.ToString())
							return false;
					}
					else if (exprRight != null)
					{
						return false;
					}
				}

				foreach (var keyValuePair in dictParamValuesRight)
				{
					if (!dictParamValuesLeft.ContainsKey(keyValuePair.Key))
						return false;
				}
			}
			else if (dictParamValuesRight != null && dictParamValuesRight.Count > 0)
			{
				// A null left dictionary matches a right side that is null or empty, so any right
				// entry makes the items differ.
				return false;
			}
			
			return true;
		}

		private static void GetItemInfo(ILibManItem lmi, out string stNamespace, out Dictionary<string, IExpression> parameterValues, out ExtendedLibManItemAttributes attributes, out string stDefaultResolution)
		{
			Debug.Assert(lmi != null);

			stNamespace = lmi.Namespace;

			// Items that are not ILibManItem3 get an empty dictionary, so they compare equal to an
			// ILibManItem3 whose GetParameterValues returns an empty dictionary.
			parameterValues = lmi is ILibManItem3 ? ((ILibManItem3) lmi).GetParameterValues() : new Dictionary<string, IExpression>();

			attributes = ExtendedLibManItemAttributes.CreateFromItem(lmi);

			// Non-placeholder items report an empty string, which matches a placeholder whose
			// DefaultResolution is empty.
			stDefaultResolution = lmi is IPlaceholderLibManItem ? ((IPlaceholderLibManItem) lmi).DefaultResolution : string.Empty;
		}

		#endregion
	}

	#endregion
}
