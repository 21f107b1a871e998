using System;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Stream URI pattern (regex) attribute.
    /// </summary>
    public class StreamUriPatternAttribute : Attribute
    {
        /// <summary>
        /// Array of stream URI patterns.
        /// </summary>
        private string[] streamUriPatterns;

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamUriPatternAttribute"/> class.
        /// </summary>
        /// <param name="streamUriPatterns">The stream URI patterns.</param>
        public StreamUriPatternAttribute(params string[] streamUriPatterns)
        {
            // A params array lets a plugin list several regex patterns; with no arguments the
            // array is empty and the plugin never matches.
            StreamUriPatterns = streamUriPatterns;
        }

        /// <summary>
        /// Gets or sets the stream URI patterns.
        /// </summary>
        /// <value>The stream URI patterns.</value>
        public string[] StreamUriPatterns
        {
            // Patterns are used as regular expressions, matched case-insensitively against the
            // whole stream URI.
            get { return streamUriPatterns; }
            set { streamUriPatterns = value; }
        }
    }

    /// <summary>
    /// Specific information about plugin.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginDetailsAttribute : Attribute
    {
        /// <summary>
        /// Plugin version.
        /// </summary>
        private string pluginVersion;
        /// <summary>
        /// Plugin name.
        /// </summary>
        private string pluginName;
        /// <summary>
        /// Plugin description.
        /// </summary>
        private string pluginDescription;

        /// <summary>
        /// Gets or sets the plugin version.
        /// </summary>
        /// <value>The plugin version.</value>
        public string PluginVersion
        {
            // Read by the plugin manager; when the attribute is absent the version is reported as
            // "Unknown".
            get { return pluginVersion; }
            set { pluginVersion = value; }
        }

        /// <summary>
        /// Gets or sets the name of the plugin.
        /// </summary>
        /// <value>The name of the plugin.</value>
        public string PluginName
        {
            // When the attribute is absent the plugin name falls back to the type's full name.
            get { return pluginName; }
            set { pluginName = value; }
        }

        /// <summary>
        /// Gets or sets the plugin description.
        /// </summary>
        /// <value>The plugin description.</value>
        public string PluginDescription
        {
            // Falls back to "Unknown" when the plugin class carries no details attribute.
            get { return pluginDescription; }
            set { pluginDescription = value; }
        }
    }
}
