using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Foundry.Shared.Extensions;

namespace Foundry.Shared.Crypt
{
    /// <summary>
    /// Implements asymmetric encryption and decryption using the <see cref="RSACryptoServiceProvider"/> cryptographic service provider (CSP).
    /// </summary>
    public sealed class AsymmetricCryptRsa : IDisposable
    {
        /// <summary>
        /// Gets or sets the RSA public XML key.
        /// </summary>
        /// <value>
        /// Public XML key.
        /// </value>
        public string PublicXmlKey { get; set; }

        /// <summary>
        /// Gets or sets the RSA private XML key.
        /// </summary>
        /// <value>
        /// Private XML key.
        /// </value>
        public string PrivateXmlKey { get; set; }

        /// <summary>
        /// Gets or sets the key bit size.
        /// </summary>
        /// <value>
        /// The key bit size.
        /// </value>
        public int KeyBitSize { get; set; } = 2048;

        /// <summary>
        /// Gets or sets the hash algorithm.
        /// </summary>
        /// <value>
        /// The hash algorithm.
        /// </value>
        public HashAlgorithm HashAlgorithm { get; set; } = new SHA1CryptoServiceProvider();

        /// <summary>
        /// Gets or sets the hash algorithm object identifier (OID).
        /// </summary>
        /// <value>
        /// The hash algorithm object identifier (OID).
        /// </value>
        public string HashAlgorithmOID { get; set; } = CryptoConfig.MapNameToOID("SHA1");

        /// <summary>
        /// Initializes the <see cref="AsymmetricCryptRsa"/> class.
        /// </summary>
        static AsymmetricCryptRsa()
        {
            // Set machine store flag
            RSACryptoServiceProvider.UseMachineKeyStore = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsymmetricCryptRsa"/> class.
        /// </summary>
        /// <param name="publicXmlKey">The RSA public XML key.</param>
        /// <param name="privateXmlKey">The RSA private XML key.</param>
        public AsymmetricCryptRsa(string publicXmlKey, string privateXmlKey)
        {
            // Keys are stored as given. Emptiness is checked only by the operation that needs that
            // key, so the static helpers pass string.Empty for the key they do not use.
            PublicXmlKey = publicXmlKey;
            PrivateXmlKey = privateXmlKey;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="AsymmetricCryptRsa"/> instance.
        /// </summary>
        public void Dispose()
        {
            // Only the hash algorithm is held between calls; each RSA provider is disposed inside
            // its own method.
            HashAlgorithm.Clear();
        }

        /// <summary>
        /// Creates new RSA public-private key pair using XML format.
        /// </summary>
        /// <returns>New RSA key pair.</returns>
        public RsaXmlKeyPair CreateNewXmlKeyPair()
        {
            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                // Both strings come from the same generated key, so they form a matching pair. The
                // public string leaves P, Q, DP, DQ, InverseQ and D empty.
                return new RsaXmlKeyPair(rsa.ToXmlStringTemp(false), rsa.ToXmlStringTemp(true));
            }
        }

        /// <summary>
        /// Asymmetric encryption.
        /// </summary>
        /// <param name="data">Input data.</param>
        /// <returns>Encrypted result.</returns>
        /// <exception cref="ValidationException">Thrown when <see cref="PublicXmlKey"/> is empty.</exception>
        public string Encrypt(string data)
        {
            if (PublicXmlKey.Length == 0)
                throw new ValidationException("Public XML Key can not be empty.");

            // Every call creates a new provider. Importing the XML key replaces the key created
            // from KeyBitSize, so the imported modulus decides the key size.
            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                rsa.FromXmlStringTemp(PublicXmlKey);

                // false selects PKCS#1 v1.5 padding, which caps the plaintext at key bytes minus
                // 11. For a 2048-bit key that is 256 - 11 = 245 bytes of UTF-8.
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(data), false));
            }
        }

        /// <summary>
        /// Asymmetric decryption.
        /// </summary>
        /// <param name="data">Input data.</param>
        /// <returns>Decrypted result.</returns>
        /// <exception cref="ValidationException">Thrown when <see cref="PrivateXmlKey"/> is empty.</exception>
        public string Decrypt(string data)
        {
            if (PrivateXmlKey.Length == 0)
                throw new ValidationException("Private XML Key can not be empty.");

            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                rsa.FromXmlStringTemp(PrivateXmlKey);

                // The padding flag must match the one Encrypt uses, and the input must be the
                // Base64 that Encrypt returns.
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(data), false));
            }
        }

        /// <summary>
        /// Computes the hash from input <paramref name="data" /> and then signs the resulting hash.
        /// </summary>
        /// <param name="data">Input data.</param>
        /// <returns>Hash signature.</returns>
        /// <exception cref="ValidationException">Thrown when <see cref="PrivateXmlKey"/> is empty.</exception>
        public string SignData(string data)
        {
            if (PrivateXmlKey.Length == 0)
                throw new ValidationException("Private XML Key can not be empty.");

            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                rsa.FromXmlStringTemp(PrivateXmlKey);

                // The data is hashed with the HashAlgorithm instance, so VerifyData must use the
                // same algorithm.
                return Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(data), HashAlgorithm));
            }
        }

        /// <summary>
        /// Computes the hash from input <paramref name="data" /> and then verifies it using the specified <paramref name="sign" />.
        /// </summary>
        /// <param name="data">Input data.</param>
        /// <param name="sign">Signature.</param>
        /// <returns>
        /// <c>true</c> if the signature is valid; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ValidationException">Thrown when <see cref="PublicXmlKey"/> is empty.</exception>
        public bool VerifyData(string data, string sign)
        {
            if (PublicXmlKey.Length == 0)
                throw new ValidationException("Public XML Key can not be empty.");

            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                rsa.FromXmlStringTemp(PublicXmlKey);

                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), HashAlgorithm, Convert.FromBase64String(sign));
            }
        }

        /// <summary>
        /// Signs the hash value.
        /// </summary>
        /// <param name="hash">The hash.</param>
        /// <returns>Return hash signature.</returns>
        /// <exception cref="ValidationException">Thrown when <see cref="PrivateXmlKey"/> is empty.</exception>
        public string SignHash(string hash)
        {
            if (PrivateXmlKey.Length == 0)
                throw new ValidationException("Private XML Key can not be empty.");

            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                rsa.FromXmlStringTemp(PrivateXmlKey);

                // The input is the Base64 of a digest that has already been computed. Its length
                // must suit HashAlgorithmOID: 20 bytes for the SHA1 default.
                return Convert.ToBase64String(rsa.SignHash(Convert.FromBase64String(hash), HashAlgorithmOID));
            }
        }

        /// <summary>
        /// Verifies the hash value.
        /// </summary>
        /// <param name="hash">The hash.</param>
        /// <param name="sign">Signature.</param>
        /// <returns>
        /// <c>true</c> if the signature is valid; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ValidationException">Thrown when <see cref="PublicXmlKey"/> is empty.</exception>
        public bool VerifyHash(string hash, string sign)
        {
            if (PublicXmlKey.Length == 0)
                throw new ValidationException("Public XML Key can not be empty.");

            using (var rsa = new RSACryptoServiceProvider(KeyBitSize))
            {
                // Only this method wraps an unparsable key in ValidationException; the other
                // methods let the parse exception propagate.
                try
                {
                    rsa.FromXmlStringTemp(PublicXmlKey);
                }
                catch (Exception ex)
                {
                    throw new ValidationException("Public XML key is invalid.", ex);
                }

                // A hash or sign value that is not valid Base64 throws FormatException rather than
                // returning false.
                return rsa.VerifyHash(Convert.FromBase64String(hash), HashAlgorithmOID, Convert.FromBase64String(sign));
            }
        }

        /// <summary>
        /// Signs the XML cryptographic data with the specified private key.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="privateKey">The RSA private key in XML format.</param>
        /// <returns>Signed XML document.</returns>
        public static XmlDocument SignXmlDocument(XmlDocument doc, string privateKey)
        {
            // Signing needs only the private key, so the public key is left empty.
            using (var rsa = new AsymmetricCryptRsa(string.Empty, privateKey))
            {
                // The hash excludes any existing signature attribute, so re-signing an already
                // signed document gives the same hash.
                var hash = rsa.SignHash(GetXmlDocumentHash(doc));
                // The document is changed in place; the returned reference is the same instance as
                // doc.
                SaveHashSignature2XmlDocument(doc, hash);
                return doc;
            }
        }

        public static string SignXmlDocumentString(string xml, string privateKey)
        {
            var doc = new XmlDocument();
            // With no resolver, loading does not fetch external resources referenced by the XML.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            doc = SignXmlDocument(doc, privateKey);

            return CoreUtils.Xml2String(doc);
        }

        /// <summary>
        /// Verifies the XML cryptographic data with the specified public key.
        /// </summary>
        /// <param name="doc">The signed XML document.</param>
        /// <param name="publicKey">The RSA public key in XML format.</param>
        /// <returns>Verfication result.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the XML document <paramref name="doc" /> is <c>null</c>.</exception>
        /// <exception cref="XmlException">Thrown when XML document <paramref name="doc" /> does not have proper root element.</exception>
        public static bool VerifyXmlDocument(XmlDocument doc, string publicKey)
        {
            if (doc == null) throw new ArgumentNullException("doc");

            // The root is the first element child, so the XML declaration, comments and processing
            // instructions are skipped.
            var root = doc.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.NodeType == XmlNodeType.Element);

            if (root == null) throw new XmlException("Can not find XML root node.");

            var attr = root.Attributes != null ? root.Attributes["signature"] : null;

            // A document without a signature attribute counts as unverified rather than raising an
            // error.
            if (attr == null)
                return false;

            // The hash is recomputed the same way as at signing time, with the signature attribute
            // left out.
            var hash = GetXmlDocumentHash(doc);

            using (var rsa = new AsymmetricCryptRsa(publicKey, string.Empty))
            {
                return rsa.VerifyHash(hash, attr.Value);
            }
        }

        public static bool VerifyXmlDocumentString(string xml, string publicKey)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            return VerifyXmlDocument(doc, publicKey);
        }

        /// <summary>
        /// Gets the hash value for the specified XML cryptographic data.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        /// <returns>Hash value.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the XML document <paramref name="doc" /> is <c>null</c>.</exception>
        /// <exception cref="XmlException">Thrown when XML document <paramref name="doc" /> does not have proper root element.</exception>
        public static string GetXmlDocumentHash(XmlDocument doc)
        {
            if (doc == null) throw new ArgumentNullException("doc");

            var root = doc.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.NodeType == XmlNodeType.Element);

            if (root == null) throw new XmlException("Can not find XML root node.");

            var attr = root.Attributes != null ? root.Attributes["signature"] : null;
            string xml;

            // The signature is removed only while the document is serialized, then put back.
            // Append moves it to the end of the attribute list. Because hashing excludes it, that
            // position change does not alter later hashes.
            if (attr != null)
            {
                root.Attributes.Remove(attr);
                xml = CoreUtils.Xml2String(doc);
                root.Attributes.Append(attr);
            }
            else
            {
                xml = CoreUtils.Xml2String(doc);
            }

            // Line endings are normalized to CRLF so LF, CR and CRLF texts hash alike. Collapsing
            // CRLF to LF first stops "\r\n" from turning into "\n\n" and then "\r\n\r\n".
            xml = xml.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");

            // The instance is used only for its default hash algorithm. Each instance creates its
            // own, and Dispose clears it.
            using (var rsa = new AsymmetricCryptRsa(string.Empty, string.Empty))
            {
                var hash = rsa.HashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(xml));

                return Convert.ToBase64String(hash);
            }
        }

        public static string GetXmlDocumentStringHash(string xml)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            return GetXmlDocumentHash(doc);
        }

        /// <summary>
        /// Saves the hash signature to XML document.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="hashSignature">The hash signature.</param>
        /// <returns>Updated XML document</returns>
        /// <exception cref="ArgumentNullException">Thrown when the XML document <paramref name="doc" /> is <c>null</c>.</exception>
        /// <exception cref="XmlException">Thrown when XML document <paramref name="doc" /> does not have proper root element.</exception>
        public static XmlDocument SaveHashSignature2XmlDocument(XmlDocument doc, string hashSignature)
        {
            if (doc == null) throw new ArgumentNullException("doc");

            var root = doc.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.NodeType == XmlNodeType.Element);

            if (root == null) throw new XmlException("Can not find XML root node.");

            var attr = root.Attributes != null ? root.Attributes["signature"] : null;

            // An existing signature is overwritten, so signing twice leaves one attribute.
            if (attr != null)
            {
                attr.Value = hashSignature;
            }
            else
            {
                attr = doc.CreateAttribute("signature");
                attr.Value = hashSignature;
                root.Attributes?.Append(attr);
            }

            return doc;
        }

        /// <summary>
        /// String overload: parses the XML without a resolver and returns the serialized result.
        /// </summary>
        public static string SaveHashSignature2XmlDocument(string xml, string hashSignature)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            doc = SaveHashSignature2XmlDocument(doc, hashSignature);

            return CoreUtils.Xml2String(doc);
        }
    }
}
