/*
 * Checks that text encrypted with one password decrypts with it and that another password throws
 * CryptographicException.
 */
using System.Security.Cryptography;
using Xunit;

public class EncryptTests
{
	[Fact]
	public void EncryptedTextDecryptsWithItsPasswordOnly()
	{
		var secret = Encrypt.EncryptText("mode:Practice,start:10:30", "key");
		Assert.Equal("mode:Practice,start:10:30", Encrypt.Decrypt(secret, "key"));
		Assert.Throws<CryptographicException>(() => Encrypt.Decrypt(secret, "another key"));
	}
}
