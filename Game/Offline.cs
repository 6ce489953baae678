using System;
using System.Text;

/// <summary>
/// Conversions for Crypto: text ⇄ bytes (UTF-8) and bytes ⇄ upper-case hex, two characters per
/// byte, most significant byte first.
/// </summary>
public static class Offline {
  public static byte[] GetBytes(string s) {
    return Encoding.UTF8.GetBytes(s);
  }

  public static string GetString(byte[] bytes) {
    return Encoding.UTF8.GetString(bytes);
  }

  public static byte[] GetBytesFromHex(string hex) {
    return Convert.FromHexString(hex);
  }

  public static string GetHexString(byte[] bytes) {
    return Convert.ToHexString(bytes);
  }
}
