/*
 * Loads icons and bitmaps through the engine's resource manager, passing the Strings type along
 * with the resource name. Also reads the Guid that a type declares with TypeGuidAttribute. The
 * resource manager is fetched from SystemInstances.Engine on every call.
 */
using System;
using System.Reflection;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PropertyStore;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    internal static class MiscHelpers
    {
        private const string RES_PREFIX = "PELTELOR.ElreVia.IEC61850Editor.Resources.";
	
        private static Type GetResourceType()
        {
            return typeof(Strings);
        }
        private static IResourceManager ResMan()
        {
            return SystemInstances.Engine.ResourceManager;
        }

        public static Icon LoadIcon(String stName)
        {
            // Only icons get RES_PREFIX added; LoadImage passes stName unchanged.
            return ResMan().GetIcon(GetResourceType(), RES_PREFIX + stName);
        }

        public static Image LoadImage(String stName)
        {
            Bitmap bmpLoaded = ResMan().GetBitmap(GetResourceType(), stName);
            // Pixels of RGB (0, 128, 128) become transparent in the returned bitmap.
            bmpLoaded.MakeTransparent(Color.FromArgb(0, 128, 128));
            return bmpLoaded;
        }


        public static Guid TypeGuid(Type t)
        {
            Type tagType = typeof(TypeGuidAttribute);
            // inherit is false, so an attribute declared on a base class is not found, and the
            // call then throws ArgumentException.
            Object[] attr = t.GetCustomAttributes(tagType, false);
            if (attr.Length == 0)
            {
                throw new ArgumentException("TypeGuid");
            }
            return ((TypeGuidAttribute)attr[0]).Guid;
        }

        public static Guid TypeGuid(Object v)
        {
            return TypeGuid(v.GetType());
        }

        public static Guid TypeGuid<T>()
        {
            return TypeGuid(typeof(T));
        }
    }

    
}
