/*
 * Builds a list of integer value and localized description pairs for every member of an enum type,
 * in the order Enum.GetValues returns them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CodeBaseUI.Grid
{
    internal static class Extensions
    {
        internal static List<KeyValuePair<int, string>> GetDescriptions(this Type type)
        {
            List<KeyValuePair<int, string>> values = new List<KeyValuePair<int, string>>();

            foreach (object value in Enum.GetValues(type))
            {
                string description = DescriptionLocalizedAttribute.GetDescription(value);
                // Unboxing to int succeeds only for enums whose underlying type is int; others
                // throw InvalidCastException.
                values.Add(new KeyValuePair<int, string>((int)value, description));
            }
            return values;
        }
    }
}
