namespace Foundry.Shared.Crypt
{
    /// <summary>
    /// RSA key pair in XML format.
    /// </summary>
    public class RsaXmlKeyPair
    {
        /// <summary>
        /// Gets the public key in XML format.
        /// </summary>
        public string PublicXmlKey { get; }

        /// <summary>
        /// Gets the private key in XML format.
        /// </summary>
        public string PrivateXmlKey { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RsaXmlKeyPair"/> class.
        /// </summary>
        /// <param name="publicXmlKey">The public XML key.</param>
        /// <param name="privateXmlKey">The private XML key.</param>
        public RsaXmlKeyPair(string publicXmlKey, string privateXmlKey)
        {
            // The strings are stored as given. Nothing checks that they form a pair, although
            // CreateNewXmlKeyPair fills both from one key.
            PublicXmlKey = publicXmlKey;
            PrivateXmlKey = privateXmlKey;
        }
    }
}
