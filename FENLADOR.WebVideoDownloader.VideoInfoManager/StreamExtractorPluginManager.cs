/*
 * Scans the working directory's DLLs for types derived from WebVideoStream that carry a
 * StreamUriPatternAttribute, and records each one as a PluginInfo in PluginList. Author and detail
 * fields come from optional attributes, or from fixed placeholder text when those attributes are
 * absent. LoadPlugins only appends to the list that the constructor creates, so each call adds
 * entries for every plugin it finds. WebVideoStream.Create later walks this list in order and uses
 * the first entry whose pattern matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Stream extractor plugin manager.
    /// </summary>
    public class StreamExtractorPluginManager
    {
        /// <summary>
        /// Private list with plugins.
        /// </summary>
        private List<PluginInfo> pluginList;    
        /// <summary>
        /// Public access to list with plugins.
        /// </summary>
        public List<PluginInfo> PluginList
        {
            get { return pluginList; }
            set { pluginList = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamExtractorPluginManager"/> class.
        /// </summary>
        public StreamExtractorPluginManager()
        {
            PluginList = new List<PluginInfo>();
        }
        /// <summary>
        /// Loads the plugins.
        /// </summary>
        public void LoadPlugins()
        {
            // Environment.CurrentDirectory is the process working directory, which need not be the
            // executable's folder, so which plugins load depends on how the process was started.
            var files = new DirectoryInfo(Environment.CurrentDirectory).GetFiles("*.dll");

            foreach (var file in files)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFile(file.FullName);
                }
                catch (BadImageFormatException)
                {
                    // A native or otherwise non-managed DLL holds no plugins and is skipped.
                    continue;
                }
                catch (Exception ex)
                {
                    // Any other unloadable DLL stops the whole scan; plugins from earlier files
                    // stay in the list.
                    throw new InvalidDataException(string.Format("Assembly {0} could not been loaded.", file.Name), ex);
                }
	//Uses System.Linq 
                var plugins = from p in assembly.GetTypes()
                              where p.IsSubclassOf(typeof(WebVideoStream))
                              select p;

                var streamInfoType = typeof(StreamUriPatternAttribute);
                var pluginAuthorInfoType = typeof(PluginAuthorInfoAttribute);
                var pluginDetailsType = typeof(PluginDetailsAttribute);
                foreach (var plugin in plugins)
                {    
                    // Passing true also counts the attribute when it is declared on a base class
                    // of the plugin type.
                    var streamInfos = plugin.GetCustomAttributes(streamInfoType, true);
                    if (streamInfos == null || streamInfos.Length == 0)
                    {
                        // A derived type without URI patterns could never be matched by Create, so
                        // it is not listed.
                        continue;
                    }

                    PluginInfo pluginInfo = new PluginInfo();

                    var streamUriPattern = streamInfos[0] as StreamUriPatternAttribute;
                    pluginInfo.UriPatterns = streamUriPattern.StreamUriPatterns;

                    var pluginAuthorInfos = plugin.GetCustomAttributes(pluginAuthorInfoType, true);
                    if (pluginAuthorInfos != null && pluginAuthorInfos.Length > 0)
                    {
                        var authorInfo = pluginAuthorInfos[0] as PluginAuthorInfoAttribute;
                        // The attribute's properties are copied as they are, so a property left
                        // unset on the attribute stays null; placeholders apply only when the
                        // attribute is missing.
                        pluginInfo.AuthorName = authorInfo.AuthorName;
                        pluginInfo.AuthorUrl = authorInfo.AuthorUrl;
                    }
                    else
                    {
                        pluginInfo.AuthorName = "Unknown author";
                        pluginInfo.AuthorUrl = "Unknown";
                    }

                    var pluginDetails = plugin.GetCustomAttributes(pluginDetailsType, true);

                    if (pluginDetails != null && pluginDetails.Length > 0)
                    {
                        var details = pluginDetails[0] as PluginDetailsAttribute;
                        pluginInfo.PluginDescription = details.PluginDescription;
                        pluginInfo.PluginName = details.PluginName;
                        pluginInfo.PluginVersion = details.PluginVersion;
                    }
                    else
                    {
                        pluginInfo.PluginDescription = "Unknown";
                        // Without details, the name falls back to the type's full name, for
                        // example Namespace.MyPlugin.
                        pluginInfo.PluginName = plugin.FullName;
                        pluginInfo.PluginVersion = "Unknown";
                    }
 
                    pluginInfo.Type = plugin;

                    // Create takes the first matching entry, so list order decides which plugin
                    // wins when patterns overlap; GetFiles does not guarantee a file order.
                    PluginList.Add(pluginInfo);
                }
            }
        }
    }
}
