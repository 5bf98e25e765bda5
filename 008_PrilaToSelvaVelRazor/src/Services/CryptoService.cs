using System.IO;
using System.Security.Cryptography;
using System.Linq;

namespace PrilaTo.SelvaVel.Razor.Services;

public class CryptoService : IDisposable
{
    private readonly Aes _crypto1;
    private readonly Aes _crypto2;
    
    // Static keys
    private const string KEY1 = "<KEY1_HEX_PLACEHOLDER>";
    private const string IV1 = "<IV1_HEX_PLACEHOLDER>";
    private const string KEY2 = "<KEY2_HEX_PLACEHOLDER>";
    private const string IV2 = "<IV2_HEX_PLACEHOLDER>";

    public CryptoService()
    {
        _crypto1 = Aes.Create();
        _crypto1.Key = HexStringToByteArray(KEY1);
        _crypto1.IV = HexStringToByteArray(IV1);
        
        _crypto2 = Aes.Create();
        _crypto2.Key = HexStringToByteArray(KEY2);
        _crypto2.IV = HexStringToByteArray(IV2);
    }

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

    public string Encrypt(string text, bool useCrypto2 = false)
    {
        var selectedCrypto = useCrypto2 ? _crypto2 : _crypto1;
        var encryptor = selectedCrypto.CreateEncryptor();

        using var ms = new MemoryStream();
        using var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
        using var sw = new StreamWriter(cs);
        
        sw.Write(text);
        sw.Flush();
        cs.FlushFinalBlock();
        
        return BitConverter.ToString(ms.ToArray());
    }
    
    public string Decrypt(string text, bool useCrypto2 = false)
    {
        var selectedCrypto = useCrypto2 ? _crypto2 : _crypto1;
        var decryptor = selectedCrypto.CreateDecryptor();

        using var ms = new MemoryStream(StringToByteArray(text));
        using var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
        using var sr = new StreamReader(cs);
        
        return sr.ReadToEnd();
    }
    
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
