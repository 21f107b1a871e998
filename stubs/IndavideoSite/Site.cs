// Stand-in for the Indavideo site (indavideo.hu, its details service at amfphp.indavideo.hu and
// its file host), which cannot be reached here. Clients reach it as their HTTP proxy, so it sees
// absolute request addresses and answers them from the small catalogue below.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IndavideoSite
{
    public static class Site
    {
        record Video(string Name, string Hash, string Title, string Description, string File);

        /// <summary>
        /// Only these two videos exist here, so any other page, details hash or file path gets 404,
        /// where the real site holds many videos.
        /// </summary>
        static readonly Video[] Catalogue =
        {
            new Video("kis-kacsa", "8f3a6c01d2", "Kis kacsa fürdik", "Egy kacsa úszik a tóban.\r\nMásodik sor.", "kis-kacsa.flv"),
            new Video("city-lights", "51b7e9a4c0", "City \"Lights\" at night", "Séta a város fényei között, éjjel, a hídtól a régi térig, és vissza a folyóparton.", "city-lights.mp4"),
        };

        const string DetailsPath = "/SYm0json.php/player.playerHandler.getVideoData/";

        /// <summary>
        /// Starts answering on every address of the given port.
        /// </summary>
        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            Task.Run(() => Serve(listener));
            return listener;
        }

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Start(port);
            Console.WriteLine("Indavideo stand-in: use http://127.0.0.1:" + port + " as HTTP proxy.");
            Thread.Sleep(Timeout.Infinite);
        }

        static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }

                Uri url = context.Request.Url;
                string type;
                byte[] body = Answer(url, out type);
                Console.WriteLine((body == null ? "404 " : "200 ") + context.Request.RawUrl);
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("Not found");
                    type = "text/plain";
                }
                context.Response.ContentType = type;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static byte[] Answer(Uri url, out string type)
        {
            type = "text/html; charset=utf-8";
            string path = url.AbsolutePath;
            if (url.Host == "amfphp.indavideo.hu" && path.StartsWith(DetailsPath))
            {
                Video video = Catalogue.FirstOrDefault(v => v.Hash == path.Substring(DetailsPath.Length));
                type = "application/json";
                return video == null ? null : Encoding.UTF8.GetBytes("{\"data\":{" +
                    Pair("title", video.Title) + "," + Pair("description", video.Description) + "," +
                    Pair("video_img", "http://thumbs.indavideo.hu/" + video.Hash + "/thumb.jpg") + "," +
                    Pair("video_file", FileUri(video)) + "}}");
            }
            if (url.Host == "files.indavideo.hu")
            {
                Video video = Catalogue.FirstOrDefault(v => new Uri(FileUri(v)).AbsolutePath == path);
                type = "video/" + (path.EndsWith(".flv") ? "x-flv" : "mp4");
                return video == null ? null : FileBytes(video);
            }
            if ((url.Host == "indavideo.hu" || url.Host.EndsWith(".indavideo.hu")) && path.StartsWith("/video/"))
            {
                Video video = Catalogue.FirstOrDefault(v => v.Name == path.Substring(7).TrimEnd('/'));
                return video == null ? null : Encoding.UTF8.GetBytes("<html><head><title>" + WebUtility.HtmlEncode(video.Title) +
                    "</title></head><body><div id=\"player\"><iframe src=\"http://embed.indavideo.hu/player/video/" +
                    video.Hash + "/\"></iframe></div></body></html>");
            }
            return null;
        }

        static string FileUri(Video video)
        {
            return "http://files.indavideo.hu/" + video.Hash + "/" + video.File;
        }

        /// <summary>
        /// The start of a file of the video's container, its title and hash as the payload.
        /// </summary>
        static byte[] FileBytes(Video video)
        {
            // What follows is only a container header and text, not the playable media the real
            // file host sends.
            byte[] header = video.File.EndsWith(".flv")
                ? new byte[] { (byte)'F', (byte)'L', (byte)'V', 1, 1, 0, 0, 0, 9, 0, 0, 0, 0 }
                : new byte[] { 0, 0, 0, 16, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0 };
            return header.Concat(Encoding.UTF8.GetBytes(video.Title + " " + video.Hash)).ToArray();
        }

        /// <summary>
        /// Writes "key":"value" as the details service does: no spaces, / as \/, non-ASCII as UTF-8.
        /// </summary>
        static string Pair(string key, string value)
        {
            var sb = new StringBuilder("\"" + key + "\":\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\' || c == '/') sb.Append('\\').Append(c);
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\n') sb.Append("\\n");
                else if (c < 32) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
