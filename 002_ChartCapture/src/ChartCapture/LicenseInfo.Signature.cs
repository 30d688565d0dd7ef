using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace ChartCapture
{
    partial class LicenseInfo
    {
        /// <summary>
        /// The key is a Base64 signature of the licence text in the .dat file, made with the
        /// ECDSA P-384 key or the RSA key. A key that is not Base64 goes to CheckLegacyKey. A good
        /// signature fills the fields from the License XML; anything else refuses, including a
        /// platform without ECDSA and a missing or short .dat file.
        /// </summary>
        bool CheckLicenseKeyCore(string licenseKey)
        {
            byte[] signature;
            try
            {
                signature = Convert.FromBase64String(licenseKey);
            }
            catch (FormatException)
            {
                return CheckLegacyKey(licenseKey);
            }
            try
            {
                string license = ReadLicenseFromDataFile();
                byte[] data = Encoding.UTF8.GetBytes(license);
                if (!VerifyEcdsa(data, signature) && !VerifyRsa(data, signature))
                {
                    return false;
                }
                XElement root = XElement.Parse(license);
                if (root.Name != LicenseElement)
                {
                    return false;
                }
                XElement licensee = root.Element(LicenseeElement);
                licenseType = (string)root.Element(TypeElement);
                dateOfIssue = (string)root.Element(DateOfIssueElement);
                validUntil = (string)root.Element(ValidUntilElement);
                licenseeName = (string)licensee?.Element(NameElement);
                licenseeEmail = (string)licensee?.Element(EMailElement);
                extraData = (string)root.Element(ExtraDataElement);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static bool VerifyEcdsa(byte[] data, byte[] signature)
        {
            using (CngKey key = CngKey.Import(Convert.FromBase64String(EcdsaPublicKeyBase64), CngKeyBlobFormat.EccPublicBlob))
            using (ECDsaCng ecdsa = new ECDsaCng(key))
            {
                return ecdsa.VerifyData(data, signature, HashAlgorithmName.SHA384);
            }
        }

        static bool VerifyRsa(byte[] data, byte[] signature)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(RsaPublicKeyXml);
                return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }
    }
}
