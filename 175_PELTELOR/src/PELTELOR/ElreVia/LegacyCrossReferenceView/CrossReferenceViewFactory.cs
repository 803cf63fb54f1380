using System;
using System.Text;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Provider of the cross reference view.
	/// </summary>
	[TypeGuid("{9642A0A0-11C3-4090-998F-03CB7E33B921}")]
	public class CrossReferenceViewFactory : IViewFactory
	{
		/// <summary>
		/// The type of <see cref="LegacyStrings"/>, which is used to retrieve
		/// configured localized strings.
		/// </summary>
		private static readonly Type LegacyStringsType = typeof (LegacyStrings);

        /// <summary>
        /// Implements the Description part of the 
        /// <see cref="IViewFactory"/> interface.
        /// </summary>
        public string Description
		{
			get
			{
				// Text comes from the engine's resource manager keyed by LegacyStrings, so the key
				// must exist in that type's resources.
				return APEnvironment.Engine.ResourceManager.GetString 
						(LegacyStringsType, "CrossRefViewFactoryDescription");
			}
		}

        /// <summary>
        /// Implements the Create part of the <see cref="IViewFactory"/> 
        /// interface.
        /// </summary>
        public IView Create()
		{
			// Each call returns a new view; no instance is shared.
			return new CrossReferenceView();
		}

        /// <summary>
        /// Implements the Name part of the <see cref="IViewFactory"/> 
        /// interface.
        /// </summary>
        public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString
						(LegacyStringsType, "CrossRefViewFactoryName");
			}
		}

        /// <summary>
        /// Implements the SmallIcon part of the 
        /// <see cref="IViewFactory"/> interface.
        /// </summary>
        public Icon SmallIcon
		{
			get	{
				// The icon path is a full manifest resource name, so it must match the embedded
				// resource exactly, including its namespace.
				return APEnvironment.Engine.ResourceManager.GetIcon (GetType (), 
					"PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico");
			}
		}

        /// <summary>
        /// Implements the LargeIcon part of the 
        /// <see cref="IViewFactory"/> interface.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

        /// <summary>
        /// Type guid used for component registration within the engine. 
        /// It must stay in sync with the <see cref="TypeGuidAttribute" />.
        /// </summary>
        public static Guid TypeGuid 
		{
			get {
				// Takes the first TypeGuid attribute on this exact type; removing the attribute
				// makes this throw instead of returning a value.
				return ((TypeGuidAttribute)typeof(CrossReferenceViewFactory).
					GetCustomAttributes(typeof(TypeGuidAttribute),false)[0]).Guid;
			}
		}
    }
}
