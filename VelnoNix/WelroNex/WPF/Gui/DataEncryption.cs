/*
 * Encrypts a string to Base64 text with Rijndael, and decrypts it back, using a key and IV derived
 * from a password by PasswordDeriveBytes. Both methods derive them the same way. The salt is the
 * ASCII digits of the password length; the same deriver then yields 32 key bytes followed by 16 IV
 * bytes. Because of this, the order of the GetBytes calls must match.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace WelroNex.WPF.Gui
{
    public static class DataEncryption
    {
        public static string EncryptString(string InputText, string Password)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            // Text is encoded as UTF-16, and DecryptString decodes with the same encoding.
            byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(InputText);
            // For example, an eight-character password gives the one-byte salt "8".
            byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());

            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);

            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(PlainText, 0, PlainText.Length);
            // FlushFinalBlock writes the padded last block before the buffer is read.
            cryptoStream.FlushFinalBlock();
            byte[] CipherBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            string EncryptedData = Convert.ToBase64String(CipherBytes);
            return EncryptedData;
        }
        public static string DecryptString(string InputText, string Password)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            // Input that is not valid Base64 throws FormatException.
            byte[] EncryptedData = Convert.FromBase64String(InputText);
            byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());

            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);

            ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
            MemoryStream memoryStream = new MemoryStream(EncryptedData);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);
            // The buffer is as long as the ciphertext, and only the DecryptedCount bytes returned
            // by Read are decoded.
            byte[] PlainText = new byte[EncryptedData.Length];
            int DecryptedCount = cryptoStream.Read(PlainText, 0, PlainText.Length);
            memoryStream.Close();
            cryptoStream.Close();
            string DecryptedData = Encoding.Unicode.GetString(PlainText, 0, DecryptedCount);
            return DecryptedData;
        }
    }
}
