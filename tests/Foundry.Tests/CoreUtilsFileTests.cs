/*
 * Tests the CoreUtils file helpers. Strings, bytes and XML are saved and loaded, and compression
 * round-trips. File search looks through subfolders. Failures give empty, false or null unless the
 * rethrow argument is true, XML text is indented and declared as UTF-8, and the checksum is
 * upper-case SHA-256 hex.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Foundry.Shared;
using Xunit;

namespace Foundry.Tests
{
    public sealed class CoreUtilsFileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own temporary folder,
        /// which Dispose deletes with all its contents.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void FilesSaveLoadCompressAndAreFound()
        {
            var text = Path.Combine(_folder, "notes.txt");
            Assert.True(CoreUtils.SaveString("héllo", text));
            // Spaces around the path are tolerated when loading.
            Assert.Equal("héllo", CoreUtils.LoadString(" " + text + " "));

            // A thousand repeated characters compress well, so the smaller length checks that
            // compression actually ran.
            var data = Encoding.UTF8.GetBytes(new string('a', 1000));
            var compressed = CoreUtils.Compress(data);
            Assert.True(compressed.Length < data.Length);
            var sub = Directory.CreateDirectory(Path.Combine(_folder, "sub")).FullName;
            Assert.True(CoreUtils.SaveBytes(compressed, Path.Combine(sub, "data.bin")));
            Assert.Equal(data, CoreUtils.Decompress(CoreUtils.LoadBytes(Path.Combine(sub, "data.bin"))));

            Assert.True(CoreUtils.SaveXml(new XDocument(new XElement("root", new XElement("item"))), Path.Combine(sub, "doc.xml")));
            Assert.Equal("item", XDocument.Load(Path.Combine(sub, "doc.xml")).Root.Elements().Single().Name.LocalName);

            // The file in the subfolder is found from the top folder, so the search goes into
            // subfolders.
            var found = CoreUtils.SearchFiles(_folder, "*.bin").ToList();
            Assert.Equal(new[] { Path.Combine(sub, "data.bin") }, found);
            // Three files are counted: notes.txt, data.bin and doc.xml. The subfolder itself is
            // not counted.
            Assert.Equal(3, CoreUtils.SearchFiles(_folder, "*").Count());
            // A folder that does not exist gives an empty result instead of an exception.
            Assert.Empty(CoreUtils.SearchFiles(Path.Combine(_folder, "none"), "*"));
        }

        [Fact]
        public void FailuresReturnEmptyUnlessRethrown()
        {
            var missing = Path.Combine(_folder, "none", "missing.txt");

            // Without the rethrow argument, a missing folder and a blank path both give an empty
            // string. With it, the DirectoryNotFoundException comes through.
            Assert.Equal(string.Empty, CoreUtils.LoadString(missing));
            Assert.Equal(string.Empty, CoreUtils.LoadString(" "));
            Assert.Throws<DirectoryNotFoundException>(() => CoreUtils.LoadString(missing, true));
            Assert.False(CoreUtils.SaveString("x", missing));
            Assert.Throws<DirectoryNotFoundException>(() => CoreUtils.SaveString("x", missing, true));
            Assert.Null(CoreUtils.LoadBytes(missing, true));
            Assert.False(CoreUtils.SaveBytes(new byte[1], missing));
            Assert.Throws<DirectoryNotFoundException>(() => CoreUtils.SaveBytes(new byte[1], missing, true));
            Assert.False(CoreUtils.SaveXml(null, Path.Combine(_folder, "null.xml")));
            Assert.Throws<ArgumentNullException>(() => CoreUtils.SaveXml(null, Path.Combine(_folder, "null.xml"), true));
            // Bytes that are not in the compressed format raise InvalidDataException or a type
            // derived from it.
            Assert.ThrowsAny<InvalidDataException>(() => CoreUtils.Decompress(new byte[] { 1, 2, 3, 4 }));
        }

        [Fact]
        public void XmlTextIsIndentedAndDeclaresUtf8()
        {
            var doc = new XmlDocument();
            // The source declares utf-16, yet the text produced declares utf-8, with children
            // indented by two spaces.
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-16\"?><root><item /></root>");

            var text = CoreUtils.Xml2String(doc);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", text);
            Assert.Contains(Environment.NewLine + "  <item />", text);

            var nodeText = CoreUtils.Xml2String(new XElement("root", new XElement("item")));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", nodeText);
            Assert.Contains(Environment.NewLine + "  <item />", nodeText);
            Assert.Throws<ArgumentNullException>(() => CoreUtils.Xml2String((XmlDocument)null));
            Assert.Throws<ArgumentNullException>(() => CoreUtils.Xml2String((XNode)null));
        }

        [Fact]
        public void ChecksumIsUppercaseSha256Hex()
        {
            // The standard SHA-256 digest of "abc", in upper-case hex.
            const string abc = "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD";

            Assert.Equal(abc, CoreUtils.CalculateChecksum(Encoding.ASCII.GetBytes("abc")));
            // For "abc" the ASCII and UTF-8 bytes are the same, so this row does not show which
            // encoding the string overload uses for other characters.
            Assert.Equal(abc, CoreUtils.CalculateChecksum("abc"));
        }
    }
}
