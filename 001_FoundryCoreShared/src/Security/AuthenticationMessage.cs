/*
 * Builds, signs, reads and checks a small XML message that holds a certificate id and an expiry
 * time. SerializeToXml turns the two properties into an XElement, loads it into an XmlDocument,
 * has AsymmetricCryptRsa sign it with a private key and writes the result unindented through
 * Xml2String. On the receiving side, VerifySignature checks the signature against a public key and
 * CreateFromXml rebuilds the object. CreateFromXml does no signature check of its own.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using Foundry.Shared;
using Foundry.Shared.Crypt;

namespace Foundry.Core.Shared.Security
{
    /// <summary>
    /// Only the two DataMember properties take part in data contract serialization.
    /// </summary>
    [DataContract]
    public class AuthenticationMessage
    {
        [DataMember]
        public Guid CertificateId { get; set; }
        [DataMember]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Writes the document without indentation, so the string has no whitespace that the signed
        /// document lacked. The writer is flushed and closed before the builder is read.
        /// </summary>
        private static string Xml2String(XmlDocument doc)
        {
            if (doc == null) throw new ArgumentNullException("doc");
            var sb = new StringBuilder();
            using (var writer = new XmlTextWriter(new EncodingStringWriter(sb, Encoding.UTF8))
            {
                Formatting = Formatting.None
            })
            {
                doc.Save(writer);

                writer.Flush();
                writer.Close();
            }

            return sb.ToString();
        }


        public string SerializeToXml(string privateXmlSignatureKey)
        {
            // ExpiryDate is written as UTC in the invariant culture's default format, which keeps
            // whole seconds only, so milliseconds are lost on the round trip.
            var messageXml = new XElement("AuthenticationMessage",
                new XElement("CertificateId", CertificateId.ToString()),
                new XElement("ExpiryDate", ExpiryDate.ToUniversalTime().ToString(CultureInfo.InvariantCulture)));
            // The element is loaded into an XmlDocument because the signing call takes that type.
            var xmlDoc = new XmlDocument();
            using (var xmlReader = messageXml.CreateReader())
            {
                xmlDoc.Load(xmlReader);
            }

            XmlDocument messageXmlDoc = AsymmetricCryptRsa.SignXmlDocument(xmlDoc, privateXmlSignatureKey);
            return Xml2String(messageXmlDoc);
        }

        public static AuthenticationMessage CreateFromXml(string message)
        {
            var xml = XDocument.Parse(message);
            var messageXml = xml.Element("AuthenticationMessage");
            if (messageXml == null) throw new ApplicationException("AuthenticationMessage XML is not valid [AuthenticationMessage] node is missing.");

            // The DateTime.Now value never survives: every path below either sets ExpiryDate or
            // throws.
            var result = new AuthenticationMessage() { ExpiryDate = DateTime.Now };
            var certIdElement = messageXml.Element("CertificateId");
            if (certIdElement == null) throw new ApplicationException("AuthenticationMessage XML is not valid [CertificateId] node is missing.");
            var certIdValue = certIdElement.Value.Trim();
            if (certIdValue.Length == 0) throw new ApplicationException("AuthenticationMessage XML is not valid [CertificateId] node is empty.");
            try
            {
                // A malformed value comes out as an ApplicationException, and the parse exception
                // is not kept as its inner exception.
                result.CertificateId = Guid.Parse(certIdValue);
            }
            catch
            {
                throw new ApplicationException("AuthenticationMessage XML is not valid [CertificateId] node is invalid.");
            }

            var expiryDateElement = messageXml.Element("ExpiryDate");
            if (expiryDateElement == null) throw new ApplicationException("AuthenticationMessage XML is not valid [ExpiryDate] node is missing.");
            var expiryDateValue = expiryDateElement.Value.Trim();
            if (expiryDateValue.Length == 0) throw new ApplicationException("AuthenticationMessage XML is not valid [ExpiryDate] node is empty.");
            try
            {
                // Reverses SerializeToXml: the invariant text is parsed, marked as UTC and
                // converted to local time.
                result.ExpiryDate = DateTime.SpecifyKind(DateTime.Parse(expiryDateValue, CultureInfo.InvariantCulture), DateTimeKind.Utc).ToLocalTime();
            }
            catch
            {
                throw new ApplicationException("AuthenticationMessage XML is not valid [ExpiryDate] node is invalid.");
            }

            return result;
        }

        public static void VerifySignature(string message, string publicXmlSignatureKey)
        {
            var messageXmlDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text before any signature check runs.
            messageXmlDoc.LoadXml(message);
            if (!AsymmetricCryptRsa.VerifyXmlDocument(messageXmlDoc, publicXmlSignatureKey)) throw new ApplicationException("AuthenticationMessage is modified and not valid.");
        }
    }
}
