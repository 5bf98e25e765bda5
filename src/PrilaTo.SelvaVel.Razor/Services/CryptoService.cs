/*
 * Encrypts and decrypts strings with one of two fixed AES key and IV pairs, chosen per call by
 * useCrypto2, using the default CBC mode and PKCS7 padding of Aes.Create. Ciphertext travels as
 * dash-separated uppercase hex produced by BitConverter. Decrypt also accepts undashed hex, or
 * Base64 when asked. Server keys are decrypted and split on '|' into their three fields.
 */
using System.IO;
using System.Security.Cryptography;
using System.Linq;

namespace PrilaTo.SelvaVel.Razor.Services;

public class CryptoService : IDisposable
{
    /// <summary>
    /// Created once and reused; each call builds its own encryptor or decryptor from the chosen
    /// instance.
    /// </summary>
    private readonly Aes _crypto1;
    private readonly Aes _crypto2;
    
    // Static keys
    // Development values: data that a real installation encrypted can't be read with them.
    private const string KEY1 = "D3-EC-04-EA-97-50-6E-77-87-05-E3-25-EA-F0-21-F5-EE-F8-8E-C8-DB-A3-BA-D9-9E-AE-5F-98-18-B7-A0-19";
    private const string IV1 = "D4-67-55-FE-23-CD-5C-7D-F3-8A-EA-ED-A2-FD-B8-6A";
    private const string KEY2 = "8D-A4-AA-2B-63-DB-48-26-F8-84-00-15-33-A0-E9-6C-40-4C-B2-28-93-74-EB-3E-6C-36-B5-59-07-E2-53-23";
    private const string IV2 = "88-01-98-AE-E0-A8-32-EE-84-0D-E0-C1-B1-FA-6B-46";

    public CryptoService()
    {
        _crypto1 = Aes.Create();
        _crypto1.Key = HexStringToByteArray(KEY1);
        _crypto1.IV = HexStringToByteArray(IV1);
        
        _crypto2 = Aes.Create();
        _crypto2.Key = HexStringToByteArray(KEY2);
        _crypto2.IV = HexStringToByteArray(IV2);
    }

    /// <summary>
    /// A null or empty key yields three empty strings without decrypting. Otherwise the plaintext
    /// must hold at least three '|'-separated fields: fewer throws IndexOutOfRangeException, and
    /// extra fields are ignored.
    /// </summary>
    public void ParseServerKey(string serverKey, bool useCrypto2, out string serverName, out string databaseId, out string domain)
    {
        if (string.IsNullOrEmpty(serverKey))
        {
            serverName = string.Empty;
            databaseId = string.Empty;
            domain = string.Empty;
            return;
        }
        
        var ipKey = serverKey.Replace("-", "");
        
        var parts = Decrypt(ipKey, useCrypto2).Split("|");
        serverName = parts[0];
        databaseId = parts[1];
        domain = parts[2];
    }

    /// <summary>
    /// StreamWriter writes UTF-8. For example, a 5-character ASCII text pads to one 16-byte block,
    /// which prints as 32 hex digits plus 15 dashes, 47 characters in all.
    /// </summary>
    public string Encrypt(string text, bool useCrypto2 = false)
    {
        var selectedCrypto = useCrypto2 ? _crypto2 : _crypto1;
        var encryptor = selectedCrypto.CreateEncryptor();

        using var ms = new MemoryStream();
        using var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
        using var sw = new StreamWriter(cs);
        
        sw.Write(text);
        // Flush moves buffered text into the CryptoStream and FlushFinalBlock adds the padding.
        // Both must happen before ms.ToArray, because the using disposals only run after the
        // return.
        sw.Flush();
        cs.FlushFinalBlock();
        
        return BitConverter.ToString(ms.ToArray());
    }
    
    /// <summary>
    /// Expects input made by Encrypt with the same key set. A wrong key or damaged input surfaces
    /// as an exception from the read, not as null.
    /// </summary>
    public string Decrypt(string text, bool useCrypto2 = false, bool isBase64 = false)
    {
        var selectedCrypto = useCrypto2 ? _crypto2 : _crypto1;
        var decryptor = selectedCrypto.CreateDecryptor();

        using var ms = new MemoryStream(isBase64 ? Convert.FromBase64String(text) : StringToByteArray(text));
        using var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
        using var sr = new StreamReader(cs);
        
        return sr.ReadToEnd();
    }
    
    /// <summary>
    /// Dashes and spaces are stripped, so "0A-FF" and "0AFF" both give {0x0A, 0xFF}. An odd digit
    /// count throws ArgumentException, and a non-hex pair throws FormatException.
    /// </summary>
    private static byte[] StringToByteArray(string hex)
    {
        hex = hex.Replace("-", "").Replace(" ", "");
    
        if (hex.Length % 2 != 0)
        {
            throw new ArgumentException("The hex string is invalid because it has an odd number of digits");
        }

        var bytes = new byte[hex.Length / 2];
        for (var i = 0; i < hex.Length; i += 2)
        {
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }

        return bytes;
    }

    /// <summary>
    /// Only used for the constant keys, which must be strictly dash-separated two-digit pairs.
    /// </summary>
    private static byte[] HexStringToByteArray(string hex)
    {
        return hex.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray();
    }

    public void Dispose()
    {
        _crypto1?.Dispose();
        _crypto2?.Dispose();
    }
}
