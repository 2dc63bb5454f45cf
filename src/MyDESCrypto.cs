/*
 * Encrypts a string by taking its UTF-8 bytes, running them through DES with the given key and the
 * shared Keys array as IV, and returning Base64. Decryption undoes those steps. Both methods catch
 * every exception and return their input unchanged, so a failed call looks like a normal string to
 * the caller.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;


public class MyDESCrypto
	{
		#region DES加密方法
        /// <summary>
        /// Used as the IV in both directions; encryption and decryption must use the same bytes,
        /// and DES needs exactly 8.
        /// </summary>
        private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// The key MyDataControl.readMyataFile passes when it decrypts the data file.
        /// </summary>
        public static string DES_Keys = "CHANGEME";

	    /// <summary>
	    ///  DES加密字符串
	    /// </summary>
	    /// <param name="encryptString">待加密的字符串</param>
	    /// <param name="encryptKey">加密密钥,要求为8位</param>
	    /// <returns>加密成功返回加密后的字符串，失败返回源串</returns>
	    public static string EncryptDES(string encryptString, string encryptKey)
	    {
	        try
	        {
	            // Only the first 8 characters are used. A key shorter than 8 characters makes
	            // Substring throw, and the original text is returned.
	            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
	            byte[] rgbIV = Keys;
	            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
	            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider(); // DES
	            MemoryStream mStream = new MemoryStream();
	            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
	            cStream.Write(inputByteArray, 0, inputByteArray.Length);
	            // Writes the final padded block; without it, the last partial block would be
	            // missing from mStream.
	            cStream.FlushFinalBlock();
	            return Convert.ToBase64String(mStream.ToArray());
	        }
	        catch
	        {
	            return encryptString;
	        }
	    }
	    /// <summary>
	    ///  DES解密字符串
	    /// </summary>
	    /// <param name="decryptString">待解密的字符串</param>
	    /// <param name="decryptKey">解密密钥,要求为8位,和加密密钥相同</param>
	    /// <returns>解密成功返回解密后的字符串，失败返源串</returns>
	    public static string DecryptDES(string decryptString, string decryptKey)
	    {
	        try
	        {
	            // Unlike EncryptDES, the whole key is encoded here. For the two to round-trip,
	            // pass a key that is exactly 8 single-byte characters.
	            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
	            byte[] rgbIV = Keys;
	            // Input that is not valid Base64 throws here, and the encrypted text comes back
	            // unchanged.
	            byte[] inputByteArray = Convert.FromBase64String(decryptString);
	            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
	            MemoryStream mStream = new MemoryStream();
	            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
	            cStream.Write(inputByteArray, 0, inputByteArray.Length);
	            cStream.FlushFinalBlock();
	            return Encoding.UTF8.GetString(mStream.ToArray());
	        }
	        catch
	        {
	            return decryptString;
	        }
	    }

		#endregion

    }
