/*
 * Tests the JSON extensions that export and import entities. ToJson wraps the mapped entities with
 * their type name and a version number. ParseJson reads a version and hands each entity token,
 * together with that version, to a factory, collecting the results in a list. Missing versions,
 * bad text and failing factories surface as ValidationException, and ParseTokenGuidValue falls
 * back to a new Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Foundry.Core.Shared.Extensions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Foundry.Tests
{
    public class JsonExtensionsTests
    {
        private class Asset
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void ExportedEntitiesImportBackWithTheirVersion()
        {
            var assets = new List<Asset> { new Asset { Id = Guid.NewGuid(), Name = "pump" }, new Asset { Id = Guid.NewGuid(), Name = "valve" } };
            // Each entity is mapped to a JObject, and the export is stamped with version 2 and
            // with the type name as EntityType.
            var json = assets.ToJson(a => new JObject(new JProperty("Id", a.Id.ToString()), new JProperty("Name", a.Name)), 2);
            Assert.Equal("Asset", (string)json["EntityType"]);

            var versions = new List<int>();
            // The export round-trips through text. The factory is called once per entity, in
            // order, and receives the version read from the document.
            var imported = json.ToString().ParseJson((version, token) =>
            {
                versions.Add(version);
                return new Asset { Id = token["Id"].ParseTokenGuidValue(), Name = (string)token["Name"] };
            });

            Assert.Equal(new[] { 2, 2 }, versions);
            Assert.Equal(assets[0].Id, imported[0].Id);
            Assert.Equal("valve", imported[1].Name);
        }

        [Theory]
        [InlineData("{\"APIVersion\":3,\"Entities\":[{}]}", 3)]
        [InlineData("{\"EntityVersion\":2,\"APIVersion\":3,\"Entities\":[{}]}", 2)]
        public void EntityVersionIsPreferredOverTheOlderApiVersion(string source, int expected)
        {
            // When both version fields are present, EntityVersion wins. APIVersion alone is used
            // only when EntityVersion is absent.
            var versions = source.ParseJson((version, token) => version);

            Assert.Equal(new[] { expected }, versions);
        }

        [Fact]
        public void MissingEntitiesGiveAnEmptyList()
        {
            // A document without an Entities array gives an empty list rather than an error.
            Assert.Empty("{\"EntityVersion\":1}".ParseJson((version, token) => token));
        }

        [Theory]
        [InlineData("{\"Entities\":[]}")]
        [InlineData("{\"EntityVersion\":\"abc\",\"Entities\":[]}")]
        [InlineData("not json")]
        [InlineData("{\"EntityVersion\":1,\"Entities\":[{}]}")]
        public void BadVersionTextOrEntityGivesValidationException(string source)
        {
            // A missing or non-numeric version, unparseable text, and a factory that throws
            // (casting an empty object to int) all become ValidationException.
            Assert.Throws<ValidationException>(() => source.ParseJson((version, token) => (int)token));
        }

        [Fact]
        public void TokenGuidFallsBackToNewGuid()
        {
            var id = Guid.NewGuid();

            Assert.Equal(id, new JValue(id).ParseTokenGuidValue());
            // Empty or unparseable text yields a fresh non-empty Guid, which differs on every
            // call.
            Assert.NotEqual(Guid.Empty, new JValue("").ParseTokenGuidValue());
            Assert.NotEqual(new JValue("xyz").ParseTokenGuidValue(), new JValue("xyz").ParseTokenGuidValue());
        }
    }
}
