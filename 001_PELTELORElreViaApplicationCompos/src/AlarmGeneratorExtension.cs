/*
 * Plugs alarm generation into the composer. It reports the "alg" prefix, one GeneratorFactory and
 * an AlarmDeclSpec, and it supplies no subeditors, instance-data factories, insert specs or script
 * extenders. The composer helper goes into the static ACH.Helpers. The per-application index of
 * the declared environment-extender block is recorded in a static dictionary that every instance
 * of this class shares.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	[TypeGuid("{8CFAC37C-5B49-40B4-8CCB-8660E7800F39}")]
	internal class AlarmGeneratorExtension : IComposerExtension4
	{
		public static readonly string PREFIX = "alg";
		
		public static readonly string STR_ACALARMFB = "AC_Alarming.ACAlarmExtender";
		
		public IEnumerable<object> GetScriptObjectExtender(IModuleInstanceObject mio)
		{
			return new List<object>();
		}
		
		public IEnumerable<object> GetScriptModuleExtender(IModule md)
		{
			return new List<object>();
		}

		public void SetComposerHelperClass(IComposerHelper helperClass)
		{
			ACH.Helpers = helperClass;
		}

		public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
		{
			get { return new List<IInsertDeclSpec> (); }
		}

		public void SetDefaultModuleInstanceData (ISec defSec, IModuleInstanceObject mio)
		{ }

		public string ExtensionPrefix
		{
			get { return PREFIX; }
		}

		public IModuleInstanceSubeditorFactory[] SubeditorFactories
		{
			get { return new IModuleInstanceSubeditorFactory[0]; }
		}

		public IModuleInstanceDataFactory[] InstanceDataFactories
		{
			get { return new IModuleInstanceDataFactory[0]; }
		}

		public IGeneratorFactory[] GeneratorFactories
		{
			get { return new IGeneratorFactory[] { new GeneratorFactory() }; }
		}

		public IDeclSpec DeclSpec
		{
			// A fresh declaration spec is created on every read.
			get { return new AlarmDeclSpec(); }
		} 

		public static IEnumerable<ISetAlarmProvider> SetAlarmProviders
		{
			// Each read builds a new SetAlarmFromDeclProvider, and that provider holds the alarm
			// numbering, so numbers start again at 0 for every access.
			get	{ return new List<ISetAlarmProvider>(Fun.Tuple(new SetAlarmFromDeclProvider()));}
		}
		
		public static IEnumerable<IEmbeddedAlarmVisuProvider> EmbeddedAlarmVisuProviders
		{
			get	{ return new List<IEmbeddedAlarmVisuProvider>(Fun.Tuple(new EmbeddedAlarmVisuFromDeclProvider()));}
		}

		public string GetEnvironmentExtenderFB()
		{
			return STR_ACALARMFB;
		}

		public void OnEvironmentExtenderFBDeclared(Guid gdApp, int index)
		{
			// A second call for the same application overwrites the index stored earlier.
			s_EnvExtIndices[gdApp] = index;
		}

		private static IDictionary<Guid, int> s_EnvExtIndices = new Dictionary<Guid, int>();
		public static IDictionary<Guid, int> EnvironmentExtenderIndices
		{
			get { return s_EnvExtIndices; }
		}
	}
}
