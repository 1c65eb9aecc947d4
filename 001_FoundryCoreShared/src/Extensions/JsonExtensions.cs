using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;

namespace Foundry.Core.Shared.Extensions
{
    /// <summary>
    /// Helper functionality implementing json data serializing / deserializing
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// Name of the property in json assets serialization that contains API version
        /// </summary>
        public const string ApiVersionPropertyName = "APIVersion";
        /// <summary>
        /// Name of the property in json assets serialization that contains entity version
        /// </summary>
        public const string EntityVersionPropertyName = "EntityVersion";
        /// <summary>
        /// Name of the property in json assets serialization that contains entity type
        /// </summary>
        public const string EntityTypePropertyName = "EntityType";
        /// <summary>
        /// Name of the property in json assets serialization that contains entities array
        /// </summary>
        public const string EntitiesPropertyName = "Entities";

        /// <summary>
        /// Serializes entities to the Json object
        /// </summary>
        /// <typeparam name="T">Entity type</typeparam>
        /// <param name="entities">Entities to serialize</param>
        /// <param name="entityToJson">Method that accepts instance of the entity and converts it to JSON representation</param>
        /// <param name="entityVersion">Assets data API version (defaults to 1)</param>
        /// <returns></returns>
        public static JObject ToJson<T>(this List<T> entities, Func<T, JObject> entityToJson, int entityVersion = 1)
        {
            if (entities == null) throw new ArgumentNullException("entities");
            if (entityToJson == null) throw new ArgumentNullException("entityToJson");
            // Output shape: {"EntityVersion": n, "EntityType": type name, "Entities": [...]},
            // which ParseJson reads back.
            var result = new JObject(
                    new JProperty(EntityVersionPropertyName, entityVersion),
                    new JProperty(EntityTypePropertyName, typeof(T).Name)
                );
            var entitiesJson = new JArray();
            foreach (var entity in entities)
                entitiesJson.Add(entityToJson(entity));
            result.Add(new JProperty(EntitiesPropertyName, entitiesJson));
            return result;
        }

        /// <summary>
        /// Parse entities from serialized json strings to the list of entities
        /// </summary>
        /// <typeparam name="T">Entity type</typeparam>
        /// <param name="source">Serialized string representing serialized list of entities</param>
        /// <param name="parseEntityJson">Method that accepts json object and API version ad parses entity instance from it</param>
        public static List<T> ParseJson<T>(this string source, Func<int, JToken, T> parseEntityJson)
        {
            if (parseEntityJson == null) throw new ArgumentNullException("parseEntityJson");
			JObject serialized;
            int entityVersion;

            try
            {
				serialized = JObject.Parse(source);
			}
            catch (Exception e)
            {
                throw new ValidationException("Cannot parse Json serialized assets", e);
            }

            // EntityVersion takes precedence; the older APIVersion name is still accepted so
            // earlier exports can be read.
            var entityVersionJson = serialized[EntityVersionPropertyName] ?? serialized[ApiVersionPropertyName];
            if (entityVersionJson == null) throw new ValidationException("Cannot detect entity version from serialized assets");

            try
            {
                // The version must convert to an int; something like "abc" becomes a
                // ValidationException.
                entityVersion = entityVersionJson.Value<int>();
            }
            catch (Exception e)
            {
                throw new ValidationException("Cannot detect entity version from serialized assets", e);
            }

            var entitiesJson = serialized[EntitiesPropertyName] as JArray;
            // A missing or non-array Entities value gives an empty list rather than an error.
            if (entitiesJson == null) return new List<T>();
            
            var result = new List<T>();
            foreach (var entityJson in entitiesJson.Children())
            {
                if (entityJson == null) throw new ValidationException("Some of the serialized assets do not represent entities");
                try
                {
                    // Every entity gets the same file-level version, so the callback must handle
                    // each version it may meet.
                    result.Add(parseEntityJson(entityVersion, entityJson));
                }
                catch (Exception e)
                {
                    // Any error for one entity stops the whole import, so no partial list is
                    // returned.
                    throw new ValidationException("Cannot deserialize " + typeof(T).Name + " from serialized assets", e);
                }
            }
            return result;
        }


        /// <summary>
        /// Parses guid value from token
        /// </summary>
        public static Guid ParseTokenGuidValue(this JToken token)
        {
            // Tokens already typed as Guid are returned directly; strings are parsed below.
            if (token.Type == JTokenType.Guid) return token.Value<Guid>();
            var guidString = token.Value<string>();
            Guid id;
            // Empty or unparsable text yields a fresh random id instead of an error, so each such
            // import creates a new identity.
            if (string.IsNullOrEmpty(guidString) || !Guid.TryParse(guidString, out id)) return Guid.NewGuid();
            return id;
        }
    }
}
