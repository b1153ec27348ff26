// Stand-in for the BepInEx plugin loader: the plugin attribute and base class, its logger, a
// working config file, and a loader that starts a plugin as BepInEx and Unity do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }
    }

    /// <summary>
    /// The loader's folders; the host sets them before it loads a plugin.
    /// </summary>
    public static class Paths
    {
        public static string ConfigPath { get; set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>
        /// Creates the plugin, then calls its Awake and its Start, as Unity does for a new
        /// MonoBehaviour.
        /// </summary>
        public static BaseUnityPlugin Load(Type pluginType)
        {
            var plugin = (BaseUnityPlugin)Activator.CreateInstance(pluginType);
            foreach (var message in new[] { "Awake", "Start" })
                pluginType.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(plugin, BindingFlags.DoNotWrapExceptions, null, null, null);
            return plugin;
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
        }
    }
}

namespace BepInEx.Configuration
{
    public abstract class AcceptableValueBase
    {
    }

    public class ConfigDescription
    {
        public object[] Tags { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags) => Tags = tags;
    }

    public abstract class ConfigEntryBase
    {
        public string Section { get; }
        public string Key { get; }
        public ConfigDescription Description { get; }
        public abstract object BoxedValue { get; }

        protected ConfigEntryBase(string section, string key, ConfigDescription description)
        {
            Section = section;
            Key = key;
            Description = description;
        }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        public T Value { get; set; }
        public override object BoxedValue => Value;

        public ConfigEntry(string section, string key, T value, ConfigDescription description) : base(section, key, description) => Value = value;
    }

    /// <summary>
    /// A text file of "[Section]" lines, each over its "Key = value" lines. A value already in the
    /// file wins over the default passed to Bind, and every bind writes the file anew with all the
    /// entries bound so far, so missing ones appear with their defaults.
    /// </summary>
    public class ConfigFile
    {
        readonly Dictionary<(string, string), string> saved = new Dictionary<(string, string), string>();
        readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public string ConfigFilePath { get; }
        public IReadOnlyList<ConfigEntryBase> Entries => entries;

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath))
                return;
            var section = "";
            foreach (var line in File.ReadAllLines(configPath).Select(l => l.Trim()))
            {
                var equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (equals > 0 && !line.StartsWith("#"))
                    saved[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            var value = saved.TryGetValue((section, key), out var text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            var entry = new ConfigEntry<T>(section, key, value, configDescription);
            entries.Add(entry);
            Save();
            return entry;
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            File.WriteAllLines(ConfigFilePath, entries.GroupBy(e => e.Section).SelectMany(section =>
                new[] { "[" + section.Key + "]" }
                    .Concat(section.Select(e => e.Key + " = " + Convert.ToString(e.BoxedValue, CultureInfo.InvariantCulture)))
                    .Append("")));
        }
    }
}
