using System.ComponentModel.DataAnnotations;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Key value pair to be used in Query Strings
    /// </summary>
    [CoreComplexType]
    public class KeyValueStringPair
    {
        /// <summary>
        /// Key for Query String
        /// </summary>
        [Required]
        public string Key { get; set; }
        /// <summary>
        /// Value for Query String
        /// </summary>
        [Required]
        public string Value { get; set; }
    }
}
