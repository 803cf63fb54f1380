/*
 * Exposes an IPackageService found through MEF: the constructor builds a container that fills this
 * instance's imported field, which the property returns.
 */
using System.ComponentModel.Composition;

using PELTELOR.ElreVia.Core.Components;

using PelreLin.FwPkg.Update.Contract;
namespace PelreLin.FwPkg.Update
{
	[TypeGuid("{44EBBADD-168A-4375-98FC-82CD73F14ED3}")]
	class PackageServiceProvider : IPackageServiceProvider
	{
		public PackageServiceProvider()
		{		
			var mef = new MEFContainer();
			mef.InitializeMEF(this);
		}


		#region IPackageProvider
		[Import(typeof(IPackageService))]
		IPackageService _packageService;

		public IPackageService PackageService 
		{
			get 
			{
				return _packageService;
			}
		}
		#endregion
	}
}
