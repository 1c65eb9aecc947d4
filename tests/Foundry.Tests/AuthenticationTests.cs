/*
 * Tests the sign-in pieces end to end. A message signed with the private half of one shared RSA
 * key pair verifies with the public half and reads back unchanged, while edited signed text fails
 * verification and malformed message XML is refused one node at a time. Tickets are read from the
 * AuthenticationTicket request header or parsed from XML, JSON or base64-prefixed text: absent
 * input gives null and unreadable input gives AuthenticationException. Equality of tickets rests
 * on UniqueId alone, and CalculateTenantId decides which tenant a caller may act for.
 */
using System;
using System.Security.Authentication;
using System.Text;
using Foundry.Core.Shared.Security;
using Foundry.Shared;
using Foundry.Shared.Crypt;
using Microsoft.AspNetCore.Http;
using Talnetia.Platform.Security.Authentication;
using Xunit;

namespace Foundry.Tests
{
    public class AuthenticationTests
    {
        /// <summary>
        /// Built once for the class, so every test signs with the private key and verifies with the
        /// public key of the same pair.
        /// </summary>
        private static readonly RsaXmlKeyPair Keys = new AsymmetricCryptRsa(string.Empty, string.Empty).CreateNewXmlKeyPair();

        /// <summary>
        /// UserId and SessionId get new Guids on each call. The fixed hash text lets the ToString
        /// test search for it, and the tenant is read back after extraction.
        /// </summary>
        private static AuthenticationTicket NewTicket()
        {
            return new AuthenticationTicket
            {
                UserId = Guid.NewGuid(),
                SessionId = Guid.NewGuid(),
                UserPasswordHash = "secret-hash",
                AuthenticationMessage = "message",
                ImpersonatedTenantId = "acme"
            };
        }

        [Fact]
        public void SignedMessageVerifiesAndReadsBackTheSameLocalExpiry()
        {
            var now = DateTime.Now;
            // Ticks below one second are dropped so that equality after the round trip does not
            // depend on how precisely the serialized form stores time. The kind is set to Local so
            // the read-back kind can be checked too.
            var expiry = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Local).AddHours(1);
            var message = new AuthenticationMessage { CertificateId = Guid.NewGuid(), ExpiryDate = expiry };

            var xml = message.SerializeToXml(Keys.PrivateXmlKey);
            // VerifySignature reports failure by throwing, not through a return value, so reaching
            // the next line means the signature held.
            AuthenticationMessage.VerifySignature(xml, Keys.PublicXmlKey);
            var read = AuthenticationMessage.CreateFromXml(xml);

            Assert.Equal(message.CertificateId, read.CertificateId);
            Assert.Equal(expiry, read.ExpiryDate);
            Assert.Equal(DateTimeKind.Local, read.ExpiryDate.Kind);
        }

        [Fact]
        public void ChangedMessageFailsVerification()
        {
            var message = new AuthenticationMessage { CertificateId = Guid.NewGuid(), ExpiryDate = DateTime.Now };
            // Putting a different Guid into the signed text changes the signed content while
            // leaving the XML well formed.
            var xml = message.SerializeToXml(Keys.PrivateXmlKey).Replace(message.CertificateId.ToString(), Guid.NewGuid().ToString());

            var ex = Assert.Throws<ApplicationException>(() => AuthenticationMessage.VerifySignature(xml, Keys.PublicXmlKey));
            Assert.Contains("modified", ex.Message);
        }

        /// <summary>
        /// Each row gets one node further than the one before: wrong root, then missing
        /// CertificateId, whitespace-only (counted as empty), not a Guid, then the same three
        /// faults for ExpiryDate. No row is signed, so CreateFromXml does these node checks without
        /// a signature.
        /// </summary>
        [Theory]
        [InlineData("<Other />", "[AuthenticationMessage] node is missing")]
        [InlineData("<AuthenticationMessage />", "[CertificateId] node is missing")]
        [InlineData("<AuthenticationMessage><CertificateId> </CertificateId></AuthenticationMessage>", "[CertificateId] node is empty")]
        [InlineData("<AuthenticationMessage><CertificateId>x</CertificateId></AuthenticationMessage>", "[CertificateId] node is invalid")]
        [InlineData("<AuthenticationMessage><CertificateId>B4FC1166-FFC0-4B6D-A7C6-5DD484769A74</CertificateId></AuthenticationMessage>", "[ExpiryDate] node is missing")]
        [InlineData("<AuthenticationMessage><CertificateId>B4FC1166-FFC0-4B6D-A7C6-5DD484769A74</CertificateId><ExpiryDate/></AuthenticationMessage>", "[ExpiryDate] node is empty")]
        [InlineData("<AuthenticationMessage><CertificateId>B4FC1166-FFC0-4B6D-A7C6-5DD484769A74</CertificateId><ExpiryDate>never</ExpiryDate></AuthenticationMessage>", "[ExpiryDate] node is invalid")]
        public void EachBadNodeHasItsOwnError(string xml, string expected)
        {
            var ex = Assert.Throws<ApplicationException>(() => AuthenticationMessage.CreateFromXml(xml));
            Assert.Contains(expected, ex.Message);
        }

        [Fact]
        public void TicketIsExtractedFromTheRequestHeader()
        {
            var ticket = NewTicket();
            var httpContext = new DefaultHttpContext();
            // With no header present, extraction gives null rather than throwing.
            Assert.Null(AuthorizationUtils.ExtractAuthenticationTicket(httpContext));

            httpContext.Request.Headers["AuthenticationTicket"] = CoreUtils.SerializeDataContractObjectToString(ticket);
            var read = AuthorizationUtils.ExtractAuthenticationTicket(httpContext);

            // Assert.Equal compares by UniqueId only, so SessionId and the tenant are checked on
            // their own to show that the other fields were carried as well.
            Assert.Equal(ticket, read);
            Assert.Equal(ticket.SessionId, read.SessionId);
            Assert.Equal("acme", read.ImpersonatedTenantId);
        }

        [Theory]
        [InlineData("xml")]
        [InlineData("json")]
        [InlineData("base64:")]
        [InlineData("BASE64:")]
        public void TicketParsesFromEachEncoding(string encoding)
        {
            var ticket = NewTicket();
            var source = encoding == "json"
                ? CoreUtils.SerializeDataContractObjectToJsonString(ticket)
                : CoreUtils.SerializeDataContractObjectToString(ticket);
            // A prefix ending in a colon wraps the XML text as base64 of its UTF-8 bytes, for
            // example "base64:" followed by that base64 text. The upper-case row shows the prefix
            // is matched without regard to case.
            if (encoding.EndsWith(":"))
                source = encoding + Convert.ToBase64String(Encoding.UTF8.GetBytes(source));

            var read = AuthorizationUtils.ParseAuthenticationTicket(source);

            Assert.Equal(ticket.UniqueId, read.UniqueId);
            Assert.Equal(ticket.UserId, read.UserId);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("null")]
        public void NoTicketGivesNull(string source)
        {
            // A missing source, an empty one and the literal text "null" all mean no ticket.
            Assert.Null(AuthorizationUtils.ParseAuthenticationTicket(source));
        }

        [Theory]
        [InlineData("garbage")]
        [InlineData("<Other />")]
        public void GarbageTicketIsRefused(string source)
        {
            // Plain text and well-formed XML with the wrong root are both refused with
            // AuthenticationException, not ApplicationException.
            Assert.Throws<AuthenticationException>(() => AuthorizationUtils.ParseAuthenticationTicket(source));
        }

        [Fact]
        public void TicketsAreEqualByUniqueIdAndHideThePasswordHash()
        {
            var ticket = NewTicket();
            // Only UniqueId is copied, so the equal result and the equal hash code can come from
            // UniqueId alone. The NotEqual check below needs two NewTicket calls to give distinct
            // UniqueId values.
            var same = new AuthenticationTicket { UniqueId = ticket.UniqueId };

            Assert.Equal(ticket, same);
            Assert.Equal(ticket.GetHashCode(), same.GetHashCode());
            Assert.NotEqual(ticket, NewTicket());
            Assert.Contains(ticket.UniqueId.ToString(), ticket.ToString());
            Assert.DoesNotContain("secret-hash", ticket.ToString());
        }

        /// <summary>
        /// With no impersonation, the result is the caller's own tenant. Impersonating one's own
        /// tenant is allowed for anyone, and null with null gives an empty string. An administrator
        /// whose own tenant is empty or null may take any tenant.
        /// </summary>
        [Theory]
        [InlineData(null, "t1", false, "t1")]
        [InlineData("t1", "t1", false, "t1")]
        [InlineData(null, null, false, "")]
        [InlineData("t2", "", true, "t2")]
        [InlineData("t2", null, true, "t2")]
        public void TenantIsOwnOrImpersonatedByGlobalAdministrator(string impersonated, string own, bool isAdministrator, string expected)
        {
            Assert.Equal(expected, AuthorizationUtils.CalculateTenantId(impersonated, own, isAdministrator));
        }

        /// <summary>
        /// A non-administrator is refused even with an empty own tenant. An administrator tied to a
        /// tenant gets a different message, and only the start of each message is checked.
        /// </summary>
        [Theory]
        [InlineData("t2", "", false, "Only administrators")]
        [InlineData("t2", "t1", false, "Only administrators")]
        [InlineData("t2", "t1", true, "Non global administrators")]
        public void ImpersonationIsRefused(string impersonated, string own, bool isAdministrator, string expected)
        {
            var ex = Assert.Throws<AuthenticationException>(() => AuthorizationUtils.CalculateTenantId(impersonated, own, isAdministrator));
            Assert.StartsWith(expected, ex.Message);
        }
    }
}
