/*
 * Tests the CoreUtils serialization helpers. An XmlSerializer round-trips a Sample through a file
 * and through a string, and data contracts round-trip as XML and as JSON. Null and empty input map
 * to an empty string, null or the type's default, while a missing serializer is refused.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Foundry.Shared;
using Xunit;

namespace Foundry.Tests
{
    /// <summary>
    /// A minimal data contract, also cloned in CoreExtensionsTests.
    /// </summary>
    [DataContract]
    public class Sample
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Number { get; set; }
    }

    public class CoreUtilsSerializationTests
    {
        /// <summary>
        /// One serializer instance serves every test in this class.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Sample));

        [Fact]
        public void XmlSerializerRoundTripsThroughFileAndString()
        {
            // The temporary folder is removed in the finally block even when an assert fails.
            var folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var file = Path.Combine(folder, "sample.xml");
                CoreUtils.SerializeToFile(new Sample { Name = "pump", Number = 3 }, Serializer, file);
                var fromFile = (Sample)CoreUtils.DeserializeFromFile(file, Serializer);

                // The object read from the file is written to a string, so one chain covers both
                // file and string.
                var text = CoreUtils.SerializeToString(fromFile, Serializer);
                var fromString = (Sample)CoreUtils.DeserializeFromString(text, Serializer);

                Assert.Contains("<Name>pump</Name>", text);
                Assert.Equal("pump", fromString.Name);
                Assert.Equal(3, fromString.Number);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DataContractRoundTripsAsXmlAndJson()
        {
            var sample = new Sample { Name = "valve", Number = 7 };

            var xml = CoreUtils.SerializeDataContractObjectToString(sample);
            var json = CoreUtils.SerializeDataContractObjectToJsonString(sample, typeof(Sample));

            // The JSON has members in declaration order and no whitespace.
            Assert.Equal("{\"Name\":\"valve\",\"Number\":7}", json);
            Assert.Equal(7, CoreUtils.DeserializeDataContractObject<Sample>(xml).Number);
            Assert.Equal("valve", ((Sample)CoreUtils.DeserializeDataContractObject(typeof(Sample), xml)).Name);
            Assert.Equal(7, CoreUtils.DeserializeJsonDataContractObject<Sample>(json).Number);
            Assert.Equal("valve", ((Sample)CoreUtils.DeserializeJsonDataContractObject(typeof(Sample), json)).Name);
        }

        [Fact]
        public void NothingSerializesToEmptyAndBack()
        {
            // Null serializes to an empty string. Null or empty input deserializes to null, or to
            // 0 for the int case.
            Assert.Equal(string.Empty, CoreUtils.SerializeDataContractObjectToString(null));
            Assert.Equal(string.Empty, CoreUtils.SerializeDataContractObjectToJsonString(null));
            Assert.Null(CoreUtils.DeserializeDataContractObject<Sample>(""));
            Assert.Null(CoreUtils.DeserializeDataContractObject(typeof(Sample), null));
            Assert.Equal(0, CoreUtils.DeserializeJsonDataContractObject<int>(""));
            Assert.Null(CoreUtils.DeserializeJsonDataContractObject(typeof(Sample), ""));
            // Only null counts as nothing for the XmlSerializer helpers. An empty string is handed
            // to the serializer and fails.
            Assert.Null(CoreUtils.DeserializeFromString(null, Serializer));
            Assert.ThrowsAny<InvalidOperationException>(() => CoreUtils.DeserializeFromString("", Serializer));
            Assert.Throws<ArgumentNullException>(() => CoreUtils.SerializeToString(new Sample(), null));
            Assert.Throws<ArgumentNullException>(() => CoreUtils.DeserializeFromString("<Sample />", null));
        }
    }
}
