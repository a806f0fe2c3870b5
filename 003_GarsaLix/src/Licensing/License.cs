/*
 * Reads a license XML file and marks it valid only when the RSA signature in its key element
 * verifies, using SHA1, against the UTF-8 text of the product element followed by the customer
 * element, checked with the embedded public key. FromFile is the public way to load one: it
 * constructs the license and calls Load, which records a missing file, an I/O failure or malformed
 * XML as the invalid reason instead of throwing. The static Unregistered instance has an empty
 * path and is never valid, and every feature flag simply mirrors IsKeyValid.
 */
using System;
using System.IO;
using System.Diagnostics.Contracts;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace GarsaLix.Licensing {
    public class License {
        private static License _Unregistered = new License(String.Empty, "Unregistered");
        private string _licenseFilename;
        private bool _isKeyValid;
        private string _CustomerInfo;
        private Exception _InvalidReason;
        public static License Unregistered { get { return _Unregistered; } }

        private byte[] publicKey = { 0x00 /* placeholder: RSA public key CSP blob */ };

        private License(string path, string customerInfo) { _licenseFilename = path; _CustomerInfo = customerInfo; }

        private License(string path) {
            _licenseFilename = path;
        }

        private void Load() {

            XmlDocument doc = new XmlDocument();
            // With no resolver the parser fetches no external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            try {
                if (!File.Exists(_licenseFilename)) {
                    _InvalidReason = new FileNotFoundException();
                    _isKeyValid = false;
                    return;
                }
                doc.Load(_licenseFilename);

                byte[] signatureData = GetSignatureData(doc);
                byte[] signature = GetSignature(doc);

                _isKeyValid = VerifyKey(signatureData, signature);
                _CustomerInfo = GetCustomerInfo(doc);
            }
            catch (IOException ex) {
                _InvalidReason = ex;
                _isKeyValid = false;
            }
            catch (XmlException) {
                // On malformed XML the validity flag keeps its default of false and the customer
                // info stays null.
                doc.RemoveAll();
                _InvalidReason = new LicenseException("It appears your license key is corrupt. Please re-download your license key and try again. If the problem persists please contact support@licensing.example.");
            }
        }

        /// <summary>
        /// The InnerText of the first product element and the first customer element are joined
        /// with no separator and encoded as UTF-8; the customer InnerText concatenates the text of
        /// all its child elements.
        /// </summary>
        private static byte[] GetSignatureData(XmlDocument xmlDoc) {
            Contract.Requires<ArgumentNullException>(xmlDoc != null);
            StringBuilder strBuilder = new StringBuilder();

            XmlNodeList productTag = xmlDoc.GetElementsByTagName("product");
            XmlNode productNode = productTag.Item(0);
            strBuilder.Append(productNode.InnerText);

            XmlNodeList customerTag = xmlDoc.GetElementsByTagName("customer");
            XmlNode customerNode = customerTag.Item(0);
            strBuilder.Append(customerNode.InnerText);

            byte[] bytes = Encoding.UTF8.GetBytes(strBuilder.ToString());

            return bytes;
        }

        private static byte[] GetSignature(XmlDocument xmlDoc) {
            XmlNodeList signatureTag = xmlDoc.GetElementsByTagName("key");
            XmlNode signatureNode = signatureTag.Item(0);

            byte[] signature = Convert.FromBase64String(signatureNode.InnerText);
            return signature;
        }

        private bool VerifyKey(byte[] signatureData, byte[] signature) {
            using (RSACryptoServiceProvider rsaVerify = new RSACryptoServiceProvider()) {

                rsaVerify.ImportCspBlob(publicKey);
                // The hash name must match the one used to sign the key element, and any change to
                // the text of these elements, even whitespace, makes verification fail.
                bool correct = rsaVerify.VerifyData(signatureData, "SHA1", signature);
                return correct;
            }
        }

        /// <summary>
        /// Each child of the first customer element contributes its text on its own line, so a
        /// customer with two children yields two lines, each ending in a newline.
        /// </summary>
        private static string GetCustomerInfo(XmlDocument xmlDoc) {
            StringBuilder strBuilder;

            if (xmlDoc.HasChildNodes) {
                XmlNodeList customerTag, customerNodeList;
                XmlNode customerNode;

                customerTag = xmlDoc.GetElementsByTagName("customer");
                customerNode = customerTag.Item(0);

                customerNodeList = customerNode.ChildNodes;

                strBuilder = new StringBuilder();

                foreach (XmlNode node in customerNodeList) {
                    strBuilder.AppendLine(node.InnerText);
                }

                return strBuilder.ToString();
            }
            else
                return String.Empty;
        }

        public static License FromFile(string path) {
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(path), "!String.IsNullOrEmpty(path)");

            License license = new License(path);
            license.Load();

            return license;
        }

        public string LicenseFilename { get { return _licenseFilename; } }
		public bool IsRegistered { get { return IsKeyValid; } }
        public bool IsKeyValid { get { return _isKeyValid; } }
        public string CustomerInfo { get { return _CustomerInfo; } }

		// Feature enablement
		public bool IsRealMoneyAllowed { get { return IsKeyValid; } }
		public bool ShowTurnHandTypeProbabilities { get { return IsKeyValid; } }
		public bool ShowTurnCardRatings { get { return IsKeyValid; } }

    }

}
