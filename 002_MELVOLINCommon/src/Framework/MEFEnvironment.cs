using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace MELVOLIN.Common.Framework
{
    /// <summary>
    /// The MEF catalog of the registered assemblies. Each request composes its parts anew, so a
    /// new context manager gets new parts.
    /// </summary>
    public static class MEFEnvironment
    {
        public const string OrderMetadataName = "MEF_ENVIRONMENT_METADATA_ORDER";

        private static readonly AggregateCatalog Catalog = new AggregateCatalog();
        private static readonly HashSet<Assembly> Assemblies = new HashSet<Assembly>();

        /// <summary>
        /// Adds the assembly's exports; an assembly registered again adds nothing.
        /// </summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            if (Assemblies.Add(assembly))
            {
                Catalog.Catalogs.Add(new AssemblyCatalog(assembly));
            }
        }

        /// <summary>
        /// The exports of T ordered by their MEF_ENVIRONMENT_METADATA_ORDER, those without it last,
        /// catalog order kept among equals.
        /// </summary>
        public static List<Lazy<T, IDictionary<string, object>>> GetExports<T>()
        {
            var container = new CompositionContainer(Catalog);
            return container.GetExports<T, IDictionary<string, object>>()
                .OrderBy(e => e.Metadata.ContainsKey(OrderMetadataName) ? Convert.ToInt32(e.Metadata[OrderMetadataName]) : int.MaxValue)
                .ToList();
        }

        public static T GetExportedValue<T>()
        {
            return new CompositionContainer(Catalog).GetExportedValue<T>();
        }
    }
}
