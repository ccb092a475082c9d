using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Evveto.SharedComponents.Applications.ServiceController.Common.Attributes;
using Evveto.SharedComponents.Applications.ServiceController.Common.Services;
using Evveto.SharedComponents.Applications.ServiceController.Services;
using Xunit;

namespace Evveto.SharedComponents.Applications.ServiceController.Tests
{
    /// <summary>
    /// A module's service, found when this assembly lies in the Modules folder.
    /// </summary>
    [ExportService(typeof(IServiceBase))]
    public class SampleModuleService : IServiceBase
    {
        public string ServiceName { get { return "SampleModuleService"; } }

        public string ServiceTitle { get { return "Sample"; } }

        public string DefaultView { get { return null; } }

        public IServiceProxy CreateProxy() { return null; }
    }

    public class ModuleServiceTests
    {
        [Fact]
        public void Catalog_FindsTheServicesOfTheModulesFolderBesideTheProgram()
        {
            // The catalog is built once a process, so the folder is laid before its first read.
            string modules = Path.Combine(Path.GetDirectoryName(typeof(ModuleService).Assembly.Location), "Modules");
            Directory.CreateDirectory(modules);
            File.Copy(typeof(SampleModuleService).Assembly.Location, Path.Combine(modules, "SampleModule.dll"), true);

            DirectoryCatalog folder = ModuleService.Catalog.Catalogs.OfType<DirectoryCatalog>().Single();
            Assert.Equal(modules, folder.FullPath);

            // The program's own half of the catalog holds WPF types, which Mono cannot load, so
            // ModuleService is taken from its type here.
            using (CompositionContainer container = new CompositionContainer(new AggregateCatalog(folder, new TypeCatalog(typeof(ModuleService)))))
            {
                Assert.Equal(new[] { "ModuleService", "SampleModuleService" },
                             container.GetExportedValues<IServiceBase>().Select(s => s.ServiceName).OrderBy(n => n));
                Assert.IsType<ModuleService>(container.GetExportedValue<IModuleService>());
            }
        }
    }
}
