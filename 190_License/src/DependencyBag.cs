using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace License
{
	/// <summary>
	/// Dependency bag.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Creates a new instance of type DependencyBag.
		/// </summary>
		public DependencyBag()
		{
			// Injection fills the attributed properties inside the constructor, so AP can use them
			// as soon as the Lazy returns the bag.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#region Engine getter and setter

		/// <summary>
		/// Gets or sets an <see cref="IEngine"/> interface to be injected.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		#endregion

		#region FrameForm getter and setter

		/// <summary>
		/// Gets or sets an <see cref="IWinFormWrapperProxy" /> interface to be injected.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
		#endregion

		#region LicenseInfo getter and setter

		/// <summary>
		/// Gets or sets an <see cref="ILicenseInfo"/> interface to be injected.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILicenseInfo> LicenseInfoProvider { get; private set; }

		#endregion

		#region ObjectMgr getter and setter

		/// <summary>
		/// Gets or sets an <see cref="IObjectManager" /> interface to be injected.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
		#endregion

		#region OptionStorage getter and setter

		/// <summary>
		/// Gets or sets an <see cref="IOptionStorage" /> interface to be injected.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		#endregion
		/// <inheritdoc />
		public void InjectionComplete()
		{
		}
	}
}
