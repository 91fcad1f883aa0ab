/*
 * Settings store exported through MEF as ISettingContext, backed by a mutable dictionary loaded
 * from Settings.plist in the main bundle's resource folder when the instance is built. Getters
 * read from that in-memory dictionary and return the supplied default when a key is missing;
 * SetString changes only memory until Save writes the whole dictionary back to the same file.
 */
using System;

using System.ComponentModel.Composition;

using MELVOLIN.Common.Framework;
using MELVOLIN.Common.Mac;

using MonoMac.Foundation;

namespace MELVOLIN.Assistor.Lite.Mac
{
    [System.ComponentModel.Composition.Export(typeof(ISettingContext))]
    public class SettingContext : ISettingContext
    {
        #region Private Members

        private NSMutableDictionary settings = null;
        #endregion

        #region Constructors

        public SettingContext()
        {
                string dataPath = NSBundle.MainBundle.ResourcePath;
            	settings = NSMutableDictionary.FromFile(dataPath+"/Settings.plist");
        }
        #endregion

        #region ISettingContext Members

        /// <summary>
        /// Returns the value stored under the key read as True or False; the default when the key
        /// is absent or holds neither.
        /// </summary>
        public bool GetBoolean(string key, bool defaultValue = false)
        {
            NSObject value = null;
            bool result;

            // The stored value's text is parsed with bool.TryParse, so "True" or "false" in any
            // letter case match, while "1" or "yes" return the default.
            if (settings.TryGetValue((NSString)key, out value) && bool.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return defaultValue;
        }

        public string GetString(string key, string defaultValue = "")
        {
            NSObject value;

            if (settings.TryGetValue((NSString)key, out value))
            {
                return (value as NSString).ToString();
            }

            return defaultValue;
        }

        /// <summary>
        /// Writes back into the app bundle's resource folder; tells the user when it can't.
        /// </summary>
        public void Save()
        {
			string dataPath = NSBundle.MainBundle.ResourcePath;
            // The second argument asks for an atomic write, so the file is replaced whole or not
            // at all.
            if (!settings.WriteToFile(dataPath + "/Settings.plist", true))
                AlertHelper.Show("The settings could not be saved to " + dataPath + "/Settings.plist.", "Settings Not Saved");
        }

        public void SetBoolean(string key, bool value)
        {
            
        }

        public void SetString(string key, string value)
        {
            // Adds the key or overwrites its value, in memory only.
            settings.SetValueForKey(new NSString(value), new NSString(key));
        }

        public bool Contains(string key)
        {
            return settings.ContainsKey(new NSString(key));
        }
        #endregion

        #region IInitializer Members

        public void Initialize(IContextManager contextManager)
        {
            // Keeps the context manager passed in, exposed as Owner.
            Owner = contextManager;
        }

        public IContextManager Owner { get; private set; }
        #endregion

        #region IContext Members

        public event EventHandler Loaded;
        #endregion
    }
}
