using System;
using System.Reflection;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Metadata gathered for one plugin type; Type is what Create instantiates.
    /// </summary>
    public class PluginInfo
    {
        /// <summary>
        /// Container assembly.
        /// </summary>
        private Assembly containerAssembly;
        /// <summary>
        /// Plugin type.
        /// </summary>
        private Type type;
        /// <summary>
        /// Associated URIs.
        /// </summary>
        private string[] uriPatterns;
        /// <summary>
        /// Plugin author name.
        /// </summary>
        private string authorName;
        /// <summary>
        /// Plugin author URL.
        /// </summary>
        private string authorUrl;
        /// <summary>
        /// Plugin name.
        /// </summary>
        private string pluginName;
        /// <summary>
        /// Plugin version.
        /// </summary>
        private string pluginVersion;
        /// <summary>
        /// Plugin description.
        /// </summary>
        private string pluginDescription;

        /// <summary>
        /// Gets or sets the container assembly.
        /// </summary>
        /// <value>The container assembly.</value>
        public Assembly ContainerAssembly
        {
            // Not filled in by LoadPlugins, so it is null for plugins it loads.
            get { return containerAssembly; }
            set { containerAssembly = value; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public Type Type
        {
            // Must derive from WebVideoStream and have a constructor taking the stream URI.
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets the URI patterns.
        /// </summary>
        /// <value>The URI patterns.</value>
        public string[] UriPatterns
        {
            // Regex patterns taken from the first StreamUriPatternAttribute on the type.
            get { return uriPatterns; }
            set { uriPatterns = value; }
        }

        /// <summary>
        /// Gets or sets the name of the author.
        /// </summary>
        /// <value>The name of the author.</value>
        public string AuthorName
        {
            // "Unknown author" when the plugin has no author attribute.
            get { return authorName; }
            set { authorName = value; }
        }

        /// <summary>
        /// Gets or sets the author URL.
        /// </summary>
        /// <value>The author URL.</value>
        public string AuthorUrl
        {
            // "Unknown" when the plugin has no author attribute.
            get { return authorUrl; }
            set { authorUrl = value; }
        }

        /// <summary>
        /// Gets or sets the name of the plugin.
        /// </summary>
        /// <value>The name of the plugin.</value>
        public string PluginName
        {
            // The type's full name when the plugin has no details attribute.
            get { return pluginName; }
            set { pluginName = value; }
        }

        /// <summary>
        /// Gets or sets the plugin version.
        /// </summary>
        /// <value>The plugin version.</value>
        public string PluginVersion
        {
            // "Unknown" when no details attribute is present.
            get { return pluginVersion; }
            set { pluginVersion = value; }
        }

        /// <summary>
        /// Gets or sets the plugin description.
        /// </summary>
        /// <value>The plugin description.</value>
        public string PluginDescription
        {
            // "Unknown" when no details attribute is present.
            get { return pluginDescription; }
            set { pluginDescription = value; }
        }
    }
}
