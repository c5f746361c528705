/*
 * Fixed 120-byte layout shared with native code: two ints (8 bytes) plus 64 + 24 + 24 = 112 bytes
 * of zero-terminated ASCII text. Get and Set convert each text field to and from a managed string.
 */
using System.Runtime.InteropServices;
using System.Text;

// Proxy for the online activation, 120 bytes: use flag, port, host, user and password (ASCII, zero-terminated).
[StructLayout(LayoutKind.Sequential, Size = 120)]
public unsafe struct HTTPProxySettings
{
	public const int HostLen = 64, UserLen = 24, PasswordLen = 24;
	public int UseProxy;
	public int Port;
	public fixed sbyte Host[HostLen];
	public fixed sbyte User[UserLen];
	public fixed sbyte Password[PasswordLen];

	public static string Get(sbyte* f, int len)
	{
		int n = 0;
		while (n < len && f[n] != 0)
			n++;
		return new string(f, 0, n, Encoding.ASCII);
	}

	/// <summary>
	/// Writes at most len - 1 bytes and zero-fills the rest, so a 70-character host keeps 63 and
	/// the field stays terminated.
	/// </summary>
	public static void Set(sbyte* f, int len, string s)
	{
		byte[] b = Encoding.ASCII.GetBytes(s ?? "");
		int n = System.Math.Min(b.Length, len - 1);
		for (int i = 0; i < len; i++)
			f[i] = i < n ? (sbyte)b[i] : (sbyte)0;
	}
}
