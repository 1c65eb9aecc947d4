using System;

namespace Foundry.Core.Shared.Models
{
	/// <summary>
	/// Defines in which API version (or Apply) this property will or should be hidden
	/// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyDeprecatedAttribute : Attribute
    {
        /// <summary>
        /// Gets the api version.
        /// </summary>
        /// <value>The API version.</value>
		public int ApiVersion { get; }

		/// <summary>
        /// Created the property deprecated.
        /// </summary>
        /// <param name="apiVersion">API version.</param>
        public PropertyDeprecatedAttribute(int apiVersion)
        {
            // The property is hidden from this API version onward.
            ApiVersion = apiVersion;
        }
    }
}
