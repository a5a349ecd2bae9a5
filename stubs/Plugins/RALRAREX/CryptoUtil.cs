// Stand-in for the maker's RALRAREX.CryptoUtil: AES-256-CBC, key = SHA-256 of the password, IV in the first 16 bytes.
// It decodes only the files this project makes (EncryptBinary) and no published table file.
using System;
using System.Security.Cryptography;
using System.Text;

namespace RALRAREX
{
	public static class CryptoUtil
	{
		public static byte[] EncryptBinary(string password, byte[] plain)
		{
			using (Aes aes = CreateAes(password))
			{
				aes.GenerateIV();
				byte[] body = aes.EncryptCbc(plain, aes.IV);
				byte[] result = new byte[aes.IV.Length + body.Length];
				Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
				Buffer.BlockCopy(body, 0, result, aes.IV.Length, body.Length);
				return result;
			}
		}

		// Returns null when the bytes are not a file EncryptBinary made with this password.
		public static byte[] DecryptBinary(string password, byte[] data)
		{
			if (data == null || data.Length < 32)
				return null;
			using (Aes aes = CreateAes(password))
			{
				try
				{
					return aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), new ReadOnlySpan<byte>(data, 0, 16));
				}
				catch (CryptographicException)
				{
					return null;
				}
			}
		}

		private static Aes CreateAes(string password)
		{
			Aes aes = Aes.Create();
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password));
			return aes;
		}
	}
}
