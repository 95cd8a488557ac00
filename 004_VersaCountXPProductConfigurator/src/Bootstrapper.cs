/*
 * Builds the application through a Unity bootstrapper. Modules are discovered in a "Modules"
 * folder under the base directory, Shell is registered for IShellView, and the shell is the view
 * of the resolved ShellPresenter.
 */
using System;
using Unity;
using System.Windows;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;


namespace VersaCountXPProductConfigurator
{
    class Bootstrapper : UnityBootstrapper
    {
        protected override IModuleEnumerator GetModuleEnumerator()
        {
            return new DirectoryLookupModuleEnumerator(AppDomain.CurrentDomain.BaseDirectory +
                    "Modules");
        }
        protected override void ConfigureContainer()
        {
            Container.RegisterType<IShellView, Shell>();
            base.ConfigureContainer();
        }

        protected override DependencyObject CreateShell()
        {
            // Replaces App's explicit shutdown mode, so closing the shell window ends the
            // application.
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            IShellView view = Container.Resolve<ShellPresenter>().View;
            view.ShowView();
            return view as DependencyObject;
        }
        
    }
}
