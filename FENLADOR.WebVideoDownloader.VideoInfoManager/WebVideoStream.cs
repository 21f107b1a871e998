using System;
using System.Text.RegularExpressions;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Web video stream object.
    /// </summary>
    public abstract class WebVideoStream
    {
        /// <summary>
        /// Gets video information. Must be implemented.
        /// </summary>
        /// <returns>Object with relevant information</returns>
        public abstract VideoInformation GetVideoInformation();

        /// <summary>
        /// Stream URI.
        /// </summary>
        private string streamUri;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WebVideoStream"/> class.
        /// </summary>
        public WebVideoStream(string streamUri)
        {
            // Plugins are created through Activator with a single string argument, so every
            // subclass needs a public constructor taking the stream URI.
            StreamUri = streamUri;
        }
        #endregion
        #region Events
        /// <summary>
        /// Status changed event.
        /// </summary>
        public delegate void StatusChangedEventHandler(object sender, VideoStatusChangedEventArgs e);
        /// <summary>
        /// Occurs when trying fetch or extract video info.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;
        #endregion

        #region Enumerations
        /// <summary>
        /// Class status.
        /// </summary>
        public enum VideoObjectStatus
        {
            /// <summary>
            /// No status
            /// </summary>
            DeclaredButNotUsed = 0,
            /// <summary>
            /// Status values are raised by plugins through OnStatusChange in whatever order they
            /// choose.
            /// </summary>
            FetchingStreamVideoUri = 1,
            ExtractingStreamVideoInformation = 2,
            ExtractingVideoFileUri = 3,
            /// <summary>
            /// Plugin instance created
            /// </summary>
            Initialized = 4,
            /// <summary>
            /// Fetching video information
            /// </summary>
            GettingInfo = 5,
            /// <summary>
            /// Video information fetched
            /// </summary>
            GotInfo = 6,
            /// <summary>
            /// Video information extracted
            /// </summary>
            Ready = 7
        }
        #endregion

        /// <summary>
        /// Gets or sets the stream URI.
        /// </summary>
        /// <value>The stream URI.</value>
        public string StreamUri
        {
            get { return streamUri; }
            protected set { streamUri = value; }
        }

        /// <summary>
        /// Creates and instance of video object (including pugin) based on input URI.
        /// </summary>
        /// <param name="streamUri">The stream URI.</param>
        /// <param name="pluginManager">The plugin manager object.</param>
        /// <returns>WebVideoStream implementation </returns>
        public static WebVideoStream Create(string streamUri, StreamExtractorPluginManager pluginManager)
        {
            PluginInfo plugin = null;
            // The first plugin in list order whose any pattern matches wins, so load order decides
            // between overlapping patterns.
            foreach (var p in pluginManager.PluginList)
            {
                foreach (var uriPattern in p.UriPatterns)
                {
                    if (Regex.IsMatch(streamUri, uriPattern, RegexOptions.IgnoreCase))
                    {
                        plugin = p;
                        break;
                    }
                }
            
                // Leaves the outer loop too once a match is found.
                if (plugin != null)
                {
                    break;
                }
            }

            if (plugin == null)
            {
                // No matching plugin gives null rather than an exception; callers must check.
                return null;
            }

            WebVideoStream obj = null;
            try
            {
                obj = Activator.CreateInstance(plugin.Type, new object[] { streamUri }) as WebVideoStream;
            }
            catch
            {
                // Any constructor failure, including a missing string constructor, is reported as
                // this one exception and the cause is lost.
                throw new ArgumentException("Can not create plugin instance");
            }

            // Guards against a registered type that does not derive from WebVideoStream.
            if (obj == null)
            {
                throw new ArgumentException("App instance could not been created");
            }

            return obj;
        }

        /// <summary>
        /// Called when [status change].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="status">The status.</param>
        protected void OnStatusChange(object sender, VideoObjectStatus status)
        {
            // Raised on the calling thread; handlers run synchronously before OnStatusChange
            // returns.
            if (StatusChanged != null)
            {
                var args = new VideoStatusChangedEventArgs();
                args.NewStatus = status;
                StatusChanged(sender, args);
            }
        }
    }
}
