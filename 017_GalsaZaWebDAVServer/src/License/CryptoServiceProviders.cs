using System.Security.Cryptography;

namespace GalsaZa.WebDAV.Server.License
{
    /// <summary>
    /// RSA signature check under the name the licence validator uses; the framework RSA class does the work.
    /// </summary>
    internal class mRSACryptoServiceProvider
    {
        private readonly RSA rsa = RSA.Create();

        public void ImportParameters(RSAParameters parameters)
        {
            rsa.ImportParameters(parameters);
        }

        public bool VerifyData(byte[] buffer, mSHA1CryptoServiceProvider halg, byte[] signature)
        {
            return rsa.VerifyHash(halg.ComputeHash(buffer), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        }
    }

    /// <summary>
    /// SHA-1 hash under the name the licence validator uses; the framework SHA1 class does the work.
    /// </summary>
    internal class mSHA1CryptoServiceProvider
    {
        public byte[] ComputeHash(byte[] buffer)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(buffer);
            }
        }
    }
}
