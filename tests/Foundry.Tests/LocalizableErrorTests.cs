/*
 * Checks that LocalizableError.ToString replaces each numbered placeholder with its parameter. A
 * null parameter prints as empty, and a placeholder used twice is filled both times. With no
 * parameters, the message is returned unchanged.
 */
using System.Collections.Generic;
using Foundry.Core.Shared.Models;
using Xunit;

namespace Foundry.Tests
{
    public class LocalizableErrorTests
    {
        [Theory]
        [InlineData("Tenant {0} has no {1}", new[] { "acme", "users" }, "Tenant acme has no users")]
        [InlineData("{1} before {0}, {0} again", new[] { "a", null }, " before a, a again")]
        [InlineData("Literal {0} stays", new string[0], "Literal {0} stays")]
        public void ToStringFillsNumberedParameters(string message, string[] parameters, string expected)
        {
            var error = new LocalizableError { ErrorId = "E1", ErrorMessage = message, Parameters = new List<string>(parameters) };

            Assert.Equal(expected, error.ToString());
        }
    }
}
