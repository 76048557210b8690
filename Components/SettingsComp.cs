/*
 * Reads and writes the blog's settings record and keeps process-wide state in step with it. Both
 * Load and Save push the time zone into DateTimeHelper, and Save also stores the skin in
 * application state. It also hands out one device-detection manager, built from the data folder at
 * first use and shared by every instance.
 */
using System;
using System.IO;
using System.Web;
using LiteBlog.Common.Components;
using LiteBlog.Common.Entities;
using LiteBlog.Common.Enums;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;
using WURFL;

namespace LiteBlog.Components
{
    public class SettingsComp : ISettingsComp
    {
        private const string Name = "settings";

        /// <summary>The devices of &lt;DataFolder&gt;/wurfl.xml, read once; null without the file.</summary>
        private static readonly Lazy<IWURFLManager> WurflManager = new Lazy<IWURFLManager>(() =>
        {
            var path = Path.Combine(ConfigComp.DataFolder, "wurfl.xml");
            // Lazy runs this factory once per process and caches the result, a null too. A
            // wurfl.xml added later is not read until the application restarts.
            return File.Exists(path) ? WURFLManagerBuilder.Build(path) : null;
        });

        public Settings Load()
        {
            var settings = Store.Load<Settings>(Name);
            // Every Load resets the time zone, so any code that only loads settings still leaves
            // DateTimeHelper current.
            DateTimeHelper.TimeZone = settings.TimeZone;
            return settings;
        }

        /// <summary>Saves the settings; the site's skin and time zone follow them.</summary>
        public MethodResult Save(Settings settings)
        {
            Store.Save(Name, settings);
            DateTimeHelper.TimeZone = settings.TimeZone;
            // Outside a request there is no application state to update, so only the store and the
            // time zone change.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Application["Skin"] = settings.Skin;
            }
            return MethodResult.SaveSettingsSuccess;
        }

        public void Update(SettingType type, string value)
        {
            // Going through Load also refreshes the time zone. Only Background is applied; any
            // other type saves the settings as they were.
            var settings = Load();
            switch (type)
            {
                case SettingType.Background:
                    settings.Background = value;
                    break;
            }
            Store.Save(Name, settings);
        }

        public IWURFLManager GetWurflManager()
        {
            return WurflManager.Value;
        }
    }
}
