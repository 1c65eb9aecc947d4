using System;
using System.Collections.Generic;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Export parameters for export code library action
    /// </summary>
    [CoreComplexType]
    public class ExportParameters
    {
        /// <summary>
        /// Product id
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// Product additional parameters
        /// </summary>
        public string AdditionalId { get; set; }
        /// <summary>
        /// Entity ids
        /// </summary>
        public List<Guid> Entities { get; set; }
    }
}
