// Stand-in for the host SDK's settings provider: keeps the user settings of each settings class in a file of its own.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Fenvato.Smartpoint.Common
{
    /// <summary>
    /// Keeps the user settings of each settings class in its own file under the user's application data.
    /// </summary>
    public class IndividualConfigFileSettingsProvider : SettingsProvider
    {
        /// <inheritdoc />
        public override string ApplicationName { get; set; }

        /// <inheritdoc />
        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name ?? this.GetType().Name, config);
        }

        /// <inheritdoc />
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            string file = GetFile(context);
            XElement stored = File.Exists(file) ? XElement.Load(file) : new XElement("Settings");
            var values = new SettingsPropertyValueCollection();

            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                XElement setting = stored.Elements("Setting").FirstOrDefault(e => (string)e.Attribute("Name") == property.Name);

                if (setting != null)
                {
                    value.SerializedValue = setting.Value;
                }

                value.IsDirty = false;
                values.Add(value);
            }

            return values;
        }

        /// <inheritdoc />
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            string file = GetFile(context);
            Directory.CreateDirectory(Path.GetDirectoryName(file));

            new XElement(
                "Settings",
                from SettingsPropertyValue value in collection
                select new XElement("Setting", new XAttribute("Name", value.Name), value.SerializedValue)).Save(file);
        }

        /// <summary>
        /// Gets the file that holds the settings class's values.
        /// </summary>
        private static string GetFile(SettingsContext context)
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Fenvato.Smartpoint",
                context["GroupName"] + ".config");
        }
    }
}
