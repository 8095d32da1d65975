/*
 * Keeps a backup password as Base64 text of AES ciphertext, using the key and IV held in the two
 * constants. SetEncryptedPassword encrypts clear text through a CryptoStream into
 * CryptedBackupPassword, and GetDecryptedPassword reverses it, so the stored value must come from
 * the setter.
 */
using System.IO;
using System.Security.Cryptography;

namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// Backup settings.
    /// </summary>
    public class ScheduledBackupSettings : ScheduledSettingsBase
    {
        /// <summary>
        /// Both constants are Base64-decoded anew on every call to build the AES key and IV.
        /// </summary>
        private const string _key = "clUwkgDDNSGwavWN+s8Dp+ZWl92u6db8VpwTnaBIZUc=";
        private const string _iv = "h/u7YqZAnVw5Lmn943iqXg==";

        public string CryptedBackupPassword { get; set; }

        /// <summary>
        /// <inheritdoc cref="ScheduledSettingsBase()"/>
        /// </summary>
        public ScheduledBackupSettings()
        {
        }

        public string GetDecryptedPassword()
        {
            // An empty or whitespace value yields an empty password, matching what the setter
            // stores for blank input.
            if (string.IsNullOrWhiteSpace(CryptedBackupPassword))
            {
                return string.Empty;
            }

            using var aes = Aes.Create();
            aes.Key = System.Convert.FromBase64String(_key);
            aes.IV = System.Convert.FromBase64String(_iv);

            ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

            // A value that is not valid Base64 makes FromBase64String throw a FormatException
            // here.
            using var msDecrypt = new MemoryStream(System.Convert.FromBase64String(CryptedBackupPassword));
            using var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
            using StreamReader srDecrypt = new StreamReader(csDecrypt);
            return srDecrypt.ReadToEnd();
        }

        public void SetEncryptedPassword(string clearPassword)
        {
            // Whitespace-only passwords are stored as empty, so they read back as an empty string.
            if (string.IsNullOrWhiteSpace(clearPassword))
            {
                CryptedBackupPassword = string.Empty;
                return;
            }

            using var aes = Aes.Create();
            aes.Key = System.Convert.FromBase64String(_key);
            aes.IV = System.Convert.FromBase64String(_iv);

            ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

            using var msEncrypt = new MemoryStream();
            using var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            // Disposing the writer flushes and finishes the CryptoStream, writing the final padded
            // block before ToArray runs.
            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
            {
                swEncrypt.Write(clearPassword);
            }

            CryptedBackupPassword = System.Convert.ToBase64String(msEncrypt.ToArray());
        }
    }
}
