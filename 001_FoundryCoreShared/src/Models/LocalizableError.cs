using System.Collections.Generic;
using Foundry.Shared.Extensions;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Localizable error class
    /// It will serve as the output for all APIs when an error is returned
    /// </summary>
    [CoreComplexType]
    public class LocalizableError
    {
        /// <summary>
        /// Error number
        /// </summary>
        public string ErrorId { get; set; }
        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Error parameters
        /// </summary>
        /// <returns></returns>
        public List<string> Parameters { get; set; } = new List<string>();
        /// <summary>
        /// Serializes the error with the parameters
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // With no parameters the message is returned as is, so literal braces stay untouched.
            if (Parameters == null || Parameters.Count == 0) return ErrorMessage;
            var dic = new Dictionary<string, string>();
            for (int i = 0; i < Parameters.Count; i++)
                dic["{" + i + "}"] = Parameters[i] ?? string.Empty;
            return ErrorMessage.Replace(dic);
        }
    }
}
