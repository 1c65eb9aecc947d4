using System;
using System.Globalization;
using System.Security.Authentication;
using Foundry.Core.Shared.Security;
using Foundry.Shared;
using Foundry.Shared.Crypt;
using Foundry.Shared.Licensing;
using Microsoft.AspNetCore.Http;
using Talnetia.Platform.Security.Authentication;

namespace Foundry.Examples.SignIn
{
    /// <summary>
    /// Signs an authentication message as a client would, sends it in a ticket header and reads it
    /// back as a server would.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: dotnet run --project examples/SignInExample -- <tenant> [<user's own tenant>]");
                return 2;
            }

            try
            {
                RsaXmlKeyPair keys;
                using (var rsa = new AsymmetricCryptRsa(string.Empty, string.Empty))
                    keys = rsa.CreateNewXmlKeyPair();

                // The client signs a message for its certificate and puts it in the ticket it sends.
                var message = new AuthenticationMessage { CertificateId = Guid.NewGuid(), ExpiryDate = DateTime.Now.AddHours(1) };
                var ticket = new AuthenticationTicket
                {
                    AuthenticationMessage = message.SerializeToXml(keys.PrivateXmlKey),
                    ImpersonatedTenantId = args[0]
                };
                var httpContext = new DefaultHttpContext();
                httpContext.Request.Headers["AuthenticationTicket"] = CoreUtils.SerializeDataContractObjectToString(ticket);

                // The server reads the ticket, checks the signature and only then trusts the message.
                var received = AuthorizationUtils.ExtractAuthenticationTicket(httpContext);
                AuthenticationMessage.VerifySignature(received.AuthenticationMessage, keys.PublicXmlKey);
                var verified = AuthenticationMessage.CreateFromXml(received.AuthenticationMessage);
                Console.WriteLine("Certificate: " + verified.CertificateId);
                Console.WriteLine("Expires: " + verified.ExpiryDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

                // An empty own tenant makes the user a global administrator.
                var userTenantId = args.Length > 1 ? args[1] : string.Empty;
                Console.WriteLine("Tenant: " + AuthorizationUtils.CalculateTenantId(received.ImpersonatedTenantId, userTenantId, true));
                Console.WriteLine("Platform version: " + LicenseUtils.PlatformApplicationCurrentVersion);
                return 0;
            }
            catch (Exception ex) when (ex is AuthenticationException || ex is ApplicationException)
            {
                Console.Error.WriteLine("Refused: " + ex.Message);
                return 1;
            }
        }
    }
}
