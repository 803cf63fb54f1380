/*
 * Holds two GUIDs and a signature name, set once in the constructor. The private setters keep the
 * values fixed afterwards.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
	#region --- DEFINITION ---
	public class ObjectToCheckAfterProjectLoad
	{
		public Guid ObjectGuidToLoad
		{
			get;
			private set;
		}

		public Guid ObjectGuidSignature
		{
			get;
			private set;
		}

		public string SignatureName
		{
			get;
			private set;
		}

		public ObjectToCheckAfterProjectLoad(Guid objectGuidToLoad, Guid objectGuidSignature, string stSignatureName)
		{
			ObjectGuidToLoad = objectGuidToLoad;
			ObjectGuidSignature = objectGuidSignature;
			SignatureName = stSignatureName;
		}
	}
	#endregion
	
}
