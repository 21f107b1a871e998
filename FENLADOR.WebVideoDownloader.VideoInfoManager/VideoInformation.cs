using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// Container for video stream informations.
    /// </summary>
    public class VideoInformation : INotifyPropertyChanged 
    {
        /// <summary>
        /// The video site name.
        /// </summary>
        private string videoSiteName;
        /// <summary>
        /// The video title.
        /// </summary>
        private string videoTitle;
        /// <summary>
        /// The video file URI.
        /// </summary>
        private string videoFileURI;
        /// <summary>
        /// The video thumbnail URI.
        /// </summary>
        private string videoThumbnailURI;
        /// <summary>
        /// The video description.
        /// </summary>
        private string videoDescription;
        /// <summary>
        /// The local path.
        /// </summary>
        private string localPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoInformation"/> class.
        /// </summary>
        public VideoInformation()
        {
            // Starts empty rather than null so callers can read LocalPath before a download sets
            // it.
            localPath = string.Empty;
        }

        /// <summary>
        /// The property changed event handler.
        /// </summary>
        private PropertyChangedEventHandler propertyChangedEventHandler;
        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: the combined delegate is swapped in only if no other thread
                // changed the field since it was read, otherwise the loop retries with the newer
                // value.
                var handler = propertyChangedEventHandler;
                PropertyChangedEventHandler p;
                do
                {
                    p = handler;
                    var copy = (PropertyChangedEventHandler)Delegate.Combine(p, value);
                    // CompareExchange returns the value it found; when that differs from p another
                    // thread won the race and the combine is redone.
                    handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedEventHandler, copy, p);
                }
                while (handler != p);
            }

            remove
            {
                // Same retry loop as add, so a concurrent add and remove cannot lose either
                // change.
                var handler = propertyChangedEventHandler;
                PropertyChangedEventHandler p;
                do
                {
                    p = handler;
                    var copy = (PropertyChangedEventHandler)Delegate.Remove(p, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedEventHandler, copy, p);
                }
                while (handler != p);
            }
        }

        /// <summary>
        /// Gets or sets the name of the video site.
        /// </summary>
        /// <value>The name of the video site.</value>
        public string VideoSiteName
        {
            get { return videoSiteName; }
            set
            {
                // Every setter raises PropertyChanged even when the value is unchanged, so bound
                // views refresh on each assignment.
                videoSiteName = value;
                NotifyPropertyChanged("VideoSiteName");
            }
        }

        /// <summary>
        /// Gets or sets the video title.
        /// </summary>
        /// <value>The video title.</value>
        public string VideoTitle
        {
            get { return videoTitle; }
            set
            {
                videoTitle = value;
                NotifyPropertyChanged("VideoTitle");
            }
        }

        /// <summary>
        /// Gets or sets the video file URI.
        /// </summary>
        /// <value>The video file URI.</value>
        public string VideoFileURI
        {
            get { return videoFileURI; }
            set
            {
                videoFileURI = value;
                NotifyPropertyChanged("VideoFileURI");
            }
        }

        /// <summary>
        /// Gets or sets the video thumbnail URI.
        /// </summary>
        /// <value>The video thumbnail URI.</value>
        public string VideoThumbnailURI
        {
            get { return videoThumbnailURI; }
            set
            {
                videoThumbnailURI = value;
                NotifyPropertyChanged("VideoThumbnailURI");
            }
        }

        /// <summary>
        /// Gets or sets the video description.
        /// </summary>
        /// <value>The video description.</value>
        public string VideoDescription
        {
            get { return videoDescription; }
            set 
            { 
                videoDescription = value;
                NotifyPropertyChanged("VideoDescription");
            }
        }

        /// <summary>
        /// Gets or sets the local path.
        /// </summary>
        /// <value>The local path.</value>
        public string LocalPath
        {
            get { return localPath; }
            set 
            {
                localPath = value;
                NotifyPropertyChanged("LocalPath");
            }
        }

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="info">The info about the property.</param>
        private void NotifyPropertyChanged(string info)
        {
            // The field is read twice, so a handler removed on another thread between the check
            // and the call can still be invoked or leave null.
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
