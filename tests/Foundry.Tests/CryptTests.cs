/*
 * Tests the crypt helpers by asserting their observable results: RSA key-pair creation and XML key
 * import and export, RSA encryption and data or hash signing, signing and hashing of whole XML
 * documents, AES encryption of strings and bytes, and SHA-1 hashing. One RSA key pair is created
 * once as a static field and shared by the tests that need real keys. The other tests build their
 * own keys or none at all.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Foundry.Shared.Crypt;
using Foundry.Shared.Extensions;
using Xunit;

namespace Foundry.Tests
{
    public class CryptTests
    {
        /// <summary>
        /// This is created once when the class is first used and then shared by every test. An
        /// instance with empty keys is enough to create a pair, even though the same kind of
        /// empty-key instance refuses every other operation in EmptyOrInvalidKeyIsRefused.
        /// </summary>
        private static readonly RsaXmlKeyPair Keys = new AsymmetricCryptRsa(string.Empty, string.Empty).CreateNewXmlKeyPair();

        [Fact]
        public void RsaKeyPairEncryptsAndSigns()
        {
            using (var key = RSA.Create())
            {
                // Loading only the public half is enough to read the key size, and the created
                // pair is expected to be 2048 bits.
                key.FromXmlStringTemp(Keys.PublicXmlKey);
                Assert.Equal(2048, key.KeySize);
            }

            using (var rsa = new AsymmetricCryptRsa(Keys.PublicXmlKey, Keys.PrivateXmlKey))
            {
                var encrypted = rsa.Encrypt("secret");
                // The ciphertext must differ from the plain text and must round-trip through the
                // same instance, which holds both keys.
                Assert.NotEqual("secret", encrypted);
                Assert.Equal("secret", rsa.Decrypt(encrypted));

                var signature = rsa.SignData("data");
                Assert.True(rsa.VerifyData("data", signature));
                // Changing one character of the data is enough to make verification fail.
                Assert.False(rsa.VerifyData("date", signature));

                // SignHash takes the base64 SHA-1 digest of the UTF-8 bytes. Its signature equals
                // SignData's only if SignData hashes the same bytes with SHA-1 and signing gives
                // the same result for the same digest.
                var hash = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes("data")));
                var hashSignature = rsa.SignHash(hash);
                Assert.Equal(signature, hashSignature);
                Assert.True(rsa.VerifyHash(hash, hashSignature));
                Assert.False(rsa.VerifyHash(Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes("date"))), hashSignature));
            }
        }

        [Fact]
        public void EmptyOrInvalidKeyIsRefused()
        {
            // With no key loaded, each of the six operations throws ValidationException rather
            // than a cryptographic error.
            using (var noKeys = new AsymmetricCryptRsa(string.Empty, string.Empty))
            {
                Assert.Throws<ValidationException>(() => noKeys.Encrypt("x"));
                Assert.Throws<ValidationException>(() => noKeys.Decrypt("x"));
                Assert.Throws<ValidationException>(() => noKeys.SignData("x"));
                Assert.Throws<ValidationException>(() => noKeys.VerifyData("x", "x"));
                Assert.Throws<ValidationException>(() => noKeys.SignHash("x"));
                Assert.Throws<ValidationException>(() => noKeys.VerifyHash("x", "x"));
            }

            // XML with the wrong root element is also refused with ValidationException here.
            // FromXmlStringTemp, called directly, throws a plain Exception instead (see
            // RsaXmlKeysExportAndImport).
            using (var badKey = new AsymmetricCryptRsa("<Other />", string.Empty))
            {
                Assert.Throws<ValidationException>(() => badKey.VerifyHash("x", "x"));
            }
        }

        [Fact]
        public void XmlDocumentSignatureDetectsChanges()
        {
            var signed = AsymmetricCryptRsa.SignXmlDocumentString("<licence><user>ann</user></licence>", Keys.PrivateXmlKey);

            // The signature is stored inside the document as a signature attribute.
            Assert.Contains("signature=", signed);
            Assert.True(AsymmetricCryptRsa.VerifyXmlDocumentString(signed, Keys.PublicXmlKey));
            Assert.False(AsymmetricCryptRsa.VerifyXmlDocumentString(signed.Replace("ann", "bob"), Keys.PublicXmlKey));
            // A document with no signature fails verification with false rather than throwing.
            Assert.False(AsymmetricCryptRsa.VerifyXmlDocumentString("<licence><user>ann</user></licence>", Keys.PublicXmlKey));

            // The document hash leaves out the signature attribute. The unsigned, signed and
            // re-signed texts therefore all hash alike, even when the attribute holds arbitrary
            // text such as "changed".
            var hash = AsymmetricCryptRsa.GetXmlDocumentStringHash("<licence><user>ann</user></licence>");
            Assert.Equal(hash, AsymmetricCryptRsa.GetXmlDocumentStringHash(signed));
            var resigned = AsymmetricCryptRsa.SaveHashSignature2XmlDocument(signed, "changed");
            Assert.Contains("signature=\"changed\"", resigned);
            Assert.Equal(hash, AsymmetricCryptRsa.GetXmlDocumentStringHash(resigned));

            // A null document throws ArgumentNullException, and an empty XmlDocument with no root
            // throws XmlException.
            Assert.Throws<ArgumentNullException>(() => AsymmetricCryptRsa.VerifyXmlDocument(null, Keys.PublicXmlKey));
            Assert.Throws<XmlException>(() => AsymmetricCryptRsa.GetXmlDocumentHash(new XmlDocument()));
        }

        [Fact]
        public void RsaXmlKeysExportAndImport()
        {
            // The 1024-bit source differs from the 2048-bit shared pair, so the copy must take its
            // size from the imported XML.
            using (var source = RSA.Create(1024))
            using (var copy = RSA.Create())
            {
                // Passing true exports the private parts, and the private exponent D must survive
                // the round trip.
                copy.FromXmlStringTemp(source.ToXmlStringTemp(true));
                Assert.Equal(source.ExportParameters(true).D, copy.ExportParameters(true).D);

                var publicXml = source.ToXmlStringTemp(false);
                // A public-only export still writes an empty D element, and importing it must be
                // accepted.
                Assert.Contains("<D></D>", publicXml);
                copy.FromXmlStringTemp(publicXml);
                Assert.Equal(source.ExportParameters(false).Modulus, copy.ExportParameters(false).Modulus);

                // Assert.Throws matches the exact type, so an unknown root must throw the base
                // Exception with this message.
                var ex = Assert.Throws<Exception>(() => copy.FromXmlStringTemp("<Other />"));
                Assert.Equal("Invalid XML RSA key.", ex.Message);
            }
        }

        [Fact]
        public void AesEncryptsStringsAndBytesWithKeyAndIv()
        {
            var key = SymmetricCrypt.CreateNewKey();
            var iv = SymmetricCrypt.CreateNewIV();
            // Keys are 32 bytes and IVs 16 bytes, both passed as base64 text.
            Assert.Equal(32, Convert.FromBase64String(key).Length);
            Assert.Equal(16, Convert.FromBase64String(iv).Length);

            var encrypted = SymmetricCrypt.Encrypt("secret text", key, iv);
            // The same text and key under a fresh IV must give different ciphertext.
            Assert.NotEqual(encrypted, SymmetricCrypt.Encrypt("secret text", key, SymmetricCrypt.CreateNewIV()));
            Assert.Equal("secret text", SymmetricCrypt.Decrypt(encrypted, key, iv));

            var bytes = new byte[] { 0, 1, 2, 250 };
            // The byte overloads round-trip the bytes, including 0 and 250.
            Assert.Equal(bytes, SymmetricCrypt.Decrypt(SymmetricCrypt.Encrypt(bytes, key, iv), key, iv));
            // The casts select the byte[] overloads, which reject null with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => SymmetricCrypt.Encrypt((byte[])null, key, iv));
            Assert.Throws<ArgumentNullException>(() => SymmetricCrypt.Decrypt((byte[])null, key, iv));
        }

        [Fact]
        public void HashIsSha1()
        {
            // The string overload returns the base64 digest of the UTF-8 text, and the byte
            // overload returns the same digest as raw bytes.
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", HashCrypt.ComputeHash("abc"));
            Assert.Equal(Convert.FromBase64String("qZk+NkcGgWq6PiVxeFDCbJzQ2J0="), HashCrypt.ComputeHash(Encoding.UTF8.GetBytes("abc")));
        }
    }
}
