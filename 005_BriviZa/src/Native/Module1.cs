using System;
using System.Runtime.InteropServices;
using LicenceModule;

// Native half of the activation dialog: memory, proxy settings and the calls into the licence module.
internal static unsafe class Module1
{
	public static void* @new(ulong size)
	{
		IntPtr p = Marshal.AllocHGlobal((IntPtr)(long)size);
		for (ulong i = 0; i < size; i++)
			((byte*)p)[i] = 0;
		return (void*)p;
	}

	public static void delete(void* p, ulong size)
	{
		if (p != null)
			Marshal.FreeHGlobal((IntPtr)p);
	}

	// No proxy; port 8080 ready for when one is switched on.
	public static HTTPProxySettings* ConstructHTTPProxySettings(HTTPProxySettings* p)
	{
		*p = default(HTTPProxySettings);
		p->Port = 8080;
		return p;
	}

	public static int AutoActivation(string instanceCode, HTTPProxySettings* proxy)
	{
		bool use = proxy != null && proxy->UseProxy != 0;
		return Licence.AutoActivation(instanceCode, use,
			use ? HTTPProxySettings.Get(proxy->Host, HTTPProxySettings.HostLen) : null, use ? proxy->Port : 0,
			use ? HTTPProxySettings.Get(proxy->User, HTTPProxySettings.UserLen) : null,
			use ? HTTPProxySettings.Get(proxy->Password, HTTPProxySettings.PasswordLen) : null);
	}

	public static int ManualActivation(string key)
	{
		return Licence.ManualActivation(key);
	}
}
