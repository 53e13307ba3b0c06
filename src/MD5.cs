using System.Text;

/// <summary>
/// MD5 signatures for the web API and the SDK callbacks. Global, so that MD5.GetMd5String binds here also in files that
/// import System.Security.Cryptography.
/// </summary>
public class MD5
{
    /// <summary>
    /// The MD5 of the UTF-8 bytes of text, as 32 lower-case hex digits (as PHP's md5() on the server side gives it).
    /// </summary>
    public static string GetMd5String(string text)
    {
        byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
        StringBuilder builder = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("x2"));
        }
        return builder.ToString();
    }
}
