/*
 * Turns every MEF export of ILiteTool into a new Lazy that carries a ToolMetadata built from the
 * export's raw metadata dictionary, so no tool is created until its Value is read. Visibility is
 * read from the settings during Initialize and written back by SaveVisibleTools, both under the
 * key VisibleKeyPrefix + Name. The owner must be an AssistorLiteContextManager whose Setting is
 * already initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Framework;

namespace MELVOLIN.Assistor.Lite.Core.Contexts
{
    /// <summary>
    /// The tools exported through MEF, in MEFEnvironment's order, with their visibility kept in the
    /// settings.
    /// </summary>
    public class ToolContext : IContext, IInitializer
    {
        private const string VisibleKeyPrefix = "ToolVisible.";

        /// <summary>
        /// The metadata of a tool, read from MEF's metadata dictionary so that a double Height fits.
        /// </summary>
        public class ToolMetadata : ILiteToolMetadata
        {
            public ToolMetadata(IDictionary<string, object> metadata)
            {
                object value;
                // A missing key gives an empty string, and a value that is not a string throws
                // InvalidCastException.
                Name = metadata.TryGetValue("Name", out value) ? (string)value : string.Empty;
                IconSelected = metadata.TryGetValue("IconSelected", out value) ? (string)value : string.Empty;
                // Convert.ToSingle takes the double that MEF keeps, so 48.0 becomes 48f; without
                // the key Height is 0.
                Height = metadata.TryGetValue("Height", out value) ? Convert.ToSingle(value) : 0;
                // A tool without the key is enabled, and only a value that converts to false
                // disables it.
                IsEnabled = !metadata.TryGetValue("IsEnabled", out value) || Convert.ToBoolean(value);
                IsVisible = true;
            }

            public string Name { get; private set; }

            public string IconSelected { get; private set; }

            public float Height { get; private set; }

            public bool IsEnabled { get; private set; }

            public bool IsVisible { get; set; }
        }

        public List<Lazy<ILiteTool, ILiteToolMetadata>> Tools { get; private set; }

        public event EventHandler Loaded;

        public IContextManager Owner { get; private set; }

        private ISettingContext Setting
        {
            get { return ((AssistorLiteContextManager)Owner).Setting; }
        }

        public void Initialize(IContextManager contextManager)
        {
            Owner = contextManager;
            Tools = MEFEnvironment.GetExports<ILiteTool>().Select(export =>
            {
                var metadata = new ToolMetadata(export.Metadata);
                // Only a stored "True" keeps the tool visible, and an unset key falls back to
                // TrueString, so new tools start visible. Tools with the same Name share one key.
                metadata.IsVisible = Setting.GetString(VisibleKeyPrefix + metadata.Name, bool.TrueString) == bool.TrueString;
                // The lambda reads export.Value only when the new Lazy's Value is read, so the
                // tool is not instantiated here.
                return new Lazy<ILiteTool, ILiteToolMetadata>(() => export.Value, metadata);
            }).ToList();
        }

        /// <summary>
        /// Stores each tool's visibility; as strings, since the settings keep no booleans.
        /// </summary>
        public void SaveVisibleTools()
        {
            foreach (var tool in Tools)
            {
                // bool.ToString yields "True" or "False", which matches the TrueString comparison
                // in Initialize.
                Setting.SetString(VisibleKeyPrefix + tool.Metadata.Name, tool.Metadata.IsVisible.ToString());
            }
            Setting.Save();
        }
    }
}
