using System;
using System.Linq;
using System.Web;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Web.Security;
using WebConfig;

namespace Utils
{
    /// <summary>
    /// Contains important methods for performing encryption and permits creating hashed passwords for members in the database.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Gets a random text string given a positive integer.
        /// </summary>
        /// <param name="maxLength"></param>
        /// <returns>String</returns>
        public static string GetRandomText(int maxLength)
        {
            // Draws one byte at a time from the shared generator. Bytes at or above limit are
            // rejected so that each of the 36 characters is equally likely.
            StringBuilder builder = new StringBuilder();
            string source = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            byte[] buffer = new byte[1];
            // limit is 256 - (256 % 36) = 252. Bytes 252 to 255 are redrawn; otherwise A to D
            // would come up slightly more often.
            int limit = 256 - (256 % source.Length);
            // maxLength is the exact length produced; zero or negative gives an empty string.
            for (int i = 0; i < maxLength; i++)
            {
                do
                {
                    random.GetBytes(buffer);
                }
                while (buffer[0] >= limit);
                builder.Append(source[buffer[0] % source.Length]);
            }
            return builder.ToString();
        }
        /// <summary>
        /// Encrypts a string using AES encryption. If its encrypted, the application uses this instead of the ROT13 encryption. Use the Encrypt() / Decrypt() methods as accessors.
        /// </summary>
        /// <param name="plainText"></param>
        /// <param name="passPhrase"></param>
        /// <param name="saltValue"></param>
        /// <param name="hashAlgorithm"></param>
        /// <param name="passwordIterations"></param>
        /// <param name="initVector"></param>
        /// <param name="keySize"></param>
        /// <returns></returns>
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // The IV is the ASCII bytes of initVector. It must be 16 bytes to match
            // RijndaelManaged's default 128-bit block size.
            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);

            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            // Decrypt must use the same passPhrase, salt, hash name and iteration count, or it
            // derives a different key.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // keySize is in bits, so 256 gives a 32-byte key.
            byte[] keyBytes = password.GetBytes(keySize / 8);

            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            MemoryStream memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock writes the padded last block. Without it the last block would be
            // missing from the ciphertext.
            cryptoStream.FlushFinalBlock();

            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            // Only the ciphertext is encoded; the IV is not included, so Decrypt needs the same
            // initVector.
            return Convert.ToBase64String(cipherTextBytes);

        }

        /// <summary>
        /// Decrypts a string using AES encryption. Use the Encrypt() / Decrypt()  methods to access this function. 
        /// </summary>
        /// <param name="cipherText"></param>
        /// <param name="passPhrase"></param>
        /// <param name="saltValue"></param>
        /// <param name="hashAlgorithm"></param>
        /// <param name="passwordIterations"></param>
        /// <param name="initVector"></param>
        /// <param name="keySize"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Any failure, such as bad Base64, a wrong key or bad padding, returns an empty
            // string. Callers cannot tell that apart from an encrypted empty string.
            try
            {
                byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
                byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);

                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

                PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

                byte[] keyBytes = password.GetBytes(keySize / 8);

                var symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
                var memoryStream = new MemoryStream(cipherTextBytes);
                var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

                // With padding the plaintext is never longer than the ciphertext, so this buffer
                // is large enough. The real length is decryptedByteCount.
                byte[] plainTextBytes = new byte[cipherTextBytes.Length];

                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                memoryStream.Close();
                cryptoStream.Close();


                return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Encrypts a string using AES encryption.
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        public static string Encrypt(string plainText)
        {


            // These arguments must stay identical to those in Decrypt(string), or stored
            // ciphertext can no longer be read. The passphrase and salt settings are written by
            // the installer.
            return Encrypt(plainText, AppSettings.GetSetting("EncryptionPassPhrase"), AppSettings.GetSetting("EncryptionSaltKey"), "SHA1", 2, "1234567890123456", 256);

        }
        /// <summary>
        /// Decrypts a string using AES encryption.
        /// </summary>
        /// <param name="cipherText"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherText)
        {

            // Mirrors Encrypt(string) and returns an empty string on any failure.
            return Decrypt(cipherText, AppSettings.GetSetting("EncryptionPassPhrase"), AppSettings.GetSetting("EncryptionSaltKey"), "SHA1", 2, "1234567890123456", 256);
        }

        /// <summary>
        /// Gets a MD5 string for a given string. Used for password hashing to securely store them in the database.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string GetMD5(string text)
        {
            // Returns the MD5 hash as uppercase hexadecimal. Equal input always gives equal
            // output, so stored values compare directly.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(text, "md5");
        }

        /// <summary>
        /// Gets a ROT13-encrypted string. Only a-z and A-Z characters are rotated; all other characters are left unchanged. This is the legacy encryption present in ZAdmin. AES encryption is used for new text fields. RoT-13 is still present to support existing protected pages and login passwords.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SimpleRot13(string value)
        {
            char[] charValue = value.ToCharArray();
            for (int i = 0; i < charValue.Length; i++)
            {

                int b = charValue[i];
                // Letters a to m move forward 13 and n to z move back 13, so applying the method
                // twice restores the input. For example 'a' becomes 'n' and 'z' becomes 'm'.
                if (b >= 'a' && b <= 'z')
                {
                    if (b > 'm')
                    {
                        b -= 13;
                    }
                    else
                    {
                        b += 13;
                    }
                }
                else if (b >= 'A' && b <= 'Z')
                {
                    if (b > 'M')
                    {
                        b -= 13;
                    }
                    else
                    {
                        b += 13;
                    }
                }

                charValue[i] = (char)b;
            }


            return new string(charValue);
        }
        /// <summary>
        /// One shared generator is used by every GetRandomText call.
        /// </summary>
        private static RandomNumberGenerator random = RandomNumberGenerator.Create();
    }
}
