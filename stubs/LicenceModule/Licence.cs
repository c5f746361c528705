// Stand-in for the maker's native licence module: instance code and activation; there is no licence server, so every activation is refused.
using System;
using System.Security.Cryptography;
using System.Text;

namespace LicenceModule
{
	public static class Licence
	{
		// Activation results: 0 activated, 1 licence file not written, 2 licence server not reached, 3 key refused.
		public const int NoServer = 2, KeyRefused = 3;

		// Code of this program instance (program, user, machine) that the user sends for an offline key.
		public static string InstanceCode(uint progcode, uint usercode)
		{
			byte[] h;
			using (SHA1 sha = SHA1.Create())
				h = sha.ComputeHash(Encoding.UTF8.GetBytes(progcode + "|" + usercode + "|" + Environment.MachineName + "|" + Environment.UserName));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 16; i++)
				sb.Append(i > 0 && i % 4 == 0 ? "-" : "").Append(h[i].ToString("X2"));
			return sb.ToString();
		}

		// Online activation: no licence server stands behind this module (with or without a proxy).
		public static int AutoActivation(string instanceCode, bool useProxy, string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
		{
			return NoServer;
		}

		// Offline activation: no key is accepted.
		public static int ManualActivation(string key)
		{
			return KeyRefused;
		}
	}
}
