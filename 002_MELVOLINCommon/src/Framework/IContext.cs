using System;

namespace MELVOLIN.Common.Framework
{
    /// <summary>
    /// A part of a context manager.
    /// </summary>
    public interface IContext
    {
        event EventHandler Loaded;
    }

    /// <summary>
    /// A part that its context manager sets up.
    /// </summary>
    public interface IInitializer
    {
        void Initialize(IContextManager contextManager);

        IContextManager Owner { get; }
    }

    /// <summary>
    /// The application's settings.
    /// </summary>
    public interface ISettingContext : IContext, IInitializer
    {
        bool GetBoolean(string key, bool defaultValue = false);

        string GetString(string key, string defaultValue = "");

        void Save();

        void SetBoolean(string key, bool value);

        void SetString(string key, string value);

        bool Contains(string key);
    }

    public interface IContextManager : IDisposable
    {
        void Initialize();
    }
}
