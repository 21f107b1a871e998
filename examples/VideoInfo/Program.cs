// The library's example: what the program does with a typed video address, on the console.
// Run it from its output folder, where the plugins are looked for.
using System;
using FENLADOR.WebVideoDownloader.VideoInfoManager;

var pluginManager = new StreamExtractorPluginManager();
pluginManager.LoadPlugins();

foreach (string arg in args)
{
    string uri = arg.StartsWith("http://") || arg.StartsWith("https://") ? arg : "http://" + arg;
    Console.WriteLine(uri);
    try
    {
        WebVideoStream webVideoStream = WebVideoStream.Create(uri, pluginManager);
        if (webVideoStream == null)
        {
            Console.WriteLine("  Unknown video site");
            continue;
        }
        webVideoStream.StatusChanged += (sender, e) => Console.WriteLine("  status: " + e.NewStatus);
        VideoInformation vi = webVideoStream.GetVideoInformation();
        Console.WriteLine("  site: " + vi.VideoSiteName);
        Console.WriteLine("  title: " + vi.VideoTitle);
        Console.WriteLine("  description: " + vi.VideoDescription);
        Console.WriteLine("  thumbnail: " + vi.VideoThumbnailURI);
        Console.WriteLine("  file: " + vi.VideoFileURI);
    }
    catch (Exception ex)
    {
        Console.WriteLine("  Error: " + ex.Message);
    }
}
