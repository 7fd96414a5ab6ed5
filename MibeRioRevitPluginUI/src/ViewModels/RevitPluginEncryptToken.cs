/*
 * Converts a token string to and from bytes protected with Windows DPAPI for the current user,
 * using one fixed entropy value in both directions. Either method returns null for null input or
 * when the protection call throws CryptographicException, so callers must treat null as having no
 * usable token.
 */
using System.Security.Cryptography;
using System.Text;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    internal static class RevitPluginEncryptToken
    {
        // https://go.microsoft.com/fwlink/?linkid=2083898
        // https://learn.microsoft.com/zh-tw/dotnet/standard/security/how-to-use-data-protection
        // https://learn.microsoft.com/zh-tw/dotnet/standard/security/the-importance-of-using-cryptographicoperations-zeromemory
        // https://stackoverflow.com/questions/729372/why-does-protecteddata-protect-require-an-optional-byte-for-entropy
        // https://learn.microsoft.com/zh-tw/dotnet/standard/security/how-to-securely-store-app-secrets

        // 參考 C++/CLI 代碼複雜度，此手刻保密措施僅為提高外部程式盜取 token 的困難度，不為完美安全機制
        private static readonly byte[] _notReallyEntropy = Encoding.UTF8.GetBytes("ENTROPY_PLACEHOLDER");

        public static string Decrypt(byte[] encryptedToken)
        {
            if (encryptedToken == null)
                return null;
            try
            {
                // Unprotect succeeds only with the same entropy and under the same Windows user
                // that produced the bytes in Encrypt.
                byte[] decryptedTokenBytes = ProtectedData.Unprotect(
                    encryptedToken,
                    _notReallyEntropy,
                    DataProtectionScope.CurrentUser);
                // Decoded as UTF-8, matching the encoding Encrypt uses before protecting.
                return Encoding.UTF8.GetString(decryptedTokenBytes);
            }
            catch (CryptographicException)
            {
                // 解密失敗，可能使用者存檔位置為不同作業系統帳號
                // 目前沒有解法，需要請使用者再登入一次
                return null;
            }
        }

        public static byte[] Encrypt(string token)
        {
            if (token == null)
                return null;
            try
            {
                // With CurrentUser scope, only this Windows user can turn the result back into the
                // token through Decrypt.
                return ProtectedData.Protect(
                    Encoding.UTF8.GetBytes(token),
                    _notReallyEntropy,
                    DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                // 加密失敗
                // 目前沒有解法，需要請使用者再登入一次
                return null;
            }
        }
    }
}
