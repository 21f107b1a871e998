using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using FENLADOR.WebVideoDownloader.VideoInfoManager;
using System.Net;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.IO.Compression;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Shell;
namespace FENLADOR.WebVideoDownloader.Core {
	public partial class MainWindow : Window {
		private WebClient webc;
		private string videoDir;
		private ObservableCollection<VideoInformation> _VideoList;
		private StreamExtractorPluginManager pluginManager;
		public MainWindow(StreamExtractorPluginManager pluginManager) {
			InitializeComponent();
			this.pluginManager = pluginManager;

			Version version = Assembly.GetExecutingAssembly().GetName().Version;
			versionInfo.Text = version.Major + "." + version.Minor + "." + version.Build;

			VideoList = new ObservableCollection<VideoInformation>();
			videolist.DataContext = VideoList;

			//Set default directory for video save
			videoDir = System.IO.Path.Combine(SpecialDirectories.MyDocuments, @"..\Videos\");

			//Create new webclient for downloading files.
			webc = new WebClient();
			webc.DownloadProgressChanged += new DownloadProgressChangedEventHandler( WebC_DownloadProgressChanged );
			webc.DownloadFileCompleted += new AsyncCompletedEventHandler( WebC_DownloadFileCompleted );
		}

		/// <summary>
		/// Video list property
		/// </summary>
		public ObservableCollection<VideoInformation> VideoList {
			get { return _VideoList; }
			set { _VideoList = value; }
		}

		/// <summary>
		/// Calls add button if the press return when in textbox
		/// </summary>
		private void TBAddVideo_KeyDown( object sender, KeyEventArgs e ) {
			if( e.Key == Key.Return ) {
				ButtonAdd_Click( sender, null );
			}
		}

		/// <summary>
		/// Checks for the textfield value and starts the search for the flv on the given website
		/// </summary>
		private void ButtonAdd_Click( object sender, RoutedEventArgs e ) {
			//Check for empty string
			if( tbAddVideo.Text.Length < 1 ) {
				MessageBox.Show( "Please enter a video URL", "Video URL", MessageBoxButton.OK, MessageBoxImage.Exclamation );
			}
			else {
				if (!tbAddVideo.Text.StartsWith("http://") && !tbAddVideo.Text.StartsWith("https://")) {
					tbAddVideo.Text = tbAddVideo.Text.Insert(0, "http://");
				}

				grdContent.IsEnabled = false;
				grdWait.Visibility = Visibility.Visible;

				//Do crawling in separate thread
				BackgroundWorker bgwThreadToAddVideo = new BackgroundWorker();
				bgwThreadToAddVideo.DoWork += new DoWorkEventHandler(Worker_AddVideoToList);
				bgwThreadToAddVideo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(VideoAddedOrError);
				bgwThreadToAddVideo.RunWorkerAsync(tbAddVideo.Text);

			}
		}

		/// <summary>
		/// Runs either after error or after video is added
		/// </summary>
		private void VideoAddedOrError(object sender, RunWorkerCompletedEventArgs e) {
			//Common 
			Dispatcher.Invoke( new Action( HideWaitingScreen ) );
			Dispatcher.Invoke( new Action( EmptyAddVideoBox ) );

			//Notify user of error
			if( e.Result is bool && (bool)e.Result == false ) {
				return;
			}
			else if(e.Result is VideoInformation) {
				Dispatcher.Invoke( new Action<VideoInformation>( AddVideoToTheList ), new object[] { e.Result } );
				return;
			}
			// Reached when the worker threw past its handlers, leaving Result unset, or returned
			// something other than bool or VideoInformation.
			MessageBox.Show( "Error while adding the video to the list" );
		}

		/// <summary>
		/// Worker method for adding video to the list
		/// </summary>
		private void Worker_AddVideoToList( object sender, DoWorkEventArgs e ) {
			//Get VideoLocation
			WebVideoStream webVideoStream = null;
			try {
				// Runs on the worker thread; a null return means no plugin recognised the site.
				webVideoStream = WebVideoStream.Create( e.Argument.ToString(), pluginManager );
			}
			catch( Exception ex ) {
				MessageBox.Show( ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation );
				e.Result = false;
				return;
			}

			if( webVideoStream == null ) {
				MessageBox.Show( "Unknown video site", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation );
				e.Result = false;
				return;
			}
			VideoInformation vi;
			try {
				vi = webVideoStream.GetVideoInformation();
				// Opens the save dialog on the UI thread; an empty path means the user cancelled.
				vi.LocalPath = (string)Dispatcher.Invoke( new Func<string, string>( GetLocalPath ), GetRemoteFileName( vi.VideoFileURI ) );
				if( vi.LocalPath == string.Empty ) {
					e.Result = false;
					return;
				}
			}
			catch( Exception ex ) {
				MessageBox.Show( ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation );
				e.Result = false;
				return;
			}
			e.Result = vi;
		}

		/// <summary>
		/// Button for removing items from list
		/// </summary>
		private void ButtonRemove_Click( object sender, RoutedEventArgs e ) {
			if( videolist.SelectedItem != null ) {
				// The selected items are copied first, because removing from VideoList while
				// enumerating SelectedItems would change the collection being iterated.
				List<VideoInformation> toRemove = new List<VideoInformation>(); 
				foreach (VideoInformation selected in videolist.SelectedItems) {
					toRemove.Add(selected);
				}
				foreach (VideoInformation selected in toRemove) {
					VideoList.Remove(selected);
				}
			}
		}

		/// <summary>
		/// Button for starting and stopping the download
		/// </summary>
		private void ButtonDownload_Click( object sender, RoutedEventArgs e ) {
			// A WebClient sender means the download loop has ended, by cancel or an empty queue,
			// so the UI goes back to idle instead of starting.
			if( sender is WebClient) { //This means a file has been downloaded so we need to turn of the download button.
				pgAllDownloads.Value = 0;
				pgCurrentDownload.Value = 0;

				grdContent.IsEnabled = true;
				btnDownload.Content = "Start";
			}
			else {
				// An enabled content grid is the idle state, so the same button starts the queue
				// when idle and cancels the current download when busy.
				if( grdContent.IsEnabled ) {
					if( VideoList.Count < 1 ) {
						MessageBox.Show( "Please add videos to the list.", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation );
					}
					else {
						pgAllDownloads.Minimum = 0;
						// The overall bar counts whole files; its maximum is fixed at start, so
						// videos removed or added later do not change it.
						pgAllDownloads.Maximum = VideoList.Count;
						pgAllDownloads.Value = 0;

						StartFileDownload();
						grdContent.IsEnabled = false;
						btnDownload.Content = "Stop";
					}
				}
				else {
					webc.CancelAsync();
				}
			}
		}

		/// <summary>
		/// What to do when the file download is complete.
		/// </summary>
		private void WebC_DownloadFileCompleted( object sender, AsyncCompletedEventArgs e ) {
			// A cancel or a failed download leaves the current item at the head of the list, so
			// pressing Start again restarts that file from the beginning.
			if( e.Cancelled || e.Error != null ) {
				TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
				ButtonDownload_Click( webc, null );
				if( !e.Cancelled ) {
					tbkStatus.Text = "Download failed: " + e.Error.Message;
				}
				return;
			}

			pgAllDownloads.Value += 1;

			// The queue head is always the file just downloaded; StartFileDownload and the
			// progress handler both read index 0.
			VideoList.RemoveAt( 0 );
			tbkStatus.Text = "Download complete.";

			if( VideoList.Count > 0 ) {
				StartFileDownload();
			}
			else {
				TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
				ButtonDownload_Click( webc, null );
			}
		}

		/// <summary>
		/// Handling of progress bar and status while downloading.
		/// </summary>
		private void WebC_DownloadProgressChanged( object sender, DownloadProgressChangedEventArgs e ) {
			pgCurrentDownload.Value = e.ProgressPercentage;

			// Index 0 is the file in progress because finished items are removed from the front
			// before the next one starts.
			tbkStatus.Text = "Downloading file: " + VideoList[0].VideoTitle + " " + e.ProgressPercentage + "%";
		}

		/// <summary>
		/// Starts the next video download
		/// </summary>
		private void StartFileDownload() {
			pgCurrentDownload.Value = 0;
			webc.DownloadFileAsync( new Uri( VideoList[0].VideoFileURI ), VideoList[0].LocalPath );
			// Only the taskbar state is set, never a value, so the taskbar shows activity rather
			// than a percentage.
			TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Indeterminate;
		}

		/// <summary>
		/// Display SaveTo dialog from which user will choose a place for the saved file on his hard drive.
		/// </summary>
		/// <param name="originalFilename">Name of the file youtube provides when saving the file.</param>      
		/// <returns>The destination file.</returns>
		private string GetLocalPath( string originalFilename ) {
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.FileName = originalFilename;
			dlg.AddExtension = true;
			dlg.CheckPathExists = true;
			dlg.Title = "Where do you want to save the video?";
			try {
				dlg.Filter = GetFilter( originalFilename );
			}
			catch( Exception ex ) {
				throw ex;
			}

			// An empty return tells the caller to drop the video without adding it to the list.
			if( dlg.ShowDialog().Value && dlg.FileName != string.Empty ) {
				return dlg.FileName;
			}
			else {
				return string.Empty;
			}
		}

		/// <summary>
		/// Determines the correct filter based on the extension.
		/// </summary>
		/// <param name="originalFilename">The original filename from where we extract the extension.</param>
		/// <returns></returns>
		private string GetFilter( string originalFilename ) {
			string extension = System.IO.Path.GetExtension( originalFilename );
			string description = string.Empty;
			switch( extension ) {
				case ".mp4": {
						description = "MPEG-4 Part 14 Video format";
						break;
					}
				case ".avi": {
						description = "Audio Video Interleave format";
						break;
					}
				case ".flv": {
						description = "Flash video format";
						break;
					}
				case ".wmv": {
						description = "Windows media video format";
						break;
					}
				default: {
						// Any extension other than these four aborts adding the video; the worker
						// catches this and shows the message.
						throw new FormatException( "Unknown video format." );
					}
			}
			// Example: "clip.flv" gives "Flash video format|*.flv".
			return string.Format( "{0}|*{1}", description, extension );
		}

		/// <summary>
		/// Takes the original file name as the uri.
		/// </summary>
		private string GetRemoteFileName( string uri ) {
			return uri.Substring( uri.LastIndexOf( "/" ) + 1, uri.Length - uri.LastIndexOf( "/" ) - 1 );
		}

		/// <summary>
		/// Hides the wait screen that appears when the url is added to the list.
		/// </summary>
		private void HideWaitingScreen() {
			grdContent.IsEnabled = true;
			grdWait.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Shows the wait screen that enabels user to do something while the url is added to the list.
		/// </summary>
		private void ShowWaitingScreen() {
			grdContent.IsEnabled = false;
			grdWait.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Empties the addvideobox.
		/// </summary>
		private void EmptyAddVideoBox() {
			tbAddVideo.Text = string.Empty;
		}

		/// <summary>
		/// Adds the video to the list.
		/// </summary>
		private void AddVideoToTheList(VideoInformation vi) {
			VideoList.Add( vi );
		}
	}
}
