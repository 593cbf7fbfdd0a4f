using System;
using System.Runtime.InteropServices;

// The C++ runtime's start-up and exit plumbing that Module1.cs refers to. None of it is on a
// job's path; each member has the plainest body that its name and callers imply.
internal partial class Module1
{
	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static uint __native_vcclrit_reason = uint.MaxValue;

	internal static bool perProcessInitialized;

	internal static bool nativeInitialized;

	internal static bool moduleInitialized;

	internal static bool nativeExitPending;

	internal static __enative_startup_state __native_startup_state;

	internal static int activeModuleCount;

	internal unsafe static delegate*<void>* exitListBegin;

	internal unsafe static delegate*<void>* exitListEnd;

	internal static uint exitListSize;

	internal unsafe static std._Fac_node* facetList;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasPerProcessReason()
	{
		return IsDllMainReasonSet();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNativeReason()
	{
		return IsVcclritReasonSet();
	}

	/// <summary>
	/// Runs the registered exit functions, last registered first; the list pointers are encoded.
	/// </summary>
	internal unsafe static void RunExitList(delegate*<void>* begin, delegate*<void>* end)
	{
		if (begin != null)
		{
			delegate*<void>* first = (delegate*<void>*)_decode_pointer(begin);
			for (delegate*<void>* last = (delegate*<void>*)_decode_pointer(end); last > first; )
			{
				(*--last)();
			}
		}
	}

	internal unsafe static void _app_exit_callback()
	{
		RunExitList(__onexitbegin_app_domain, __onexitend_app_domain);
	}

	internal unsafe static void _exit_callback()
	{
		RunExitList(exitListBegin, exitListEnd);
	}

	internal unsafe static void FinalizeProcess()
	{
		OnProcessExit(null);
	}

	internal static void InitializeDefaultAppDomain()
	{
		defaultDomainState = CrtSupport.Progress.State.Started;
		_initatexit_app_domain();
		defaultDomainState = CrtSupport.Progress.State.Completed;
	}

	internal unsafe static void InitializeModule(CrtSupport.LanguageSupport* _this)
	{
		_initatexit_m();
		InitializeDefaultAppDomain();
		moduleInitialized = true;
	}

	internal unsafe static void StoreCookie(object value)
	{
		cookieHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal unsafe static object GetCookieObject()
	{
		return cookieHandle == null ? null : GCHandle.FromIntPtr(new IntPtr(cookieHandle)).Target;
	}

	internal unsafe static void RemoveCookie()
	{
		if (cookieHandle != null)
		{
			GCHandle.FromIntPtr(new IntPtr(cookieHandle)).Free();
			cookieHandle = null;
		}
	}

	/// <summary>
	/// Adds pf to the domain exit list; non-zero when the list is missing or full.
	/// </summary>
	internal unsafe static int _atexit_m_appdomain(delegate*<void> pf)
	{
		if (__onexitbegin_app_domain == null)
		{
			return -1;
		}
		delegate*<void>* end = (delegate*<void>*)_decode_pointer(__onexitend_app_domain);
		if (end - (delegate*<void>*)_decode_pointer(__onexitbegin_app_domain) >= __exit_list_size_app_domain)
		{
			return -1;
		}
		*end = pf;
		__onexitend_app_domain = (delegate*<void>*)_encode_pointer(end + 1);
		return 0;
	}

	/// <summary>
	/// A node's facet (+4) is dropped by one reference, and deleted when afr says it was the last.
	/// </summary>
	internal unsafe static void ReleaseFacNode(std._Fac_node* _this)
	{
		std.locale.facet* facet = afr((std.locale.facet*)*(int*)((byte*)_this + 4));
		if (facet != null)
		{
			delete(facet);
		}
	}
}
