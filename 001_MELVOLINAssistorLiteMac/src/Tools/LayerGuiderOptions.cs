/*
 * Keeps every Layer Guider option in one dictionary keyed by property name. The constructor fills
 * it with defaults, then Load parses the single settings string that Save writes. Every setter
 * goes through Set, which saves at once unless the constructor or an open scope has raised the
 * scope count. A batch of changes inside OpenScope therefore costs one Save, made when the last
 * scope is disposed. Setting is resolved statically, so the application's
 * AssistorLiteContextManager must be initialized before an instance is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Common.Framework;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Tools
{
    /// <summary>
    /// The Layer Guider's settings, kept under one settings key and saved at each change; the
    /// writes under an open scope are saved together when it is disposed.
    /// </summary>
    public class LayerGuiderOptions
    {
        private const string SettingKey = "LayerGuiderOptions";

        /// <summary>
        /// A key exists only after its property has been set. An unset option reads as default(T):
        /// false, 0, the first enum member, or null for strings, and Save leaves it out.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// While this count is above zero, Set stores values without saving.
        /// </summary>
        private int _openScopes;

        /// <summary>
        /// Starts with the defaults, then reads the stored options.
        /// </summary>
        public LayerGuiderOptions()
        {
            // Held above zero for the whole constructor, so neither the defaults nor the loaded
            // values trigger a Save; nothing is written until a later change.
            _openScopes++;
            // FirstOrDefault gives null when no font families exist, and that null becomes an
            // empty string.
            FontFamily = NSFontManager.SharedFontManager.AvailableFontFamilies.FirstOrDefault() ?? string.Empty;
            FontSize = 12;
            Opacity = 50;
            Background = LayerGuiderColor.White;
            // The chained assignment sets all four to true, and each setter records its own name.
            TypeInfoVisibility = TypeGuidelineVisibility = TypeFontFamilyVisibility = TypeFontSizeVisibility = true;
            GuideBoxWidth = GuideBoxHeight = SnipsWidth = SnipsHeight = 100;
            // Load runs after the defaults so stored values override them, while options missing
            // from storage keep their defaults.
            Load();
            _openScopes--;
        }

        /// <summary>
        /// No name is passed, so CallerMemberName supplies the property name as the key, and that
        /// name is what appears in the stored text. Renaming a property leaves its stored value
        /// unmatched.
        /// </summary>
        public string FontFamily { get { return Get<string>(); } set { Set(value); } }
        public int FontSize { get { return Get<int>(); } set { Set(value); } }
        public AntialiasingType AntiAliasing { get { return Get<AntialiasingType>(); } set { Set(value); } }
        public LayerGuiderColor Foreground { get { return Get<LayerGuiderColor>(); } set { Set(value); } }
        public bool IsBold { get { return Get<bool>(); } set { Set(value); } }
        public LayerGuiderRulerUnit RulerUnit { get { return Get<LayerGuiderRulerUnit>(); } set { Set(value); } }
        public LayerGuiderTypeUnit TypeUnit { get { return Get<LayerGuiderTypeUnit>(); } set { Set(value); } }
        public LayerGuiderColorType ColorType { get { return Get<LayerGuiderColorType>(); } set { Set(value); } }
        public bool DisplayOnlyIntegers { get { return Get<bool>(); } set { Set(value); } }
        public bool CreateBackground { get { return Get<bool>(); } set { Set(value); } }
        public bool CreatePositionBackground { get { return Get<bool>(); } set { Set(value); } }
        public bool CreateSizeBackground { get { return Get<bool>(); } set { Set(value); } }
        public bool CreateSpacingBackground { get { return Get<bool>(); } set { Set(value); } }
        public bool CreateTypeInfoBackground { get { return Get<bool>(); } set { Set(value); } }
        public AlignmentType ReferencePointType { get { return Get<AlignmentType>(); } set { Set(value); } }
        public LayerGuiderColor Background { get { return Get<LayerGuiderColor>(); } set { Set(value); } }
        public int Opacity { get { return Get<int>(); } set { Set(value); } }
        public bool CreateLayerLinks { get { return Get<bool>(); } set { Set(value); } }
        public bool CreateLayerGroups { get { return Get<bool>(); } set { Set(value); } }

        public bool TypeGuidelineVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeInfoVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeEffectVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeFontColorVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeFontFamilyVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeFontSizeVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeFontStyleVisibility { get { return Get<bool>(); } set { Set(value); } }
        public bool TypeLineHeightVisibility { get { return Get<bool>(); } set { Set(value); } }

        public SizeIndicatorType SizeIndicatorType { get { return Get<SizeIndicatorType>(); } set { Set(value); } }
        public SizeDisplayFormat SizeDisplayFormat { get { return Get<SizeDisplayFormat>(); } set { Set(value); } }
        public SpacingIndicatorType SpacingIndicatorType { get { return Get<SpacingIndicatorType>(); } set { Set(value); } }
        public PositionIndicatorType PositionIndicatorType { get { return Get<PositionIndicatorType>(); } set { Set(value); } }
        public AlignmentType PositionPointType { get { return Get<AlignmentType>(); } set { Set(value); } }

        public bool GuideBoxIsFixedSize { get { return Get<bool>(); } set { Set(value); } }
        public int GuideBoxWidth { get { return Get<int>(); } set { Set(value); } }
        public int GuideBoxHeight { get { return Get<int>(); } set { Set(value); } }

        public bool SnipsIsFixedSize { get { return Get<bool>(); } set { Set(value); } }
        public int SnipsWidth { get { return Get<int>(); } set { Set(value); } }
        public int SnipsHeight { get { return Get<int>(); } set { Set(value); } }
        public SnipsExportScale SnipsExportScale { get { return Get<SnipsExportScale>(); } set { Set(value); } }
        public bool SnipsAutoSave { get { return Get<bool>(); } set { Set(value); } }
        public bool SnipsSaveAndClose { get { return Get<bool>(); } set { Set(value); } }
        public string SnipsSaveDirectory { get { return Get<string>(); } set { Set(value); } }
        public SnipsFormat SnipsFormat { get { return Get<SnipsFormat>(); } set { Set(value); } }
        public bool Is2xSuffix { get { return Get<bool>(); } set { Set(value); } }

        /// <summary>
        /// Holds back the saving until the scope is disposed.
        /// </summary>
        public IDisposable OpenScope(bool save)
        {
            // Scopes nest. Only the dispose that brings the count back to zero saves, so disposing
            // an inner scope while an outer one is open writes nothing.
            _openScopes++;
            return new Scope(this);
        }

        private T Get<T>([CallerMemberName] string name = null)
        {
            object value;
            // The cast unboxes, so the stored object must be exactly T. Load stores through the
            // typed setter, so what it stores already matches.
            return _values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        private void Set(object value, [CallerMemberName] string name = null)
        {
            // The indexer overwrites, so repeated sets keep one entry holding the last value.
            _values[name] = value;
            if (_openScopes == 0)
            {
                Save();
            }
        }

        private static ISettingContext Setting
        {
            // Looked up on every Save and Load, not cached.
            get { return ContextManager.GetContextManager<AssistorLiteContextManager>().Setting; }
        }

        /// <summary>
        /// Stores every option as one "name=value" line, enums as their numbers.
        /// </summary>
        private void Save()
        {
            // With FontSize 12 and Background White this gives the lines FontSize=12 and
            // Background=6, White being the seventh member. A bool gives True or False, and a null
            // string gives an empty value because Convert.ToString returns empty for null. Load
            // splits each line at its first '=', so a value may contain '=' but not a line break.
            Setting.SetString(SettingKey, string.Join("\n", _values.Select(v =>
                v.Key + "=" + Convert.ToString(v.Value is Enum ? Convert.ToInt32(v.Value) : v.Value, CultureInfo.InvariantCulture))));
            Setting.Save();
        }

        private void Load()
        {
            // Nothing stored yet means every option keeps its default.
            if (!Setting.Contains(SettingKey))
            {
                return;
            }
            foreach (var line in Setting.GetString(SettingKey).Split('\n'))
            {
                var separator = line.IndexOf('=');
                // A line without '=' is skipped, and so is a name matching no public property,
                // which leaves unknown stored options ignored.
                var property = separator < 0 ? null : GetType().GetProperty(line.Substring(0, separator));
                if (property == null)
                {
                    continue;
                }
                var text = line.Substring(separator + 1);
                // Enums go through Enum.ToObject, so Background=6 becomes LayerGuiderColor.White,
                // while ChangeType turns "True" into true and "12" into 12. A text that fails to
                // parse throws out of Load and out of the constructor. SetValue runs the setter,
                // which stores under the same name and does not save, since the constructor holds
                // the count above zero.
                property.SetValue(this, property.PropertyType.IsEnum
                    ? Enum.ToObject(property.PropertyType, int.Parse(text, CultureInfo.InvariantCulture))
                    : Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture), null);
            }
        }

        /// <summary>
        /// Returned by OpenScope to undo one increment of the count. Whichever scope's Dispose
        /// brings the count to zero writes all buffered changes in one Save.
        /// </summary>
        private class Scope : IDisposable
        {
            private readonly LayerGuiderOptions _options;

            public Scope(LayerGuiderOptions options)
            {
                _options = options;
            }

            public void Dispose()
            {
                _options._openScopes--;
                if (_options._openScopes == 0)
                {
                    _options.Save();
                }
            }
        }
    }
}
