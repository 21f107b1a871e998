using System;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Specific information about plugin author.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAuthorInfoAttribute : Attribute
    {
        /// <summary>
        /// Author name.
        /// </summary>
        private string authorName;
        /// <summary>
        /// Autor URL.
        /// </summary>
        private string authorUrl;

        /// <summary>
        /// Gets or sets the name of the author.
        /// </summary>
        /// <value>The name of the author.</value>
        public string AuthorName
        {
            // Copied into PluginInfo; "Unknown author" is used when the attribute is missing.
            get { return authorName; }
            set { authorName = value; }
        }

        /// <summary>
        /// Gets or sets the author URL.
        /// </summary>
        /// <value>The author URL.</value>
        public string AuthorUrl
        {
            // Falls back to "Unknown" when the attribute is missing.
            get { return authorUrl; }
            set { authorUrl = value; }
        }
    }
}
