using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Names in the local asset cache: a downloaded asset is stored in persistentDataPath under a
/// name made from its URL.
/// </summary>
public static class WWWExt
{
    /// <summary>
    /// The cache file name of the URL: the MD5 of its UTF-8 bytes, in lowercase hex.
    /// </summary>
    public static string HashURL(string url)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
            StringBuilder hex = new StringBuilder();
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }

    /// <summary>
    /// The cache folder, ending with a separator so a file name can be appended directly.
    /// </summary>
    public static string persistentDataPath
    {
        get { return Application.persistentDataPath + Path.DirectorySeparatorChar; }
    }
}
