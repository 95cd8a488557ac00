// Stand-in for the Prism v1 Composite Application Library (CAL), written from this program's
// calls; it is not the real library. Only the members the program uses are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>A module: built by the bootstrapper through the container, then initialized.</summary>
    public interface IModule
    {
        /// <summary>Registers the module's types and shows its views.</summary>
        void Initialize();
    }

    /// <summary>Marks a class as a module that <see cref="DirectoryLookupModuleEnumerator"/> may find.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ModuleAttribute : Attribute
    {
        /// <summary>The module's name.</summary>
        public string ModuleName { get; set; }
    }

    /// <summary>Tells the bootstrapper which module classes to load.</summary>
    public interface IModuleEnumerator
    {
        /// <summary>The module classes (each a non-abstract <see cref="IModule"/>), in load order.</summary>
        IList<Type> GetModuleTypes();
    }

    /// <summary>
    /// Finds the non-abstract <see cref="IModule"/> classes marked with <see cref="ModuleAttribute"/>
    /// in the *.dll files of a folder. Files that are not loadable .NET assemblies are skipped.
    /// </summary>
    public class DirectoryLookupModuleEnumerator : IModuleEnumerator
    {
        private readonly string path;
        private List<Type> moduleTypes;

        /// <summary>Creates the enumerator for <paramref name="path"/>.</summary>
        /// <exception cref="ArgumentException">The path is null, empty or not an existing directory.</exception>
        public DirectoryLookupModuleEnumerator(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("The module directory path is null or empty.", "path");
            if (!Directory.Exists(path))
                throw new ArgumentException("The module directory '" + path + "' does not exist.", "path");
            this.path = path;
        }

        /// <inheritdoc />
        public IList<Type> GetModuleTypes()
        {
            if (moduleTypes == null)
                moduleTypes = Scan();
            return moduleTypes;
        }

        private List<Type> Scan()
        {
            List<Type> found = new List<Type>();
            string[] files = Directory.GetFiles(path, "*.dll");
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException) { continue; } // native dll, not .NET
                catch (FileLoadException) { continue; }

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types; // keep the types that did load (others are null)
                }

                foreach (Type type in types)
                {
                    if (type != null && type.IsClass && !type.IsAbstract
                        && typeof(IModule).IsAssignableFrom(type)
                        && type.IsDefined(typeof(ModuleAttribute), false))
                    {
                        found.Add(type);
                    }
                }
            }
            return found;
        }
    }
}
