/*
 * Exposes the active profile's name through a lazily built DependencyBag. The first read of
 * ProfileName creates the bag, and its constructor asks the component model singleton to fill its
 * injectable properties, including ProfileInformation.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.BrandLabeling
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy defers building the bag, and so the injection, until ProfileName is first read.
        /// Later reads reuse the same bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        
        public static void Initialize()
        {
            return;
        }

        public static string ProfileName
        {
            get 
            {
                return s_bag.Value.ProfileInformation.ProfileName;
            }
        }
    }

    #region dependency injection

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {

        }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
    }

    #endregion dependency injection
}
