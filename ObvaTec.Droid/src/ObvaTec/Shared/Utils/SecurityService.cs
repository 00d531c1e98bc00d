/*
 * Turns a password into a JSON string that holds AES-256-CBC ciphertext together with the key and
 * IV that produced it, and turns such a string back into the password. Encrypt hashes the password
 * with the salt text and stretches that hash, with a random four-byte salt, into key and IV bytes.
 * It then encrypts the password bytes and serializes all three arrays. Decrypt reads key and IV
 * from the stored JSON, so it needs neither the salt text nor the random salt; input that is not
 * in that shape comes back unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.Security;
using ObvaTec.Common.Utils;
using Newtonsoft.Json;

namespace ObvaTec.Shared.Utils
{
    public class SecurityService: ISecurityService
    {
        private const int HashIterations = 500;

        /// <summary>
        /// PasswordDeriveBytes runs SHA256 for 500 iterations over the password and the UTF-8 salt
        /// text. Its 32 output bytes become a 44-character Base64 string, which Encrypt then uses
        /// as the passphrase for DeriveKeyAndIV.
        /// </summary>
        private string GetHashedPassword(string password, string saltText)
        {
            byte[] saltBytes = Encoding.UTF8.GetBytes(saltText);

            var passwordDeriveBytes = new PasswordDeriveBytes(password, saltBytes, "SHA256", HashIterations);

            var passwordHash = Convert.ToBase64String(passwordDeriveBytes.GetBytes(32));

            return passwordHash;
        }

        /// <summary>
        /// Json.NET writes each byte array as a Base64 string under the short property names a, b
        /// and c.
        /// </summary>
        public class AesEncryptedItem
        {
            [JsonProperty("a")]
            public byte[] Cipher { get; set; }

            [JsonProperty("b")]
            public byte[] Key { get; set; }

            [JsonProperty("c")]
            public byte[] InitialisationVector { get; set; }
        }

        public string Decrypt(string stored)
        {
            // Strings that IsValidJson does not accept for this shape are treated as plain values
            // and returned as they are.
            if (stored.IsValidJson<AesEncryptedItem>())
            {
                var encrypted = JsonConvert.DeserializeObject<AesEncryptedItem>(stored);

                RijndaelManaged rm = new RijndaelManaged
                {
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    KeySize = 256,
                    BlockSize = 128,
                    Key = encrypted.Key,
                    IV = encrypted.InitialisationVector
                };

                var decryptor = rm.CreateDecryptor();
                using (MemoryStream inputStream = new MemoryStream(encrypted.Cipher))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(csDecrypt, Encoding.UTF8))
                        {
                            // Trailing NUL and U+0005 characters are trimmed off the decrypted
                            // text.
                            return sr.ReadToEnd().TrimEnd("\0\u0005".ToCharArray());
                        }
                    }
                }
            }

            return stored;
        }

        public string Encrypt(string password, string saltText)
        {
            var rngCsp = new RNGCryptoServiceProvider();
            var salt = new Byte[4];
            // GetNonZeroBytes fills all four salt bytes with random non-zero values; the salt
            // itself is not kept in the output.
            rngCsp.GetNonZeroBytes(salt);

            var hashedPassword = GetHashedPassword(password, saltText);
            var derivedKey = DeriveKeyAndIV(hashedPassword, salt);

            RijndaelManaged rm = new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                KeySize = 256,
                BlockSize = 128,
                Key = derivedKey.Key,
                IV = derivedKey.InitialisationVector
            };

            var encryptor = rm.CreateEncryptor();

            byte[] keyBytes = Encoding.UTF8.GetBytes(password);
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
            {
                cs.Write(keyBytes, 0, keyBytes.Length);
                // FlushFinalBlock writes the padded last block into ms; reading ms before this
                // would lose the end of the ciphertext.
                cs.FlushFinalBlock();


                return JsonConvert.SerializeObject(
                    new AesEncryptedItem {Cipher = ms.ToArray(), Key = derivedKey.Key, InitialisationVector = derivedKey.InitialisationVector}
                    );
            }
        }

        internal class DerivedKey
        {
            public byte[] Key { get; set; }
            public byte[] InitialisationVector { get; set; }
        }

        /// <summary>
        /// Each round hashes the previous hash followed by the passphrase bytes and the salt, then
        /// appends the 32-byte result. Example: round one yields 32 bytes, still under 48, so round
        /// two runs and brings the total to 64. Bytes 0–31 become the key, bytes 32–47 become the
        /// IV, and the rest is unused.
        /// </summary>
        private DerivedKey DeriveKeyAndIV(string passphrase, byte[] salt)
        {
            System.Collections.Generic.List<byte> concatenatedHashes = new System.Collections.Generic.List<byte>(48);

            byte[] password = Encoding.UTF8.GetBytes(passphrase);
            byte[] currentHash = new byte[0];
            SHA256 hasher = SHA256.Create();
            bool enoughBytesForKey = false;

            while (!enoughBytesForKey)
            {
                int preHashLength = currentHash.Length + password.Length + salt.Length;
                byte[] preHash = new byte[preHashLength];

                System.Buffer.BlockCopy(currentHash, 0, preHash, 0, currentHash.Length);
                System.Buffer.BlockCopy(password, 0, preHash, currentHash.Length, password.Length);
                System.Buffer.BlockCopy(salt, 0, preHash, currentHash.Length + password.Length, salt.Length);

                currentHash = hasher.ComputeHash(preHash);

                concatenatedHashes.AddRange(currentHash);

                if (concatenatedHashes.Count >= 48)
                    enoughBytesForKey = true;
            }

            var derivedKey = new byte[32];
            var initialisationVector = new byte[16];

            concatenatedHashes.CopyTo(0, derivedKey, 0, 32);
            concatenatedHashes.CopyTo(32, initialisationVector, 0, 16);
            hasher.Clear();
            hasher = null;

            return new DerivedKey{Key = derivedKey, InitialisationVector = initialisationVector};
        }
    }
} 
