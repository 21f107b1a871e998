/*
 * Fetches details for a video page on the Indavideo site with two web requests and packs them into
 * a VideoInformation. GetVideoInformation first reads the page and takes a hash from the src of
 * the iframe inside the div whose id is player. It then requests JSON details for that hash and
 * pulls the title, thumbnail, description and file URI out of that text. ReadWebResponse does
 * every HTTP fetch and decodes each body as UTF-8. Status events are raised in order: Initialized
 * on construction, then GettingInfo, GotInfo and Ready while information is gathered.
 */
#region Usings

using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using HtmlAgilityPack;

using FENLADOR.WebVideoDownloader;
using FENLADOR.WebVideoDownloader.VideoInfoManager;

#endregion Usings

namespace FENLADOR.WebVideoDownloader.Plugins
{
    /// <summary>
    /// The plugin's metadata and URI pattern are declared as attributes; the pattern accepts the
    /// video path on the bare host or on one subdomain made of lowercase letters.
    /// </summary>
    [PluginAuthorInfo(AuthorName = "fenlaDor", AuthorUrl = "http://video.fenlador.example")]
    [PluginDetails(PluginName = "Indavideo Downloader",
                              PluginVersion = "1.0",
                              PluginDescription = "Downloader plugin for Indavideo streams")]
    [StreamUriPattern("http://(([a-z]+)\\.)?indavideo.hu/video/.*")]
    public class IndaVideoStream: WebVideoStream
    {
        public IndaVideoStream(string uri)
            : base(uri)
        {
            // Raising Initialized here means every instance has reported a status before any
            // caller can ask it for information.
            this.OnStatusChange(this, WebVideoStream.VideoObjectStatus.Initialized);
        }

        #region Overrides

        public override VideoInformation GetVideoInformation()
        {
            VideoInformation _videoInfo = new VideoInformation();

            this.OnStatusChange(this, WebVideoStream.VideoObjectStatus.GettingInfo);

            #region Getting hash

            string _hash;

            try
            {
                // A failed page fetch, a parse failure or a page without the expected player
                // markup surfaces here and ends the method before any details request is made.
                _hash = this.GetHash();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            #endregion Getting hash

            #region Getting video details

            string _videoDetails;

            try
            {
                // The hash can be empty when the iframe's src attribute is empty; it is still
                // appended to the details request unchanged.
                _videoDetails = this.GetVideoDetailsString(_hash);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // GotInfo marks the end of both requests, before anything is extracted from the JSON
            // text.
            this.OnStatusChange(this, WebVideoStream.VideoObjectStatus.GotInfo);

            #endregion Getting video details

            #region Extracting data

            _videoInfo.VideoTitle = this.GetVideoTitle(_videoDetails);
            _videoInfo.VideoThumbnailURI = this.GetVideoThumbnail(_videoDetails);
            _videoInfo.VideoDescription = this.GetVideoDescription(_videoDetails);
            _videoInfo.VideoSiteName = "Indavideo";

            // Ready is raised before VideoFileURI is assigned; the returned object holds all five
            // fields.
            this.OnStatusChange(this, WebVideoStream.VideoObjectStatus.Ready);

            _videoInfo.VideoFileURI = this.GetVideoFileUri(_videoDetails);

            #endregion Extracting data

            return _videoInfo;
        }

        #endregion Overrides

        #region Stream methods

        /// <summary>
        /// Reads the information hash from the webpage
        /// </summary>
        /// <returns>Video hash string</returns>
        private string GetHash()
        {
            HtmlDocument _doc = new HtmlDocument();
            string _uriResponse;

            try
            {
                _uriResponse = this.ReadWebResponse(StreamUri);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // When the response is empty nothing is loaded, so the lookup below finds no player
            // div and throws HtmlWebException.
            if (_uriResponse != string.Empty)
            {
                try
                {
                    _doc.LoadHtml(_uriResponse);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            var _outerDiv = _doc.DocumentNode.SelectSingleNode("//div[@id='player']");
            if (_outerDiv == null)
            {
                throw new HtmlWebException("Can't get player div");
            }

            // The XPath is relative, so only an iframe that is a direct child of the player div
            // and carries a src attribute is found.
            var _playerNode = _outerDiv.SelectSingleNode("iframe[@src]");
            if (_playerNode == null)
            {
                throw new HtmlWebException("Can't get player frame");
            }

            string _playerUri = _playerNode.GetAttributeValue("src", string.Empty);

            if (_playerUri == string.Empty)
                return string.Empty;

            // A fixed count of leading characters is dropped: 39 when the src starts with the
            // embed prefix and 33 otherwise. A src shorter than that count makes Substring throw
            // ArgumentOutOfRangeException.
            if (_playerUri.StartsWith("http://embed.indavideo"))
                _playerUri = _playerUri.Substring(39, _playerUri.Length - 39);
            else
                _playerUri = _playerUri.Substring(33, _playerUri.Length - 33);

            // The hash is the remaining text up to its first slash, so a remainder of abc/xyz
            // yields abc; with no slash, IndexOf returns -1 and Substring throws.
            return _playerUri.Substring(0, _playerUri.IndexOf("/"));
        }

        /// <summary>
        /// Reads the video details for the given hash from the information service
        /// </summary>
        /// <returns>Information string in JSON on the video</returns>
        private string GetVideoDetailsString(string hash)
        {
            try
            {
                // The hash becomes the last path segment of a fixed service address, and the
                // response body is returned as decoded text with no further parsing.
                return this.ReadWebResponse("http://amfphp.indavideo.hu/SYm0json.php/player.playerHandler.getVideoData/" + hash);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Extracts only the thumbnail URI from the video JSON information
        /// </summary>
        /// <returns>Thumbnail URI</returns>
        private string GetVideoThumbnail(string videoDetailsJSON)
        {
            // ExtractJSONValue is a string extension, and the four extractors differ only in the
            // key they pass to it.
            return videoDetailsJSON.ExtractJSONValue("video_img", true);
        }

        /// <summary>
        /// Extracts only the title from the video JSON information
        /// </summary>
        /// <returns>Video title</returns>
        private string GetVideoTitle(string videoDetailsJSON)
        {
            return videoDetailsJSON.ExtractJSONValue("title", true);
        }

        /// <summary>
        /// Extracts only the description from the video JSON information
        /// </summary>
        /// <returns>Video description</returns>
        private string GetVideoDescription(string videoDetailsJSON)
        {
            return videoDetailsJSON.ExtractJSONValue("description", true);
        }

        /// <summary>
        /// Extracts only the file URI from the video JSON information
        /// </summary>
        /// <returns>Video file URI</returns>
        private string GetVideoFileUri(string videoDetailsJSON)
        {
            return videoDetailsJSON.ExtractJSONValue("video_file", true);
        }

        /// <summary>
        /// Creates a web request and reads off the webresponse returning it's content
        /// </summary>
        /// <returns>Web response</returns>
        private string ReadWebResponse(string uri)
        {
            WebRequest _request;
            WebResponse _response;

            StringBuilder _result = new StringBuilder();

            int _read = 0;
            byte[] _buffer = new byte[128];
            Decoder _decoder = Encoding.UTF8.GetDecoder();
            // The char buffer is sized for the most characters that 128 bytes can decode to, so
            // GetChars always has room for one pass.
            char[] _chars = new char[Encoding.UTF8.GetMaxCharCount(_buffer.Length)];

            try
            {
                // Any exception from creating the request or getting the response is replaced by a
                // WebException that names the URL, so the original exception type and message are
                // not passed on.
                _request = WebRequest.Create(uri);
                _response = _request.GetResponse();
            }
            catch
            {
                throw new WebException("Can't connect to the URL: " + uri);
            }

            Stream _stream = _response.GetResponseStream();

            // Reads 128 bytes at a time until Read returns 0; the decoder keeps a character split
            // between two reads until its last bytes come, and the last pass flushes it.
            do
            {
                _read = _stream.Read(_buffer, 0, _buffer.Length);
                _result.Append(_chars, 0, _decoder.GetChars(_buffer, 0, _read, _chars, 0, _read == 0));
            }
            while (_read > 0);

            // Closing the response also closes its stream; the text has been fully read and
            // decoded before this point.
            _response.Close();
            return _result.ToString();
        }

        #endregion Stream methods
    }
}
