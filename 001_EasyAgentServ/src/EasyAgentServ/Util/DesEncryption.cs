/*
 * Encrypts and decrypts strings with DES in CBC mode and PKCS7 padding, moving between UTF-8
 * plaintext and Base64 ciphertext. Both public methods derive the 8-byte key the same way, from an
 * MD5 hash of the key string, and use the iv string's UTF-8 bytes unchanged. A round trip
 * therefore works only when the same key and iv strings are passed to both. Each method returns ""
 * both for empty input and for any failure, so callers cannot tell these cases apart.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EasyAgentServ.Util
{
    public class DesEncryption
    {
        // 密钥生成函数
        private static byte[] GenerateDesKey(byte[] key)
        {
            // MD5 yields 16 bytes whatever the key length, so a 3-character key and a 40-character
            // key both produce a usable DES key.
            using (MD5 md5 = MD5.Create())
            {
                // 对密钥进行MD5哈希
                byte[] hash = md5.ComputeHash(key);
                // 仅使用前8字节作为DES密钥
                byte[] desKey = new byte[8];
                // Only bytes 0 to 7 of the 16-byte hash are kept, because DES takes exactly 8 key
                // bytes.
                Buffer.BlockCopy(hash, 0, desKey, 0, 8);
                return desKey;
            }
        }

        /// <summary>
        /// DES加密（外界使用的统一入口）
        /// </summary>
        /// <param name="plainText">待加密的数据</param>
        public static string Encrypt(string plainText,string key,string iv)
        {
            try
            {
                // Null or empty plaintext short-circuits before any key work, so key and iv are
                // not checked here.
                if (string.IsNullOrEmpty(plainText))
                {
                    return "";
                }
                // 使用传入的密钥和IV
                byte[] commonKey = Encoding.UTF8.GetBytes(key);
                // The IV is not hashed, so iv must encode to exactly 8 UTF-8 bytes; otherwise
                // setting IV throws and the catch returns "".
                byte[] fixedIv = Encoding.UTF8.GetBytes(iv);

                using (DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider())
                {
                    // 生成DES密钥
                    desProvider.Key = GenerateDesKey(commonKey);
                    // 使用传入的IV
                    desProvider.IV = fixedIv;

                    // 设置加密模式和填充方式
                    desProvider.Mode = CipherMode.CBC;
                    // PKCS7 pads up to the next multiple of 8, so 5 plaintext bytes give 8 cipher
                    // bytes (12 Base64 characters) and 8 bytes give 16.
                    desProvider.Padding = PaddingMode.PKCS7;

                    // 创建加密器
                    using ICryptoTransform encryptor = desProvider.CreateEncryptor(desProvider.Key, desProvider.IV);

                    // 转换明文为字节数组
                    byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

                    // 执行加密
                    byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

                    // Base64编码输出
                    return Convert.ToBase64String(cipherBytes);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and turned into "", the same result as empty input.
                LogUtil.WriteLog("DES加密异常", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// DES解密（外界调用）
        /// </summary>
        public static string Decrypt(string encryptedData, string key, string iv)
        {
            try
            {
                if (string.IsNullOrEmpty(encryptedData))
                {
                    return "";
                }
                // 使用传入的密钥和IV
                byte[] commonKey = Encoding.UTF8.GetBytes(key);
                // The key and IV must be derived exactly as in Encrypt, or decryption fails or
                // yields garbage.
                byte[]  fixedIv = Encoding.UTF8.GetBytes(iv);

                using (DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider())
                {
                    // 生成相同的DES密钥
                    desProvider.Key = GenerateDesKey(commonKey);
                    // 使用相同的IV
                    desProvider.IV = fixedIv;

                    // 设置相同的加密模式和填充方式
                    desProvider.Mode = CipherMode.CBC;
                    // Mode and padding must match Encrypt; a wrong key usually surfaces as a
                    // padding error on the final block.
                    desProvider.Padding = PaddingMode.PKCS7;

                    // 创建解密器
                    using ICryptoTransform decryptor = desProvider.CreateDecryptor(desProvider.Key, desProvider.IV);

                    // Base64解码
                    byte[] cipherBytes = Convert.FromBase64String(encryptedData);

                    // 执行解密
                    byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);

                    // 转换回字符串
                    return Encoding.UTF8.GetString(plainBytes);
                }
            }
            catch (Exception ex)
            {
                // Invalid Base64, bad padding and a wrong-length IV all end here with "".
                LogUtil.WriteLog("DES解密异常", ex);
                return string.Empty;
            }
        }

    }
}
