using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FENLADOR.WebVideoDownloader.VideoInfoManager;

namespace FENLADOR.WebVideoDownloader.Core {
	/// <summary>
	/// Initial loading window that tells user that the program is busy loading plugins and that he should wait for a minute.
	/// </summary>
	public partial class LoadingPluginsWindow : Window {
		private StreamExtractorPluginManager pluginManager;
		private BackgroundWorker backgroundWorker;

		public LoadingPluginsWindow() {
			this.InitializeComponent();

			//Prepare worker and call it to start loading plugins.
			backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
			backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// After plugins have been loaded we show the main window and close the loading window.
		/// </summary>
		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			// Raised on the UI thread; the main window is shown before this one closes so the
			// application never has zero open windows and does not shut down.
			if( e.Error != null ) {
				MessageBox.Show( e.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation );
			}
			Dispatcher.Invoke( new Action( () => { new MainWindow( pluginManager ).Show(); this.Close(); } ) );
		}

		/// <summary>
		/// This method does the actual loading of the plugins.
		/// </summary>
		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
			// Runs on the worker thread, so the window stays responsive while plugins load.
			pluginManager = new StreamExtractorPluginManager();
			pluginManager.LoadPlugins();
		}
	}
}
