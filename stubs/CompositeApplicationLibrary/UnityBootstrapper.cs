// Stand-in for the Prism v1 Composite Application Library (CAL), written from this program's
// calls; it is not the real library. Only the members the program uses are here.
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace Microsoft.Practices.Composite.UnityExtensions
{
    /// <summary>
    /// Starts a composite application on a Unity container. <see cref="Run"/> does, in order:
    /// create the container; <see cref="ConfigureContainer"/>; <see cref="CreateShell"/>;
    /// then build each module through the container and call its Initialize.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        private IModuleEnumerator moduleEnumerator;

        /// <summary>The application's container (set by <see cref="Run"/>).</summary>
        public IUnityContainer Container { get; private set; }

        /// <summary>
        /// Runs the sequence above. Exceptions (including those of CreateShell and of module
        /// constructors and Initialize methods) reach the caller unchanged.
        /// </summary>
        public void Run()
        {
            Container = new UnityContainer();
            ConfigureContainer();
            CreateShell();
            InitializeModules();
        }

        /// <summary>
        /// Registers one <see cref="IEventAggregator"/> and one
        /// <see cref="IRegionManager"/> (both singletons; the region manager also becomes
        /// <see cref="RegionManager.Current"/>, where XAML region declarations go), and asks
        /// <see cref="GetModuleEnumerator"/> for the modules (so an enumerator whose folder is
        /// missing throws here, before the shell exists). Overrides add their own registrations
        /// and call this.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            EventAggregator eventAggregator = new EventAggregator();
            Container.RegisterInstance<IEventAggregator>(eventAggregator);

            RegionManager regionManager = new RegionManager();
            RegionManager.Current = regionManager;
            Container.RegisterInstance<IRegionManager>(regionManager);

            moduleEnumerator = GetModuleEnumerator();
        }

        /// <summary>Says where the modules come from; the default, null, means no modules.</summary>
        protected virtual IModuleEnumerator GetModuleEnumerator()
        {
            return null;
        }

        /// <summary>Creates (and shows) the main window; called after <see cref="ConfigureContainer"/>.</summary>
        protected abstract DependencyObject CreateShell();

        /// <summary>Builds each module type through the container (constructor injection) and calls Initialize, in order.</summary>
        protected virtual void InitializeModules()
        {
            if (moduleEnumerator == null)
                return;
            foreach (Type moduleType in moduleEnumerator.GetModuleTypes())
            {
                IModule module = (IModule)Container.Resolve(moduleType);
                module.Initialize();
            }
        }
    }
}
