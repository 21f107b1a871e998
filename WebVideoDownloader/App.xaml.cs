/*
 * Main creates the App, and InitializeComponent loads app.xaml and sets LoadingPluginsWindow as
 * the startup window. Run then shows that window and blocks until the application exits.
 */
using System;
using System.Windows;
namespace FENLADOR {
	public class App : Application {
		/// <summary>
		/// Set on the first InitializeComponent call, so any later call returns without loading the
		/// XAML again.
		/// </summary>
		bool _contentLoaded;
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent() {
			if (_contentLoaded) {
				return;
			}
			_contentLoaded = true;
			this.StartupUri = new global::System.Uri("LoadingPluginsWindow.xaml", global::System.UriKind.Relative);
			global::System.Uri resourceLocater = new global::System.Uri("/WebVideoDownloader;component/app.xaml", global::System.UriKind.Relative);
			global::System.Windows.Application.LoadComponent(this, resourceLocater);
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[global::System.STAThreadAttribute()]
		public static void Main() {
			FENLADOR.App app = new FENLADOR.App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
