using System;
using System.Collections.Generic;
using FENLADOR.WebVideoDownloader.VideoInfoManager;
using Xunit;

namespace WebVideoDownloader.Tests
{
    public class JSONTests
    {
        const string Details = "{\"title\":\"Caf\\u00e9 \\\"Nord\\\"\",\"link\":\"http:\\/\\/a\\/b\\r\\nc\"}";

        [Fact]
        public void ExtractJSONValue_UnescapesWhenAsked()
        {
            Assert.Equal("Café \"Nord\"", Details.ExtractJSONValue("title", true));
            // The \r\n escape pair is expected as Environment.NewLine, not as the two raw
            // characters.
            Assert.Equal("http://a/b" + Environment.NewLine + "c", Details.ExtractJSONValue("link", true));
            Assert.Throws<KeyNotFoundException>(() => Details.ExtractJSONValue("description", true));
        }

        [Fact]
        public void ExtractJSONValue_LeavesEscapesWithoutUnescape()
        {
            Assert.Equal("Caf\\u00e9 \\\"Nord\\\"", Details.ExtractJSONValue("title", false));
            Assert.Equal("http:\\/\\/a\\/b\\r\\nc", Details.ExtractJSONValue("link", false));
        }
    }
}
