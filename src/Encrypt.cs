/*
 * Encrypts and decrypts strings with a password. Text is encoded as UTF-16, and a 32-byte key and
 * 16-byte IV are derived from the password and a fixed salt. Rijndael runs in CBC mode with PKCS7
 * padding, and the result is carried as Base64. Decrypt reverses each step, so both sides need the
 * same password and salt.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Encrypt : MonoBehaviour {
	private string rawData, data;

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static string EncryptText(string clearText, string Password) {
		byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
		PasswordDeriveBytes deriveText = new PasswordDeriveBytes(Password, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
		// The key and IV are consecutive outputs of one deriver, so this order must match in
		// Decrypt.
		byte[] encryptText = EncryptTexts(clearBytes, deriveText.GetBytes(32), deriveText.GetBytes(16));
		return Convert.ToBase64String(encryptText);
	}
	
	public static byte[] EncryptTexts(byte[] clearData, byte[] Key, byte[] IV) {
		MemoryStream memEncStream = new MemoryStream();
		Rijndael rijAlg = Rijndael.Create();
		rijAlg.Key = Key; rijAlg.IV = IV; rijAlg.Mode = CipherMode.CBC; rijAlg.Padding = PaddingMode.PKCS7;
		CryptoStream encStream = new CryptoStream(memEncStream, rijAlg.CreateEncryptor(), CryptoStreamMode.Write);
		// Close flushes the final padded block. For example, 5 characters become 10 bytes, which
		// pad to 16 and encode as 24 Base64 characters.
		encStream.Write(clearData, 0, clearData.Length); encStream.Close();
		byte[] encryptData = memEncStream.ToArray();
		return encryptData;
	}
	
	public static string Decrypt(string cipherText, string Password) {
		byte[] cipherBytes = Convert.FromBase64String(cipherText);
		PasswordDeriveBytes deriveText = new PasswordDeriveBytes(Password, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
		byte[] decryptText = Decrypt(cipherBytes, deriveText.GetBytes(32), deriveText.GetBytes(16));
		return Encoding.Unicode.GetString(decryptText);
	}
	
	public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV) {
		MemoryStream memDecStream = new MemoryStream();
		Rijndael rijAlg = Rijndael.Create();
		rijAlg.Key = Key; rijAlg.IV = IV; rijAlg.Mode = CipherMode.CBC; rijAlg.Padding = PaddingMode.PKCS7;
		CryptoStream decStream = new CryptoStream(memDecStream, rijAlg.CreateDecryptor(), CryptoStreamMode.Write);
		// Close runs the final block and strips the padding before ToArray reads the plain bytes.
		decStream.Write(cipherData, 0, cipherData.Length); decStream.Close();
		byte[] decryptData = memDecStream.ToArray();
		return decryptData;
	}
}
