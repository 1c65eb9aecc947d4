using System;

namespace Foundry.Core.Shared.Models
{
	/// <summary>
	/// Defines that this entity has been decorated.
    /// Using this attribute will be found by Swagger generator functionality
    /// The purpose of using this attribute is to provide metadata that may be required to 
    /// 1- Access GenerateHelpExampleMethodName method in the type at runtime if defined
    /// 2- Access the service the entity is associated with in case we need to use different services
	/// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CoreEntityAttribute : Attribute
    {
        /// <summary>
        /// Name of the method that needs to be generated in code so it can provide help
        /// </summary>
        public string GenerateHelpExampleMethodName { get; set; } = "GenerateHelpExample";
        /// <summary>
        /// The service this entity type will be associated with
        /// </summary>
        public string ServiceId { get; set; } = "global";
        /// <summary>
        /// In which OData spec/version this entity type should be hidden
        /// </summary>
        public int DeprecatedInVersion { get; set; } = int.MaxValue;
        /// <summary>
        /// The API version in which this entity was included. Relevant to models.
        /// </summary>
        public int IntroducedInVersion { get; set; } = 1;
        /// <summary>
        /// The name of the entity set this entity type corresponds to
        /// </summary>
        public string EntitySetName { get; }
        /// <summary>
        /// [Obsolete]
        /// Repository that an entity applies to
        /// </summary>
        [Obsolete("Please, use IntroducedInVersion and DeprecatedInVersion instead")]
        public string ApiVersion { get; set; } = string.Empty;
        /// <summary>
        /// Adding more depth will return the values of the object references when they are null by default
        /// </summary>
        public int ModelDepth {get; set;} = 0;
 
        /// <summary>
        /// This constructor must receive the Entity set name properties (minimal requirements) otherwise it won't compile
        /// </summary>
        /// <param name="entitySetName"></param>
        public CoreEntityAttribute(string entitySetName)
        {
            // EntitySetName is set only here and has no setter, so every use of the attribute must
            // name its entity set. The other properties are optional named arguments with the
            // defaults shown: version 1 to int.MaxValue, which means never hidden, service
            // "global", and depth 0.
            EntitySetName = entitySetName;
        }
    }
}
