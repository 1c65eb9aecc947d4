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
    public sealed class CoreComplexTypeAttribute : Attribute
    {
        /// <summary>
        /// Name of the method that has to be generated in code so it can provide help
        /// </summary>
        public string GenerateHelpExampleMethodName { get; set; } = "GenerateHelpExample";
        /// <summary>
        /// The service this entity type will be associated with
        /// </summary>
        public string ServiceId { get; set; } = "global";
        /// <summary>
        /// In which OData spec/version this complex property should be hidden
        /// </summary>
        public int DeprecatedInVersion { get; set; } = int.MaxValue;
        /// <summary>
        /// The API version in which this entity was included. Relevant to models.
        /// </summary>
        public int IntroducedInVersion { get; set; } = 1;
        /// <summary>
        /// [Obsolete]
        /// Repository that a complex property applies to
        /// </summary>
        [Obsolete("Please, use IntroducedInVersion and DeprecatedInVersion instead")]
        public string ApiVersion { get; set; } = string.Empty;
    }
}
