/*
 * Finds composable parts in a modules folder and in the running assembly, and hands out a MEF
 * container over them. The catalog is static and built once under a lock. Each ModuleService
 * instance lazily wraps that shared catalog in its own container on first Container access. The
 * folder comes from the ModulesFolder app setting when it names an existing directory. Failing
 * that, a Modules directory beside the entry assembly is used, and last of all that assembly's own
 * directory. The class also presents itself as a service with no view and no proxy.
 */
#region Using directives

using System;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Configuration;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using Evveto.SharedComponents.Applications.ServiceController.Common.Attributes;
using Evveto.SharedComponents.Applications.ServiceController.Common.Services;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Services
{
    /// <summary>
    /// Manages external modules.
    /// </summary>
    [Export(typeof(IModuleService))]
    [ExportService(typeof(IServiceBase))]
    internal partial class ModuleService : IModuleService, IServiceBase
    {
        #region Constants

        /// <summary>
        /// Relative, so GetFullPath resolves it against the entry assembly's directory.
        /// </summary>
        private const string DefaultModuleDirectory = "Modules";

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="ModuleService"/>
        /// </summary>
        public ModuleService()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Static container providing access to all local modules.
        /// </summary>
        public static AggregateCatalog Catalog
        {
            get
            {
                // Double-checked: the unlocked test skips the lock once the catalog exists, and
                // the locked test stops two threads from both building it.
                if (_catalog == null)
                {
                    lock (_lock)
                    {
                        if (_catalog == null)
                        {
                            try
                            {
                                string module_path = ResolveModulesFolder();

                                Trace.Switch.Verbose("Resolved Module Path: {0}", module_path);
                                // Parts from module assemblies and from this executable are
                                // combined, so exports defined here, such as ShellService, are
                                // found alongside the modules.
                                _catalog = new AggregateCatalog(new DirectoryCatalog(module_path),
                                                                new AssemblyCatalog(Assembly.GetExecutingAssembly()));
                                

                                // Count() enumerates every part to report how many were found.
                                Trace.Switch.Info("Found {0} Modules", _catalog.Parts.Count());
                            }
                            catch (ReflectionTypeLoadException e)
                            {
                                // Each loader failure is written to the console. _catalog stays
                                // null here, so the next access tries to build it again.
                                foreach (Exception reason in e.LoaderExceptions)
                                {
                                    Console.WriteLine(reason.Message);
                                }
                            }

                            // The per-part listing is only walked when verbose tracing is on.
                            if (Trace.Switch.TraceVerbose && _catalog != null)
                            {
                                foreach (ComposablePartDefinition part in _catalog.Parts)
                                {
                                    Trace.Switch.Verbose("Found: {0}", part);
                                }
                            }
                        }
                    }
                }

                return _catalog;
            }
        }

        /// <summary>
        /// Resolve Modules folder.
        /// </summary>
        /// <returns>Path to Modules folder.</returns>
        private static string ResolveModulesFolder()
        {
            string result = null;
            string mods = ConfigurationManager.AppSettings["ModulesFolder"];

            if (!string.IsNullOrWhiteSpace(mods))
            {
                // A relative setting such as "Plugins" becomes a Plugins directory beside the
                // entry assembly.
                result = GetFullPath(mods);
            }

            // Applies both when the setting is absent and when it names a directory that does not
            // exist.
            if (string.IsNullOrWhiteSpace(result) || !Directory.Exists(result))
            {
                result = GetFullPath(DefaultModuleDirectory);
            }

            if (string.IsNullOrWhiteSpace(result) || !Directory.Exists(result))
            {
                // The last fallback is not checked for existence; it is the assembly's own
                // directory.
                result = GetFullPath(".");
            }

            return result;
        }

        #endregion

        #region IModuleService Members

        /// <summary>
        /// The underlying <see cref="CompositionContainer"/> associated with this module service.
        /// </summary>
        public CompositionContainer Container
        {
            // Lazy builds the container from Catalog on first read and returns the same container
            // after that.
            get { return _container.Value; }
        }

        #endregion

        #region Locals

        /// <summary>
        /// Resolve a path relative to the application's execution directory
        /// if the path is not rooted.
        /// </summary>
        /// <param name="path">A path to resolve.</param>
        /// <returns>A full path to <paramref name="path"/>.</returns>
        private static string GetFullPath(string path)
        {
            if (!Path.IsPathRooted(path))
            {
                // The entry assembly is preferred. The executing assembly is used when there is no
                // entry assembly, for example when hosted by unmanaged code.
                return Path.Combine(Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location),
                                    path);
            }

            // Rooted paths are returned unchanged, even if they do not exist.
            return path;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Catalog of all local modules.
        /// </summary>
        private static AggregateCatalog _catalog;

        /// <summary>
        /// Container for modules.
        /// </summary>
        private Lazy<CompositionContainer> _container = new Lazy<CompositionContainer>(() => new CompositionContainer(Catalog));

        /// <summary>
        /// Synchronization lock.
        /// </summary>
        private static readonly object _lock = new object();

        #endregion

        #region Properties

        public string ServiceName
        {
            get { return "ModuleService"; }
        }

        public string ServiceTitle
        {
            get { return "Shell Module Explorer"; }
        }

        public string DefaultView
        {
            get
            {
                // No view, so a shell asked to show this service has nothing to display.
                return null;
            }
        }

        /// <summary>
        /// The module service serves no clients of its own.
        /// </summary>
        /// <returns>Always null.</returns>
        public IServiceProxy CreateProxy()
        {
            // ConnectToService treats a null proxy as nothing to connect and returns no stream
            // name.
            return null;
        }

        #endregion
    }
}
