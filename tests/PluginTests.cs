using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FENLADOR.WebVideoDownloader.Plugins;
using FENLADOR.WebVideoDownloader.VideoInfoManager;
using Xunit;

namespace WebVideoDownloader.Tests
{
    /// <summary>
    /// It has a URI pattern but no other plugin attributes and no constructor taking a string, so
    /// Create is expected to reject it with ArgumentException.
    /// </summary>
    [StreamUriPattern("^test://pattern-only")]
    public class PatternOnlyStream : WebVideoStream
    {
        public PatternOnlyStream() : base("test://pattern-only") { }
        public override VideoInformation GetVideoInformation() { return null; }
    }

    /// <summary>
    /// It lacks a StreamUriPattern, so the manager is expected to leave it out of PluginList.
    /// </summary>
    public class NoPatternStream : WebVideoStream
    {
        public NoPatternStream(string uri) : base(uri) { }
        public override VideoInformation GetVideoInformation() { return null; }
    }

    /// <summary>
    /// Plugins loaded as the program loads them: from the current folder, here a fresh one that
    /// holds the plugin's DLL, this assembly's and a native one; the Indavideo site is the stand-in,
    /// as proxy.
    /// </summary>
    public class LoadedPlugins : IDisposable
    {
        public StreamExtractorPluginManager Manager = new StreamExtractorPluginManager();
        HttpListener site;

        public LoadedPlugins()
        {
            string folder = Directory.CreateTempSubdirectory("plugins").FullName;
            foreach (string dll in new[] { typeof(IndaVideoStream).Assembly.Location, typeof(LoadedPlugins).Assembly.Location })
            { File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll))); }
            // This is a .dll-named file that is not a managed assembly; the fixture fails unless
            // LoadPlugins gets past it.
            File.WriteAllText(Path.Combine(folder, "native.dll"), "not a managed assembly");
            string before = Environment.CurrentDirectory;
            // LoadPlugins searches the current folder, so the folder is switched for the call and
            // restored in finally even if loading throws.
            Environment.CurrentDirectory = folder;
            try { Manager.LoadPlugins(); }
            finally { Environment.CurrentDirectory = before; }

            // Binding to port 0 lets the operating system choose a free port, which is read and
            // released for the site's HttpListener.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            site = IndavideoSite.Site.Start(port);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        /// <summary>
        /// xUnit disposes the fixture after the class's tests; closing the listener ends the site's
        /// serving loop.
        /// </summary>
        public void Dispose() { site.Close(); }
    }

    public class PluginTests : IClassFixture<LoadedPlugins>
    {
        readonly StreamExtractorPluginManager manager;

        public PluginTests(LoadedPlugins plugins) { manager = plugins.Manager; }

        [Fact]
        public void LoadPlugins_ListsIndavideoPluginWithItsDetails()
        {
            PluginInfo plugin = Assert.Single(manager.PluginList, p => p.Type.FullName == typeof(IndaVideoStream).FullName);
            Assert.Equal("Indavideo Downloader", plugin.PluginName);
            Assert.Equal("fenlaDor", plugin.AuthorName);
            Assert.Equal("1.0", plugin.PluginVersion);
            Assert.Equal(new[] { "http://(([a-z]+)\\.)?indavideo.hu/video/.*" }, plugin.UriPatterns);
        }

        [Fact]
        public void LoadPlugins_GivesDefaultsWithoutAttributesAndSkipsTypesWithoutPattern()
        {
            PluginInfo plugin = Assert.Single(manager.PluginList, p => p.Type.FullName == typeof(PatternOnlyStream).FullName);
            Assert.Equal("Unknown author", plugin.AuthorName);
            Assert.Equal("Unknown", plugin.AuthorUrl);
            Assert.Equal("Unknown", plugin.PluginVersion);
            Assert.Equal("Unknown", plugin.PluginDescription);
            // Without a name attribute, the plugin name falls back to the type's full name.
            Assert.Equal(typeof(PatternOnlyStream).FullName, plugin.PluginName);
            Assert.DoesNotContain(manager.PluginList, p => p.Type.FullName == typeof(NoPatternStream).FullName);
        }

        [Fact]
        public void Create_ChoosesPluginByUri()
        {
            Assert.Equal(typeof(IndaVideoStream).FullName, WebVideoStream.Create("http://www.indavideo.hu/video/x", manager).GetType().FullName);
            // The upper-case scheme, host and path are expected to match the lower-case pattern,
            // so matching ignores case.
            Assert.Equal(typeof(IndaVideoStream).FullName, WebVideoStream.Create("HTTP://IndaVideo.HU/Video/x", manager).GetType().FullName);
            Assert.Null(WebVideoStream.Create("http://example.com/video/x", manager));
            Assert.Throws<ArgumentException>(() => WebVideoStream.Create("test://pattern-only", manager));
        }

        [Fact]
        public void GetVideoInformation_ReadsPageAndDetailsFromTheSite()
        {
            WebVideoStream stream = WebVideoStream.Create("http://indavideo.hu/video/kis-kacsa", manager);
            var statuses = new List<WebVideoStream.VideoObjectStatus>();
            stream.StatusChanged += (sender, e) => statuses.Add(e.NewStatus);

            VideoInformation vi = stream.GetVideoInformation();

            Assert.Equal("Indavideo", vi.VideoSiteName);
            Assert.Equal("Kis kacsa fürdik", vi.VideoTitle);
            Assert.Equal("Egy kacsa úszik a tóban." + Environment.NewLine + "Második sor.", vi.VideoDescription);
            Assert.Equal("http://thumbs.indavideo.hu/8f3a6c01d2/thumb.jpg", vi.VideoThumbnailURI);
            Assert.Equal("http://files.indavideo.hu/8f3a6c01d2/kis-kacsa.flv", vi.VideoFileURI);
            Assert.Equal(new[] { WebVideoStream.VideoObjectStatus.GettingInfo, WebVideoStream.VideoObjectStatus.GotInfo,
                WebVideoStream.VideoObjectStatus.Ready }, statuses);
            // The "é" of "és" is split between the first two 128-byte reads of the details.
            Assert.Equal("Séta a város fényei között, éjjel, a hídtól a régi térig, és vissza a folyóparton.",
                WebVideoStream.Create("http://indavideo.hu/video/city-lights", manager).GetVideoInformation().VideoDescription);
        }

        [Fact]
        public void GetVideoInformation_ThrowsWebExceptionForUnknownVideo()
        {
            WebVideoStream stream = WebVideoStream.Create("http://indavideo.hu/video/no-such-video", manager);
            Assert.Throws<WebException>(() => stream.GetVideoInformation());
        }
    }
}
