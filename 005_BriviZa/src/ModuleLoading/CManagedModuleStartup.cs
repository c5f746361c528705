using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Runtime.ConstrainedExecution;


namespace ModuleLoading
{
    #region ModuleLoadException class
    /// <summary>
    /// When a C++/CLI DLL module (.netmodule) is improperly initialized (usually due to
    /// lack of calling __crt_dll_initialize), the other methods in that module cannot be called.
    /// Any attempt to do so would produce a ModuleLoadException that indicates
    /// that the module was not loaded properly.
    /// </summary>
	[Serializable]
	class ModuleLoadException : Exception
	{
		public const string Nested =
			"A nested exception occurred after the primary exception " +
			"that caused the C++ module to fail to load.\n";

		protected
		ModuleLoadException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		public ModuleLoadException(string  message, Exception innerException) :
			base(message, innerException)
		{
		}

		public ModuleLoadException(string message) :
			base(message)
		{
		}
	}
	#endregion ModuleLoadException class

    #region ModuleLoadExceptionHandlerException class
    /// <summary>
    /// When the ModuleLoadException exception handler for attempting to call a
    /// C++/CLI DLL method that requires DLLMain initialization fails, this
    /// exception is thrown.
    /// </summary>
	[Serializable]
	class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		private Exception m_Nested;
		private const string formatString =
"\n{0}: {1}\n" + // Message
"--- Start of primary exception ---\n{2}\n" + // InnerException
"--- End of primary exception ---\n\n" +
"--- Start of nested exception ---\n{3}\n" + // NestedException
"--- End of nested exception ---\n";
		protected 
		ModuleLoadExceptionHandlerException(SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
			NestedException = (Exception)info.GetValue("NestedException", 
				typeof(Exception));
		}

		public
		ModuleLoadExceptionHandlerException(string message, 
			Exception innerException, Exception nestedException) :
			base(message, innerException)
		{
			NestedException = nestedException;
		}
		
		public Exception NestedException
		{
			get
			{
				return m_Nested;
			}
			set
			{
				m_Nested = value;
			}
		}

		public override
		String ToString()
		{
			String s;
			String t;
			
			if (InnerException != null) 
				t = InnerException.ToString();
			else
				t = String.Empty;

			if (NestedException != null) 
				s = NestedException.ToString();
			else
				s = String.Empty;

			object[] args = new object[4] 
					{ GetType(), (Message != null) ? Message : String.Empty, 
					  (t != null) ? t : String.Empty, (s != null) ? s : String.Empty };

			return String.Format(formatString, args);
		}
		
		[SecurityCritical]
		public override
		void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}
	#endregion ModuleLoadExceptionHandlerException class

    #region ModuleUninitializer class
    /// <summary>
    /// This class implements a singleton pattern that maintains a registry of all clean up
    /// routines to be invoked when the unmanaged portion of the C++/CLI DLL module
    /// is unloaded.
    /// </summary>
	internal class ModuleUninitializer : Stack
	{
		private static Object s_Lock = new Object();
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
	
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				Monitor.Enter(s_Lock, ref lockTaken);
				
				RuntimeHelpers.PrepareDelegate(handler);
				this.Push(handler);
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(s_Lock);
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
		}
		
		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler eventHandler = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit +=  eventHandler;
		}
		
		[SecurityCritical] [PrePrepareMethod]
		private void SingletonDomainUnload(Object source, EventArgs arguments)
		{
			/* Invoke the event handlers which perform module uninitialization.
			 */
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				Monitor.Enter(s_Lock, ref lockTaken);
				IEnumerator enumerator = this.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						((EventHandler)enumerator.Current).Invoke(source, arguments);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(s_Lock);
			}
		}
	}
	#endregion ModuleUninitializer class
}
