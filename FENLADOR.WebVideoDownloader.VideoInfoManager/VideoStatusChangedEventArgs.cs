using System;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Defines the video status changed event arguments.
    /// </summary>
    public class VideoStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The new status.
        /// </summary>
        private WebVideoStream.VideoObjectStatus newStatus;

        /// <summary>
        /// Gets or sets the new status.
        /// </summary>
        /// <value>The new status.</value>
        public WebVideoStream.VideoObjectStatus NewStatus
        {
            // Holds whichever status the stream passed to OnStatusChange; no other value is set on
            // it.
            get { return newStatus; }
            set { newStatus = value; }
        }
    }
}
