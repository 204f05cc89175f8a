// Stand-in for the USecurity AES helper (Assets.USecurity.AES): real AES-256-CBC, key from the password by PBKDF2, random salt and IV before the cipher text, as Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity {
    public static class AES {
        const int Iteracoes = 10000;

        public static string Encrypt(string plainText, string password) {
            byte[] sal = RandomNumberGenerator.GetBytes(16);
            using Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, sal, Iteracoes, HashAlgorithmName.SHA256, 32);
            byte[] cifra = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
            byte[] saida = new byte[32 + cifra.Length];
            sal.CopyTo(saida, 0);
            aes.IV.CopyTo(saida, 16);
            cifra.CopyTo(saida, 32);
            return Convert.ToBase64String(saida);
        }

        public static string Decrypt(string cipherText, string password) {
            byte[] dados = Convert.FromBase64String(cipherText);
            using Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password.AsSpan(), dados.AsSpan(0, 16), Iteracoes, HashAlgorithmName.SHA256, 32);
            return Encoding.UTF8.GetString(aes.DecryptCbc(dados.AsSpan(32), dados.AsSpan(16, 16)));
        }
    }
}
