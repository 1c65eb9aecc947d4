using System;

namespace Foundry.Core.Shared.Models
{
	/// <summary>
	/// Defines in which API version (or Apply) this property was or should be included
	/// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyIntroducedAttribute : Attribute
    {
        /// <summary>
        /// Gets the api version.
        /// </summary>
        /// <value>The API version.</value>
        public int ApiVersion { get; }

		/// <summary>
        /// Creates the property introduced.
        /// </summary>
        /// <param name="apiVersion">API version.</param>
        public PropertyIntroducedAttribute(int apiVersion)
        {
            // The property appears from this API version onward.
            ApiVersion = apiVersion;
        }
    }
}
