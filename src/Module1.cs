/*
 * Holds native runtime entry points and static state for loading and unloading the module:
 * TryLoadModule adds to activeModuleCount before InitializeModule, and OnAppDomainExit, or
 * CompleteExitOnError after a failed load, takes the count back and calls FinalizeProcess once it
 * reaches zero. Failure text lives in a GC handle kept in a native object's first four bytes.
 * Locale facets form a linked list that _Fac_tidy_m frees at module exit. The other helpers read
 * native memory at fixed offsets for a state machine: a 256-bit bitset, 256 status entries,
 * 28-byte strings and 40-byte steps in vectors, and a sentinel-headed tree, with checked
 * iterators.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these statics at one address for the life of the app
	/// domain, so native code can hold a pointer to it. This guard is set to 1 by the first
	/// OnAppDomainExit call that passes the armed check, so that exit work runs at most once until
	/// ResetExitGuard sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int appExitGuard;

	/// <summary>
	/// ResetDefaultDomainState sets this progress marker back to Uninitialized.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtSupport.Progress.State defaultDomainState;

	/// <summary>
	/// ClearInitialized sets this flag back to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool initialized;

	/// <summary>
	/// ResetUnloadState sets this progress marker back to Uninitialized.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtSupport.Progress.State unloadState;

	/// <summary>
	/// OnAppDomainExit does nothing at all while this is 0; ResetExitArmed clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitHandlersArmed;

	/// <summary>
	/// ResetRegistrationState sets this progress marker back to Uninitialized.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtSupport.Progress.State registrationState;

	/// <summary>
	/// ResetUnwindState sets this progress marker back to Uninitialized.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtSupport.Progress.State unwindState;

	/// <summary>
	/// Capacity of the app-domain exit list in entries; _initatexit_app_domain sets it to 32 for a
	/// 128-byte block, so each entry takes 4 bytes.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, stored in the form returned by _encode_pointer rather
	/// than as the raw block address.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Set equal to the begin pointer at setup, which is how an empty list is represented.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the cookie, or null when none is stored; GetCookieValue turns it back
	/// into a GCHandle, and SetCookieValue and EnsureCookie clear it before calling StoreCookie.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* cookieHandle;

	/// <summary>
	/// Number of EnsureCookie calls not yet matched by a release; when a release brings it to
	/// exactly 0, RemoveCookie runs. EnsureCookie restarts it at 0 whenever it creates a new lock
	/// object.
	/// </summary>
	[FixedAddressValueType]
	internal static int nestingDepth;

	/// <summary>
	/// The declarations below bind C runtime, C++ runtime and Windows API-set exports;
	/// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission stack walk on
	/// these calls.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	/// <summary>
	/// Standard Windows Sleep, passed a wait in milliseconds.
	/// </summary>
	[DllImport("api-ms-win-core-processthreads-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint dwMilliseconds);

	/// <summary>
	/// The two afm overloads differ only in the Exception argument; TryLoadModule calls the
	/// two-argument form with the message read back from the load handle.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afm(string p0, Exception p1);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afm(string p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afn();

	/// <summary>
	/// CompleteExitOnError passes the load failure as the first argument and the cleanup failure,
	/// or null, as the second.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afo(Exception p0, Exception p1);

	/// <summary>
	/// FailRegisterUnload passes OnAppDomainExit here as an EventHandler.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afp(EventHandler p0);

	/// <summary>
	/// OnProcessExit calls _cexit only while nativeExitPending is set.
	/// </summary>
	[DllImport("msvcr110.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[DllImport("msvcr110.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	[DllImport("api-ms-win-core-processthreads-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encode_pointer(void* p0);

	[DllImport("api-ms-win-core-processthreads-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _decode_pointer(void* p0);

	[DllImport("api-ms-win-core-processthreads-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encoded_null();

	/// <summary>
	/// ThisCall declarations pass the first pointer argument as the native object a C++ member
	/// function acts on.
	/// </summary>
	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.locale.facet* afr(std.locale.facet* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern StepTag* afs(StepTag* p0, StepTag* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void aft(StepTag* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* afu(StepTag* p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* @new(uint p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void delete(void* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void afv(void* p0);

	[DllImport("api-ms-win-core-synch-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afw(int p0);

	[DllImport("api-ms-win-core-synch-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void afx(int p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.exception* afy(std.exception* p0, std.exception* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void afz(std.exception* p0);

	[DllImport("api-ms-win-core-processthreads-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void abort();

	[DllImport("msvcr110.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.locale* aga(std.locale* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.locale* aga(std.locale* p0, sbyte* p1, int p2);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void agb(std.locale* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.locale* agc(std.locale* p0, std.locale* p1);

	/// <summary>
	/// MarshalAs U1 reads the native one-byte bool; without it the marshaller would read a
	/// four-byte Win32 BOOL and could see garbage in the upper bytes.
	/// </summary>
	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool agd(std.ios_base* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool age(std.ios_base* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void agf(std.FileBuffer* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern StepTag* afs(StepTag* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern StepTag* afs(StepTag* p0, sbyte* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern StepTag* agg(StepTag* p0, StepTag* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern StepTag* agg(StepTag* p0, sbyte* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* agh(StepTag* p0, uint p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* ahm(StepTag* p0, uint p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint agi(StepTag* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool agj(StepTag* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern StepTag* agk(StepTag* p0, StepTag* p1, uint p2, uint p3);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.OutputStreamBase* agl(std.OutputStreamBase* p0, sbyte* p1, int p2);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.InputStreamBase* agm(std.InputStreamBase* p0, sbyte* p1, int p2);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.InputStreamBase* agn(std.InputStreamBase* p0, sbyte* p1, int p2);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.FileBuffer* ago(std.FileBuffer* p0, sbyte* p1, int p2, int p3, int p4);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void agp(std.FileBuffer* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void agq(std.StringBuffer* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ValueSlot* agr(ValueSlot* p0, ValueSlot* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ags(ValueSlot* p0);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RangeSlot* agt(RangeSlot* p0, RangeSlot* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.InputStreamBase* agu(std.InputStreamBase* p0, int* p1);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.StringBuffer* agv(std.StringBuffer* p0, StepTag* p1, int p2, int p3);

	[DllImport("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void agw(StepTag* p0, StepTag* p1);

	[DllImportAttribute("api-ms-win-crt-runtime-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _purecall();

	[DllImportAttribute("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* agx(std.exception* p0);

	[DllImportAttribute("api-ms-win-crt-string-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool agy(StepTag* p0, StepTag* p1);

	[DllImportAttribute("api-ms-win-crt-string-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool agz(StepTag* p0, sbyte* p1);

	[DllImportAttribute("api-ms-win-crt-string-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int strcmp(sbyte* p0, sbyte* p1);

	[DllImportAttribute("api-ms-win-crt-heap-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* malloc(uint p0);

	[DllImport("api-ms-win-crt-locale-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.locale* aha(std.locale* p0, std.locale* p1);

	/// <summary>
	/// The iterator, vector and tree helpers below call this when an iterator is unbound, belongs
	/// to another container, or points outside its container's range.
	/// </summary>
	[DllImportAttribute("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _invalid_parameter_noinfo();

	[DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImportAttribute("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.exception* afy(std.exception* p0);

	/// <summary>
	/// The bitset helpers call memset, memcmp and memcpy with a length of 32, the byte size of a
	/// 256-bit set.
	/// </summary>
	[DllImportAttribute("api-ms-win-crt-string-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* memset(void* p0, int p1, uint p2);

	[DllImportAttribute("api-ms-win-crt-string-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int memcmp(void* p0, void* p1, uint p2);

	[DllImportAttribute("api-ms-win-crt-string-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* memcpy(void* p0, void* p1, uint p2);

	[DllImportAttribute("msvcp110.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.exception* afy(std.exception* p0, sbyte** p1);

	[DllImportAttribute("api-ms-win-crt-heap-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void free(void* p0);

	/// <summary>
	/// uint.MaxValue in __native_dllmain_reason means no DllMain reason has been recorded.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainReasonSet()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	/// <summary>
	/// 1 is the Win32 DLL_PROCESS_ATTACH reason value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessAttach()
	{
		return __native_dllmain_reason == 1u;
	}

	/// <summary>
	/// 0 is the Win32 DLL_PROCESS_DETACH reason value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessDetach()
	{
		return __native_dllmain_reason == 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclritReasonSet()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// Returns true when no DllMain reason is recorded, when a vcclrit reason is recorded, or when
	/// the DllMain reason is neither attach (1) nor detach (0). E.g. reason 2 with no vcclrit
	/// reason gives true; reason 1 with no vcclrit reason gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCleanupNeeded()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Has the void*-to-int callback shape of OnProcessExit, ignores the cookie and returns 0; the
	/// GC.KeepAlive call on a boxed constant keeps nothing else alive.
	/// </summary>
	internal unsafe static int NoOpCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when a per-process reason exists and per-process initialisation has not run, or when a
	/// native reason exists, native initialisation has not run and the native startup state is
	/// still __uninitialized; false in every other case.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitializationPending()
	{
		if (!((HasPerProcessReason() && !perProcessInitialized) || (HasNativeReason() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized)))
		{
			return false;
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsModuleInitialized()
	{
		return moduleInitialized;
	}

	internal static void ResetExitArmed()
	{
		exitHandlersArmed = 0;
	}

	internal static void ResetExitGuard()
	{
		appExitGuard = 0;
	}

	internal static void ClearInitialized()
	{
		initialized = false;
	}

	internal static void ResetRegistrationState()
	{
		registrationState = CrtSupport.Progress.State.Uninitialized;
	}

	internal static void ResetUnloadState()
	{
		unloadState = CrtSupport.Progress.State.Uninitialized;
	}

	internal static void ResetUnwindState()
	{
		unwindState = CrtSupport.Progress.State.Uninitialized;
	}

	internal static void ResetDefaultDomainState()
	{
		defaultDomainState = CrtSupport.Progress.State.Uninitialized;
	}

	/// <summary>
	/// The stage-specific message is stored before the call, so if InitializeDefaultAppDomain
	/// throws, the handle already holds the text that TryLoadModule reports through
	/// GetHandleMessage.
	/// </summary>
	internal unsafe static void FailInitDefaultAppDomain(CrtSupport.LanguageSupport* _this)
	{
		SetHandleMessage((ManagedHandle*)_this, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultAppDomain();
	}

	/// <summary>
	/// Same pattern as FailInitDefaultAppDomain: the message describing the unload-event
	/// registration stage is stored before OnAppDomainExit is handed to afp.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void FailRegisterUnload(CrtSupport.LanguageSupport* _this)
	{
		SetHandleMessage((ManagedHandle*)_this, "The C++ module failed to load during registration for the unload events.\n");
		afp(OnAppDomainExit);
	}

	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback, then clears per-process state. Native teardown through _cexit, and the
	/// reset of the native startup state, happen only while nativeExitPending is set;
	/// nativeInitialized is cleared either way, and the result is 0.
	/// </summary>
	internal unsafe static int OnProcessExit(void* cookie)
	{
		_exit_callback();
		perProcessInitialized = false;
		if (nativeExitPending)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeExitPending = false;
		}
		nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// PrePrepareMethod lets the runtime prepare this method ahead of time, so it can run as a
	/// constrained execution region during app-domain exit.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnAppDomainExit(object source, EventArgs arguments)
	{
		// Interlocked.Exchange returns the previous value, so only the first caller to find the
		// guard at 0 goes on; later calls on any thread find 1 and return without doing anything.
		if (exitHandlersArmed != 0 && Interlocked.Exchange(ref appExitGuard, 1) == 0)
		{
			// Decrement returns the new count, and the decision is taken before the callback runs.
			// E.g. a count of 2 falls to 1: only the app exit callback runs; a count of 1 falls to
			// 0: the callback runs, then FinalizeProcess.
			bool lastModule = Interlocked.Decrement(ref activeModuleCount) == 0;
			_app_exit_callback();
			if (lastModule)
			{
				FinalizeProcess();
			}
		}
	}

	/// <summary>
	/// Undo path for a failed load: it takes back the count TryLoadModule added and runs the same
	/// exit work as OnAppDomainExit, but without the exitHandlersArmed and appExitGuard checks.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void CompleteExitOnError(CrtSupport.LanguageSupport* _this, Exception innerException)
	{
		try
		{
			bool lastModule = Interlocked.Decrement(ref activeModuleCount) == 0;
			RunAppExitCallback();
			if (lastModule)
			{
				FinalizeProcess();
			}
		}
		catch (Exception ex)
		{
			// A failure during this cleanup goes to afo together with the original load failure,
			// which may itself be null.
			afo(innerException, ex);
		}
		catch
		{
			// Reached only for thrown objects that the first catch clause does not take; there is
			// no Exception object here, so null goes in its place.
			afo(innerException, null);
		}
	}

	/// <summary>
	/// The increment sits in an empty-try finally so that it cannot be cut off by a thread abort.
	/// countTaken then shows exactly whether the count was taken and must be undone on failure.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void TryLoadModule(CrtSupport.LanguageSupport* _this)
	{
		bool countTaken = false;
		// Marks the following try as a constrained execution region, so its handlers are prepared
		// before the try body starts.
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The generic load message is stored first; methods such as FailInitDefaultAppDomain
			// overwrite it with a stage-specific text, and the catch reports whichever text the
			// handle holds at that time.
			SetHandleMessage((ManagedHandle*)_this, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref activeModuleCount);
				countTaken = true;
			}
			// InitializeModule runs only after the count has been taken, so any failure from it
			// lands in a catch that sees countTaken set to true.
			InitializeModule(_this);
		}
		catch (Exception ex)
		{
			if (countTaken)
			{
				// The count is undone before the report, so a failed load does not leave
				// activeModuleCount above the number of modules that actually loaded.
				CompleteExitOnError(_this, ex);
			}
			// Reporting comes after cleanup on both the Exception path and the non-Exception path,
			// and uses the handle's current message.
			afm(GetHandleMessage((ManagedHandle*)_this), ex);
		}
		catch
		{
			if (countTaken)
			{
				CompleteExitOnError(_this, null);
			}
			afm(GetHandleMessage((ManagedHandle*)_this), (Exception)null);
		}
	}

	/// <summary>
	/// Allocates the message handle into the native object's first four bytes and returns the same
	/// pointer; DisposeHandle is the matching release.
	/// </summary>
	internal unsafe static CrtSupport.LanguageSupport* InitHandle(CrtSupport.LanguageSupport* _this)
	{
		AllocateGcHandle((ManagedHandle*)_this);
		return _this;
	}

	internal unsafe static void DisposeHandle(CrtSupport.LanguageSupport* _this)
	{
		FreeGcHandle((ManagedHandle*)_this);
	}

	/// <summary>
	/// GCHandle.Alloc(null) gives a Normal handle with no target yet; its value is written as a
	/// 32-bit int into the first four bytes, where the Get, Set and Free helpers read it back.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ManagedHandle* AllocateGcHandle(ManagedHandle* _this)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)_this = (int)value.ToPointer();
		return _this;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeGcHandle(ManagedHandle* _this)
	{
		IntPtr value = new IntPtr(*(int*)_this);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)_this = 0;
	}

	/// <summary>
	/// Replaces the handle's target with msg and returns the same pointer; the previous string is
	/// no longer reachable through the handle.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ManagedHandle* SetHandleMessage(ManagedHandle* _this, string msg)
	{
		IntPtr value = new IntPtr(*(int*)_this);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = msg;
		return _this;
	}

	/// <summary>
	/// AllocateGcHandle leaves the target null, so before any SetHandleMessage call this returns
	/// null.
	/// </summary>
	internal unsafe static string GetHandleMessage(ManagedHandle* _this)
	{
		IntPtr value = new IntPtr(*(int*)_this);
		GCHandle gCHandle = (GCHandle)value;
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// Turns the stored handle value back into a GCHandle and returns it boxed as ValueType, or
	/// null when no handle value is stored.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ValueType GetCookieValue()
	{
		if (cookieHandle != null)
		{
			IntPtr value = new IntPtr(cookieHandle);
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	/// <summary>
	/// cookieHandle is cleared before StoreCookie records value.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void SetCookieValue(object value)
	{
		cookieHandle = null;
		StoreCookie(value);
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasCookie()
	{
		return GetCookieObject() != null;
	}

	/// <summary>
	/// Creates a fresh lock object only when none exists, restarting nestingDepth at 0; every call
	/// then adds one. E.g. two calls starting with no cookie give a depth of 2, and two releases
	/// are needed before RemoveCookie runs.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void EnsureCookie()
	{
		if (!HasCookie())
		{
			object lockTarget = new object();
			cookieHandle = null;
			StoreCookie(lockTarget);
			nestingDepth = 0;
		}
		nestingDepth++;
	}

	/// <summary>
	/// Mirrors EnsureCookie: the cookie is removed only when the count lands on exactly 0.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ReleaseCookieRef()
	{
		nestingDepth--;
		if (nestingDepth == 0)
		{
			RemoveCookie();
		}
	}

	/// <summary>
	/// Locks whatever GetCookieObject returns, with no existence check; if that is null,
	/// Monitor.Enter throws ArgumentNullException. TryEnterCookieLock is the checked variant.
	/// </summary>
	[DebuggerStepThrough]
	internal static void EnterCookieLock()
	{
		Monitor.Enter(GetCookieObject());
	}

	[DebuggerStepThrough]
	internal static void ExitCookieLock()
	{
		Monitor.Exit(GetCookieObject());
	}

	/// <summary>
	/// Returns whether a lock was actually taken, so a true result can be paired with
	/// TryExitCookieLock.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterCookieLock()
	{
		bool result = false;
		if (HasCookie())
		{
			Monitor.Enter(GetCookieObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitCookieLock()
	{
		bool result = false;
		if (HasCookie())
		{
			Monitor.Exit(GetCookieObject());
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference, creating the cookie if needed, then reports whether a cookie now exists.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureAndCheckCookie()
	{
		EnsureCookie();
		return HasCookie();
	}

	/// <summary>
	/// Same body as ReleaseCookieRef: decrement, and remove the cookie when the count reaches
	/// exactly 0.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ReleaseCookieRefCounted()
	{
		nestingDepth--;
		if (nestingDepth == 0)
		{
			RemoveCookie();
		}
	}

	/// <summary>
	/// Sets up an empty exit list: 128 bytes of unmanaged memory hold 32 entries of 4 bytes each,
	/// begin is kept in encoded form, and end equals begin. Returns 1 after setup, or 0 with
	/// nothing allocated when no cookie exists.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (EnsureAndCheckCookie() == true)
		{
			// Marshal.AllocHGlobal throws OutOfMemoryException on failure instead of returning
			// zero.
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			exitListBegin = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			exitListEnd = exitListBegin;
			exitListSize = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same setup for the app-domain exit list, except that the result is 1 whether or not the
	/// allocation happened.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (EnsureAndCheckCookie() == true)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Copies nothing: assignment leaves _this as it was and returns it.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Container_base_aux* AssignContainerBase(std._Container_base_aux* _this, std._Container_base_aux* _Right)
	{
		return _this;
	}

	/// <summary>
	/// The message string sits 12 bytes into the exception object; the result is whatever afu
	/// returns for it.
	/// </summary>
	internal unsafe static sbyte* GetLogicErrorMessage(std.logic_error* _this)
	{
		sbyte* result = afu((StepTag*)((byte*)_this + 12));
		return result;
	}

	/// <summary>
	/// Same offset and call as GetLogicErrorMessage.
	/// </summary>
	internal unsafe static sbyte* GetRuntimeErrorMessage(std.runtime_error* _this)
	{
		sbyte* result = afu((StepTag*)((byte*)_this + 12));
		return result;
	}

	/// <summary>
	/// Registers pf to run at app-domain exit; a nonzero result from _atexit_m_appdomain is treated
	/// as failure and the process is ended through abort.
	/// </summary>
	internal unsafe static void _AtModuleExit_m(delegate*<void> pf)
	{
		if (_atexit_m_appdomain(pf) != 0)
		{
			abort();
		}
	}

	/// <summary>
	/// A facet node is two 32-bit words: the next node at +0 and the facet pointer at +4.
	/// RegisterFacet and _Fac_tidy_m read and write the same layout.
	/// </summary>
	internal unsafe static std._Fac_node* InitFacNode(std._Fac_node* _this, std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg)
	{
		*(int*)_this = (int)_Nextarg;
		*(int*)((byte*)_this + 4) = (int)_Facptrarg;
		return _this;
	}

	/// <summary>
	/// Frees every node of the facet list between afw(0) and afx(0); facetList is null afterwards.
	/// </summary>
	internal unsafe static void _Fac_tidy_m()
	{
		std._Fac_node* node = null;
		bool locked = false;
		int state = 0;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// afw is called inside an empty-try finally, so a thread abort cannot land between
				// the call and setting locked; the outer finally calls afx only when afw has run.
				afw(state);
				locked = true;
			}
			// Pops nodes from the front: facetList moves to the next pointer before the node is
			// destroyed and deleted (flag 1), so the loop never reads a freed node. An empty list
			// skips the loop.
			while (facetList != null)
			{
				node = facetList;
				facetList = (std._Fac_node*)*(int*)facetList;
				DestroyFacNode(node, 1u);
			}
		}
		finally
		{
			if (locked)
			{
				afx(state);
			}
		}
	}

	/// <summary>
	/// Bit 0 of flags decides whether the node memory is also released with delete; other bits are
	/// ignored, and the pointer is returned either way.
	/// </summary>
	internal unsafe static void* DestroyFacNode(std._Fac_node* _this, uint flags)
	{
		ReleaseFacNode(_this);
		if ((flags & 1) != 0)
		{
			delete(_this);
		}
		return _this;
	}

	/// <summary>
	/// The first registration, made while facetList is still null, schedules _Fac_tidy_m for module
	/// exit; later ones only push. New nodes go on the front, so registering F1 then F2 gives F2,
	/// F1, null.
	/// </summary>
	internal unsafe static void RegisterFacet(std.locale.facet* _Facptrarg)
	{
		if (facetList == null)
		{
			_AtModuleExit_m(&_Fac_tidy_m);
		}
		// 8 bytes hold the two 4-byte fields of a facet node. When @new returns null, node is null
		// and facetList becomes null.
		std._Fac_node* ptr = (std._Fac_node*)@new(8u);
		bool built = false;
		std._Fac_node* node;
		try
		{
			if (ptr != null)
			{
				*(int*)ptr = (int)facetList;
				*(int*)((byte*)ptr + 4) = (int)_Facptrarg;
				node = ptr;
			}
			else
			{
				node = null;
			}
			built = true;
		}
		finally
		{
			// built is still false only if the try body threw before finishing, and then the raw
			// allocation is released.
			if (!built)
			{
				delete(ptr);
			}
		}
		facetList = node;
	}

	[SpecialName]
	internal unsafe static ReferenceSlot* AssignReference(ReferenceSlot* _this, ReferenceSlot* _Right)
	{
		return _this;
	}

	/// <summary>
	/// Uses a type defined in this module to reach this module's handle.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtSupport.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata method token of this module, resolves it to a method
	/// handle and returns that method's native entry point; the int cast keeps the low 32 bits, the
	/// size of a token.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Placement form: allocates nothing and returns _Where, so construction happens in memory the
	/// caller already owns; size is ignored.
	/// </summary>
	internal unsafe static void* @new(uint size, void* _Where)
	{
		void* result = _Where;
		return result;
	}

	/// <summary>
	/// Matching placement delete: there is nothing to release, since the placement form allocated
	/// nothing.
	/// </summary>
	internal unsafe static void delete(void* block, void* place)
	{
	}

	/// <summary>
	/// Stores the container pointer as a 32-bit value in the first word; GetAuxContainer reads it
	/// back from there.
	/// </summary>
	internal unsafe static std._Aux_cont* SetAuxContainer(std._Aux_cont* _this, std._Container_base_aux* _Pcont)
	{
		*(int*)_this = (int)_Pcont;
		return _this;
	}

	internal unsafe static std._Container_base_aux* GetAuxContainer(std._Aux_cont* _this)
	{
		std._Container_base_aux* result = (std._Container_base_aux*)*(int*)_this;
		return result;
	}

	internal unsafe static std._Container_base_aux* InitContainerBase(std._Container_base_aux* _this)
	{
		return _this;
	}

	/// <summary>
	/// Swaps the aux pointers stored at +0 of the two bases, then passes the already-swapped
	/// pointers on to SwapAuxContainers.
	/// </summary>
	internal unsafe static void SwapContainerBase(std._Container_base_aux* _Left, std._Container_base_aux* _Right)
	{
		SwapAuxPtrs((std._Aux_cont**)_Left, (std._Aux_cont**)_Right);
		SwapAuxContainers((std._Aux_cont*)*(int*)_Left, (std._Aux_cont*)*(int*)_Right);
	}

	internal unsafe static void DestroyContainerBase(std._Container_base_aux* _this)
	{
	}

	/// <summary>
	/// A 0 in the first word marks an iterator not bound to any container; IteratorBaseIsValid
	/// tests exactly this word.
	/// </summary>
	internal unsafe static std._Iterator_base_aux* InitIteratorBase(std._Iterator_base_aux* _this)
	{
		*(int*)_this = 0;
		return _this;
	}

	/// <summary>
	/// Copies the container's first word into the iterator, so iterators of the same container hold
	/// equal words and IteratorBaseEquals can tell them apart from those of other containers.
	/// </summary>
	internal unsafe static void AssignIteratorBase(std._Iterator_base_aux* _this, std._Container_base_aux* _Pcont)
	{
		*(int*)_this = *(int*)_Pcont;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorBaseEquals(std._Iterator_base_aux* _this, std._Iterator_base_aux* _Other)
	{
		return *(int*)_this == *(int*)_Other;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorBaseIsValid(std._Iterator_base_aux* _this)
	{
		return *(int*)_this != 0;
	}

	/// <summary>
	/// offset runs from 0 up to the value agi returns for the string at +36 of the config file; at
	/// each offset the byte ahm returns for _str at _index + offset is compared with the byte agh
	/// returns at offset. E.g. with agi returning 3, offsets 0 to 2 are checked against _index to
	/// _index + 2; agi returning 0 gives true at once, and the first mismatch gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MatchesConfigPrefix(FiniteStateMachine.ConfigFile* _this, StepTag* _str, uint _index)
	{
		uint offset = 0u;
		while (true)
		{
			uint position;
			bool result;
			if (offset < agi((StepTag*)((byte*)_this + 36)))
			{
				position = _index + offset;
				if (*ahm(_str, position) == *agh((StepTag*)((byte*)_this + 36), offset))
				{
					offset++;
					continue;
				}
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
	}

	/// <summary>
	/// The key tree sits 4 bytes into a config file; begin and end both work on that tree.
	/// </summary>
	internal unsafe static std.KeyTree.iterator* GetConfigBeginIterator(FiniteStateMachine.ConfigFile* _this, std.KeyTree.iterator* result)
	{
		BeginTreeIterator((std.KeyTree*)((byte*)_this + 4), result);
		return result;
	}

	internal unsafe static std.KeyTree.iterator* GetConfigEndIterator(FiniteStateMachine.ConfigFile* _this, std.KeyTree.iterator* result)
	{
		EndTreeIterator((std.KeyTree*)((byte*)_this + 4), result);
		return result;
	}

	/// <summary>
	/// The config tree is destroyed as a key tree at the same address.
	/// </summary>
	internal unsafe static void ClearConfigTree(std.ConfigTree* _this)
	{
		DestroyTree((std.KeyTree*)_this);
	}

	/// <summary>
	/// The three config files sit at +4, +68 and +132 of the config, 64 bytes apart after a 4-byte
	/// first field.
	/// </summary>
	internal unsafe static FiniteStateMachine.ConfigFile* GetFirstConfigFile(FiniteStateMachine.Config* _this)
	{
		FiniteStateMachine.ConfigFile* result = (FiniteStateMachine.ConfigFile*)((byte*)_this + 4);
		return result;
	}

	internal unsafe static FiniteStateMachine.ConfigFile* GetSecondConfigFile(FiniteStateMachine.Config* _this)
	{
		FiniteStateMachine.ConfigFile* result = (FiniteStateMachine.ConfigFile*)((byte*)_this + 68);
		return result;
	}

	internal unsafe static FiniteStateMachine.ConfigFile* GetThirdConfigFile(FiniteStateMachine.Config* _this)
	{
		FiniteStateMachine.ConfigFile* result = (FiniteStateMachine.ConfigFile*)((byte*)_this + 132);
		return result;
	}

	/// <summary>
	/// The handler pointer is stored at +4 of the handler object, as a full pointer: the managed
	/// callback does not live below 2 GiB.
	/// </summary>
	internal unsafe static void SetStepHandlerPtr(FiniteStateMachine.MyStepHandler* _this, void* _ptr)
	{
		*(void**)((byte*)_this + 4) = _ptr;
	}

	/// <summary>
	/// Bit 0 of flags decides whether the machine's memory is also released after
	/// DestroyStateMachine; the pointer is returned either way.
	/// </summary>
	internal unsafe static void* DestroyStateMachineWithFree(FiniteStateMachine.StateMachine* _this, uint flags)
	{
		DestroyStateMachine(_this);
		if ((flags & 1) != 0)
		{
			delete(_this);
		}
		void* result = _this;
		return result;
	}

	/// <summary>
	/// CommandParams is a string vector at offset 0, so constructing, destroying, filling and
	/// clearing it all go straight to the string vector helpers.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.CommandParams* InitCommandParams(FiniteStateMachine.StateMachine.CommandParams* _this)
	{
		InitStringVector((std.StringVector*)_this);
		return _this;
	}

	internal unsafe static void DestroyCommandParams(FiniteStateMachine.StateMachine.CommandParams* _this)
	{
		DestroyStringVector((std.StringVector*)_this);
	}

	/// <summary>
	/// Clears the state bitset and sets both the status index (+32) and the end status index
	/// (+14372) to -1. With both at -1, IsEndStatusCurrent returns true before anything has been
	/// selected.
	/// </summary>
	internal unsafe static void ResetStateMachine(FiniteStateMachine.StateMachine* _this)
	{
		// The bitset takes the first 32 bytes, so zeroing it leaves the status entries that begin
		// at +36 untouched.
		ZeroBitset((FiniteStateMachine.Bitset*)_this);
		*(int*)((byte*)_this + 32) = -1;
		*(int*)((byte*)_this + 14372) = -1;
	}

	/// <summary>
	/// Full reset: the bitset and both indexes first, then each of the 256 status entries through
	/// ResetAllSteps.
	/// </summary>
	internal unsafe static void ClearStateMachine(FiniteStateMachine.StateMachine* _this)
	{
		ResetStateMachine(_this);
		ResetAllSteps(_this);
	}

	/// <summary>
	/// Looks the object up in the object-to-status map at +14376 and passes the index to
	/// SetCurrentStatusIndex, which rejects anything outside 0 to 255; an out-of-range lookup
	/// result therefore returns false and leaves the current status as it was.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetStatusFromObj(FiniteStateMachine.StateMachine* _this, StepTag* _obj)
	{
		int index = FindStatusIndex((FiniteStateMachine.ObjToStatus*)((byte*)_this + 14376), _obj);
		return SetCurrentStatusIndex(_this, index);
	}

	/// <summary>
	/// Same lookup as SetStatusFromObj, but the index goes to SetEndStatusIndex and the field at
	/// +14372.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetEndStatusFromObj(FiniteStateMachine.StateMachine* _this, StepTag* _obj)
	{
		int index = FindStatusIndex((FiniteStateMachine.ObjToStatus*)((byte*)_this + 14376), _obj);
		return SetEndStatusIndex(_this, index);
	}

	/// <summary>
	/// The step handler is stored as a 32-bit value at +14380, with the tag streamer right after it
	/// at +14384.
	/// </summary>
	internal unsafe static void SetStepHandler(FiniteStateMachine.StateMachine* _this, FiniteStateMachine.StateMachine.StepHandler* _hdl)
	{
		*(int*)((byte*)_this + 14380) = (int)_hdl;
	}

	internal unsafe static void SetTagStreamer(FiniteStateMachine.StateMachine* _this, FiniteStateMachine.StateMachine.TagStreamer* _str)
	{
		*(int*)((byte*)_this + 14384) = (int)_str;
	}

	/// <summary>
	/// Each status entry is 56 bytes starting at +36, and its tag string sits 28 bytes into the
	/// entry. E.g. index 2 writes at 36 + 2 * 56 + 28 = 176. Indexes outside 0 to 255 return false
	/// and write nothing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetTagAt(FiniteStateMachine.StateMachine* _this, int _index, StepTag* _tag)
	{
		if (_index < 0 || (uint)_index >= 256u)
		{
			return false;
		}
		agg((StepTag*)((byte*)_this + 36 + _index * 56 + 28), _tag);
		return true;
	}

	/// <summary>
	/// Looks the object up in the command map and hands the resulting index and _exact on to
	/// StepOnCommandIndex, whose result is returned.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StepOnCommand(FiniteStateMachine.StateMachine* _this, StepTag* _obj, [MarshalAs(UnmanagedType.U1)] bool _exact)
	{
		int index = FindCommandIndexOf((FiniteStateMachine.ObjToCommand*)((byte*)_this + 14377), _obj);
		return StepOnCommandIndex(_this, index, _exact);
	}

	/// <summary>
	/// Both indexes are stored as ints, so this is also true when both hold the same valid status
	/// index.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEndStatusCurrent(FiniteStateMachine.StateMachine* _this)
	{
		return *(int*)((byte*)_this + 32) == *(int*)((byte*)_this + 14372);
	}

	/// <summary>
	/// Fixed at 256, the size of the status table and the bound used by the index checks in this
	/// class.
	/// </summary>
	internal unsafe static int GetMaxStatusCount(FiniteStateMachine.StateMachine* _this)
	{
		int result = 256;
		return result;
	}

	internal unsafe static FiniteStateMachine.Bitset* InitBitset(FiniteStateMachine.Bitset* _this)
	{
		// A new bitset starts with all 256 bits clear.
		ZeroBitset(_this);
		return _this;
	}

	internal unsafe static void DestroyBitset(FiniteStateMachine.Bitset* _this)
	{
	}

	/// <summary>
	/// Walks the eight 32-bit words of two 256-bit sets and stops at the first word where both have
	/// a bit set. E.g. bit 37 set in both lies in word 1 (37 / 32), so the result is true at word
	/// 1; two empty sets give false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BitsetIntersects(FiniteStateMachine.Bitset* _this, FiniteStateMachine.Bitset* _other)
	{
		int word = 0;
		bool result;
		while (true)
		{
			if (word < 8)
			{
				if ((*(int*)((byte*)_this + word * 4) & *(int*)((byte*)_other + word * 4)) != 0)
				{
					result = true;
					break;
				}
				word++;
				continue;
			}
			result = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// The default step notifications do nothing.
	/// </summary>
	internal unsafe static void OnStepIndexes(FiniteStateMachine.StateMachine.StepHandler* _this, int _src, int _tgt)
	{
	}

	internal unsafe static void OnStepTags(FiniteStateMachine.StateMachine.StepHandler* _this, StepTag* _src, StepTag* _tgt)
	{
	}

	/// <summary>
	/// Begin uses the node stored in the sentinel's left link; InitTree and ClearTree point that
	/// link at the sentinel itself, so an empty tree gives begin equal to end.
	/// </summary>
	internal unsafe static std.KeyTree.iterator* BeginTreeIterator(std.KeyTree* _this, std.KeyTree.iterator* result)
	{
		MakeIterator(result, *GetHeadPtr(_this), _this);
		return result;
	}

	/// <summary>
	/// End is the sentinel head node whose pointer is stored at +24 of the tree.
	/// </summary>
	internal unsafe static std.KeyTree.iterator* EndTreeIterator(std.KeyTree* _this, std.KeyTree.iterator* result)
	{
		MakeIterator(result, (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24), _this);
		return result;
	}

	/// <summary>
	/// The element count is kept at +28 of the tree.
	/// </summary>
	internal unsafe static uint GetTreeSize(std.KeyTree* _this)
	{
		uint result = (uint)(*(int*)((byte*)_this + 28));
		return result;
	}

	/// <summary>
	/// Frees every node under the root, then points the sentinel's parent, left and right links
	/// back at the sentinel and sets the count to 0, the same state InitTree leaves.
	/// </summary>
	internal unsafe static void ClearTree(std.KeyTree* _this)
	{
		EraseTreeNodes(_this, *GetRootPtr(_this));
		*GetRootPtr(_this) = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		*(int*)((byte*)_this + 28) = 0;
		*GetHeadPtr(_this) = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		*GetTailPtr(_this) = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
	}

	internal unsafe static std.TreeEntry* GetIteratorValue(std.KeyTree.iterator* _this)
	{
		std.TreeEntry* result = GetIteratorNode(_this);
		return result;
	}

	internal unsafe static std.KeyTree.iterator* IncrementIterator(std.KeyTree.iterator* _this)
	{
		// The mutable iterator shares its layout with the const iterator, so stepping goes through
		// the checked AdvanceIter.
		PreIncrementConst((std.KeyTree.const_iterator*)_this);
		std.KeyTree.iterator* result = _this;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConstIteratorNotEquals(std.KeyTree.const_iterator* _this, std.KeyTree.const_iterator* _Right)
	{
		return !ConstIteratorEquals(_this, _Right);
	}

	/// <summary>
	/// Appends rather than replaces, so repeated calls build up the list until ResetCommandParams
	/// clears it.
	/// </summary>
	internal unsafe static void SetCommandData(FiniteStateMachine.StateMachine.CommandParams* _this, StepTag* _data)
	{
		AppendString((std.StringVector*)_this, _data);
	}

	internal unsafe static void ResetCommandParams(FiniteStateMachine.StateMachine.CommandParams* _this)
	{
		ClearStrings((std.StringVector*)_this);
	}

	/// <summary>
	/// Status and step both start with a bitset at offset 0, and destroying them means destroying
	/// that bitset.
	/// </summary>
	internal unsafe static void DestroyStatus(FiniteStateMachine.StateMachine.Status* _this)
	{
		DestroyBitset((FiniteStateMachine.Bitset*)_this);
	}

	internal unsafe static void DestroyStep(FiniteStateMachine.StateMachine.Step* _this)
	{
		DestroyBitset((FiniteStateMachine.Bitset*)_this);
	}

	/// <summary>
	/// Each destructor in this chain forwards to the base part at the same address, ending at
	/// DestroyTreeAux.
	/// </summary>
	internal unsafe static void DestroyTreeContainer(std.TreeContainer* _this)
	{
		DestroyTreeValue((std.TreeValue*)_this);
	}

	internal unsafe static void DestroyVectorContainer(std.VectorContainer* _this)
	{
		DestroyVectorValue((std.VectorValue*)_this);
	}

	internal unsafe static void DestroyTreeValue(std.TreeValue* _this)
	{
		DestroyTreeNodeHolder((std.TreeNodeHolder*)_this);
	}

	internal unsafe static void DestroyTreeNodeHolder(std.TreeNodeHolder* _this)
	{
		DestroyTreePtrHolder((std.TreePtrHolder*)_this);
	}

	internal unsafe static void DestroyTreePtrHolder(std.TreePtrHolder* _this)
	{
		DestroyTreeAux((std.TreeAuxHolder*)_this);
	}

	/// <summary>
	/// The unsigned cast also maps negative values above 255, so the range check holds for both
	/// ends. E.g. 255 is stored; 256 and -1 return false and leave +32 unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetCurrentStatusIndex(FiniteStateMachine.StateMachine* _this, int _index)
	{
		if (_index < 0 || (uint)_index >= 256u)
		{
			return false;
		}
		*(int*)((byte*)_this + 32) = _index;
		return true;
	}

	/// <summary>
	/// The same 0 to 255 range rule applies to the end status index at +14372.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetEndStatusIndex(FiniteStateMachine.StateMachine* _this, int _index)
	{
		if (_index < 0 || (uint)_index >= 256u)
		{
			return false;
		}
		*(int*)((byte*)_this + 14372) = _index;
		return true;
	}

	/// <summary>
	/// 256 entries of 56 bytes from +36 end at 36 + 256 * 56 = 14372, exactly where the end status
	/// index begins.
	/// </summary>
	internal unsafe static void ResetAllSteps(FiniteStateMachine.StateMachine* _this)
	{
		for (int index = 0; index < 256; index++)
		{
			ResetStepAt(_this, index);
		}
	}

	/// <summary>
	/// A step is valid when its status index is between 0 and 255 and the step number is below
	/// that status's step list count. The list sits at offset 4 of the status's 56-byte entry.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsValidStepIndex(FiniteStateMachine.StateMachine* _this, int _index, int _step)
	{
		bool result;
		if (_index < 0 || _index >= 256)
		{
			result = false;
		}
		else if (_step < 0 || _step >= (int)GetStepCount((std.StepVector*)((byte*)_this + 36 + _index * 56 + 4)))
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// The bits begin at offset 0 of the bitset, so its address is the address of the bits.
	/// </summary>
	internal unsafe static void* GetBitsetPointer(FiniteStateMachine.Bitset* _this)
	{
		void* result = _this;
		return result;
	}

	internal unsafe static void ZeroBitset(FiniteStateMachine.Bitset* _this)
	{
		memset(_this, 0, 32u);
	}

	/// <summary>
	/// Splits a bit number into a 32-bit word index and a bit offset. E.g. 70 gives word 2, offset
	/// 6. A negative _pos gives a negative word and offset, since C# division truncates toward
	/// zero.
	/// </summary>
	internal unsafe static void GetBitPosition(FiniteStateMachine.Bitset* _this, int _pos, int* _index, int* _offset)
	{
		*_index = _pos / 32;
		*_offset = _pos % 32;
	}

	/// <summary>
	/// Steps are 40 bytes each, so the count is (end - begin) / 40. E.g. begin 0x1000 and end
	/// 0x1078 give 120 / 40 = 3; an unallocated vector with both null gives 0.
	/// </summary>
	internal unsafe static uint GetStepCount(std.StepVector* _this)
	{
		uint result = (uint)((*(int*)((byte*)_this + 16) - *(int*)((byte*)_this + 12)) / 40);
		return result;
	}

	/// <summary>
	/// The check is against the count, not the capacity; the address is begin + _Pos * 40.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* GetStepAt(std.StepVector* _this, uint _Pos)
	{
		if (_Pos >= GetStepCount(_this))
		{
			_invalid_parameter_noinfo();
		}
		FiniteStateMachine.StateMachine.Step* result = (FiniteStateMachine.StateMachine.Step*)(*(int*)((byte*)_this + 12) + (int)(_Pos * 40u));
		return result;
	}

	/// <summary>
	/// Same check and address as GetStepAt.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* GetStepAtChecked(std.StepVector* _this, uint _Pos)
	{
		if (_Pos >= GetStepCount(_this))
		{
			_invalid_parameter_noinfo();
		}
		FiniteStateMachine.StateMachine.Step* result = (FiniteStateMachine.StateMachine.Step*)(*(int*)((byte*)_this + 12) + (int)(_Pos * 40u));
		return result;
	}

	/// <summary>
	/// The key is the first field of the entry at +24 of the node.
	/// </summary>
	internal unsafe static StepTag* GetNodeKey(std.TreeNodeHolder._Node* _Pnode)
	{
		StepTag* result = GetKeyFromValue(GetNodeValue(_Pnode));
		return result;
	}

	/// <summary>
	/// The iterator lands on the first node whose key is not less than _Keyval, or on the end
	/// sentinel when there is none.
	/// </summary>
	internal unsafe static std.KeyTree.iterator* LowerBoundIterator(std.KeyTree* _this, std.KeyTree.iterator* result, StepTag* _Keyval)
	{
		MakeIterator(result, FindKeyNode(_this, _Keyval), _this);
		return result;
	}

	/// <summary>
	/// Frees a subtree by walking its left spine: for each node it recurses into the right subtree
	/// first, then reads the left link before freeing the node, so it never reads a link out of
	/// freed memory. Only right subtrees recurse, and a nil node stops each walk.
	/// </summary>
	internal unsafe static void EraseTreeNodes(std.KeyTree* _this, std.TreeNodeHolder._Node* _Rootnode)
	{
		std.TreeNodeHolder._Node* node = _Rootnode;
		while (*IsNodeNil(node) == 0)
		{
			EraseTreeNodes(_this, *GetRightPtr(node));
			node = *GetLeftPtr(node);
			// _Rootnode here is the current node of the walk, not the original root; it moves to
			// the saved left child at the end of each pass.
			DestroyNode((std.NodeAllocator*)((byte*)_this + 12), _Rootnode);
			DeallocateNode((std.NodeAllocator*)((byte*)_this + 12), _Rootnode, 1u);
			_Rootnode = node;
		}
	}

	/// <summary>
	/// The sentinel's left, right and parent links serve as the tree's begin, last and root
	/// pointers, all reached through the node pointer at +24.
	/// </summary>
	internal unsafe static std.TreeNodeHolder._Node** GetHeadPtr(std.KeyTree* _this)
	{
		std.TreeNodeHolder._Node** result = GetLeftPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24));
		return result;
	}

	internal unsafe static std.TreeNodeHolder._Node** GetTailPtr(std.KeyTree* _this)
	{
		std.TreeNodeHolder._Node** result = GetRightPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24));
		return result;
	}

	internal unsafe static std.TreeNodeHolder._Node** GetRootPtr(std.KeyTree* _this)
	{
		std.TreeNodeHolder._Node** result = GetParentPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24));
		return result;
	}

	internal unsafe static IndexSlot* InitIndexSlot(IndexSlot* _this)
	{
		return _this;
	}

	/// <summary>
	/// The ordering comes from agy; FindKeyNode's lower-bound search needs it to behave as a strict
	/// less-than.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsKeyLess(std.KeyLess* _this, StepTag* _Left, StepTag* _Right)
	{
		return agy(_Left, _Right);
	}

	internal unsafe static HandleSlot* InitHandleSlot(HandleSlot* _this)
	{
		return _this;
	}

	[SpecialName]
	internal unsafe static HandleSlot* AssignHandleSlot(HandleSlot* _this, HandleSlot* _Right)
	{
		return _this;
	}

	/// <summary>
	/// Binds the iterator to _Plist and places it on _Pnode.
	/// </summary>
	internal unsafe static std.KeyTree.iterator* MakeIterator(std.KeyTree.iterator* _this, std.TreeNodeHolder._Node* _Pnode, std.KeyTree* _Plist)
	{
		InitConstIterator((std.KeyTree.const_iterator*)_this, _Pnode, _Plist);
		return _this;
	}

	internal unsafe static std.TreeEntry* GetIteratorNode(std.KeyTree.iterator* _this)
	{
		std.TreeEntry* result = DereferenceIter((std.KeyTree.const_iterator*)_this);
		return result;
	}

	internal unsafe static std.KeyTree.const_iterator* PreIncrementConst(std.KeyTree.const_iterator* _this)
	{
		AdvanceIter(_this);
		std.KeyTree.const_iterator* result = _this;
		return result;
	}

	/// <summary>
	/// Comparing an unbound iterator, or iterators of two different trees, triggers
	/// _invalid_parameter_noinfo; the result compares the node pointers at +4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConstIteratorEquals(std.KeyTree.const_iterator* _this, std.KeyTree.const_iterator* _Right)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this) || !IteratorBaseEquals((std._Iterator_base_aux*)_this, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((byte*)_this + 4) == *(int*)((byte*)_Right + 4);
	}

	/// <summary>
	/// Reads the node pointer at +4 without any check.
	/// </summary>
	internal unsafe static std.TreeNodeHolder._Node* GetIteratorNodeRaw(std.KeyTree.const_iterator* _this)
	{
		std.TreeNodeHolder._Node* result = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4);
		return result;
	}

	/// <summary>
	/// Vector begin is at +12 and end at +16; the iterator records the vector as its container so
	/// later checks can read those bounds.
	/// </summary>
	internal unsafe static std.StringVectorIterator* BeginStrings(std.StringVector* _this, std.StringVectorIterator* result)
	{
		InitVectorIter(result, (StepTag*)*(int*)((byte*)_this + 12), (std._Container_base_aux*)_this);
		return result;
	}

	internal unsafe static std.StringVectorIterator* EndStrings(std.StringVector* _this, std.StringVectorIterator* result)
	{
		InitVectorIter(result, (StepTag*)*(int*)((byte*)_this + 16), (std._Container_base_aux*)_this);
		return result;
	}

	/// <summary>
	/// Reserves exactly _Capacity strings. Zero reserves nothing and returns false, leaving begin,
	/// end and capacity all null. A count above GetStringVectorMaxSize throws a length error before
	/// anything is allocated. On success end equals begin, and capacity is begin + _Capacity * 28.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool InitVector(std.StringVector* _this, uint _Capacity)
	{
		*(int*)((byte*)_this + 12) = 0;
		*(int*)((byte*)_this + 16) = 0;
		*(int*)((byte*)_this + 20) = 0;
		bool result;
		if (_Capacity == 0)
		{
			result = false;
		}
		else
		{
			if (GetStringVectorMaxSize(_this) < _Capacity)
			{
				ThrowLengthError();
			}
			else
			{
				*(int*)((byte*)_this + 12) = (int)AllocateStrings((HandleSlot*)((byte*)_this + 8), _Capacity);
				*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 12);
				*(int*)((byte*)_this + 20) = *(int*)((byte*)_this + 12) + (int)_Capacity * 28;
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Destroys the live strings in begin to end, then releases the whole block, whose size in
	/// entries is (capacity end - begin) / 28. All three pointers are zeroed whether or not
	/// anything was allocated, so a second call only zeroes again.
	/// </summary>
	internal unsafe static void ClearVector(std.StringVector* _this)
	{
		if (*(int*)((byte*)_this + 12) != 0)
		{
			DeallocateRange(_this, (StepTag*)*(int*)((byte*)_this + 12), (StepTag*)*(int*)((byte*)_this + 16));
			DeallocateStrings((HandleSlot*)((byte*)_this + 8), (StepTag*)*(int*)((byte*)_this + 12), (uint)((*(int*)((byte*)_this + 20) - *(int*)((byte*)_this + 12)) / 28));
		}
		*(int*)((byte*)_this + 12) = 0;
		*(int*)((byte*)_this + 16) = 0;
		*(int*)((byte*)_this + 20) = 0;
	}

	/// <summary>
	/// Rejects an unbound iterator and one at or past end, comparing as unsigned 32-bit values,
	/// then returns the raw element pointer.
	/// </summary>
	internal unsafe static StepTag* GetValueAt(std.StringVectorIterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)_this + 4)) >= (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		StepTag* result = (StepTag*)*(int*)((byte*)_this + 4);
		return result;
	}

	/// <summary>
	/// Strings are 28 bytes apart, so from 0x2000 the next element is 0x201C; moving from end is
	/// rejected.
	/// </summary>
	internal unsafe static std.StringVectorIterator* IncrementIter(std.StringVectorIterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)_this + 4)) >= (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)_this + 4) = *(int*)((byte*)_this + 4) + 28;
		std.StringVectorIterator* result = _this;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualsIter(std.StringVectorIterator* _this, std.StringVectorIterator* _Right)
	{
		return !VectorIterEquals(_this, _Right);
	}

	internal unsafe static void DestroyVectorAux(std.ContainerBase* _this)
	{
		DestroyAuxBase((std.ContainerAuxBase*)_this);
	}

	/// <summary>
	/// Equal only when all 32 bytes, and so all 256 bits, match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BitsetEquals(FiniteStateMachine.Bitset* _this, FiniteStateMachine.Bitset* _other)
	{
		return memcmp(_this, _other, 32u) == 0;
	}

	/// <summary>
	/// 0 for an unallocated vector; otherwise (capacity end - begin) / 40. E.g. 200 reserved bytes
	/// give 5 steps.
	/// </summary>
	internal unsafe static uint GetStepVectorCapacity(std.StepVector* _this)
	{
		if (*(int*)((byte*)_this + 12) == 0)
		{
			return 0u;
		}
		return (uint)((*(int*)((byte*)_this + 20) - *(int*)((byte*)_this + 12)) / 40);
	}

	/// <summary>
	/// Begin and end of a step vector are read from +12 and +16, as for string vectors.
	/// </summary>
	internal unsafe static std.StepIterator* BeginSteps(std.StepVector* _this, std.StepIterator* result)
	{
		InitStepIter(result, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (std._Container_base_aux*)_this);
		return result;
	}

	internal unsafe static std.StepIterator* EndSteps(std.StepVector* _this, std.StepIterator* result)
	{
		InitStepIter(result, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16), (std._Container_base_aux*)_this);
		return result;
	}

	/// <summary>
	/// Same pattern as ClearVector with 40-byte steps: destroy the live range, release the block
	/// sized by capacity, then zero begin, end and capacity end.
	/// </summary>
	internal unsafe static void ClearStepVector(std.StepVector* _this)
	{
		if (*(int*)((byte*)_this + 12) != 0)
		{
			DeallocateStepRange(_this, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16));
			DeallocateSteps((LengthSlot*)((byte*)_this + 8), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (uint)((*(int*)((byte*)_this + 20) - *(int*)((byte*)_this + 12)) / 40));
		}
		*(int*)((byte*)_this + 12) = 0;
		*(int*)((byte*)_this + 16) = 0;
		*(int*)((byte*)_this + 20) = 0;
	}

	/// <summary>
	/// Constructs _Count copies of *_Val in raw memory at _Ptr and returns the address just past
	/// them, _Ptr + _Count * 40.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* FillStepRange(std.StepVector* _this, FiniteStateMachine.StateMachine.Step* _Ptr, uint _Count, FiniteStateMachine.StateMachine.Step* _Val)
	{
		UninitFillSteps(_Ptr, _Count, _Val, (LengthSlot*)((byte*)_this + 8));
		FiniteStateMachine.StateMachine.Step* result = (FiniteStateMachine.StateMachine.Step*)((byte*)_Ptr + (int)(_Count * 40u));
		return result;
	}

	/// <summary>
	/// The count is ignored; one delete releases the whole block.
	/// </summary>
	internal unsafe static void DeallocateAuxCont(std.AuxAllocator* _this, std._Aux_cont* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Node layout: left at +0, parent at +8, right at +16 (links are full pointers), entry at +24,
	/// colour byte at +80 and nil flag byte at +81. Every offset in the tree helpers depends on this
	/// layout.
	/// </summary>
	internal unsafe static sbyte* IsNodeNil(std.TreeNodeHolder._Node* _Pnode)
	{
		sbyte* result = (sbyte*)((byte*)_Pnode + 81);
		return result;
	}

	internal unsafe static std.TreeNodeHolder._Node** GetLeftPtr(std.TreeNodeHolder._Node* _Pnode)
	{
		std.TreeNodeHolder._Node** result = (std.TreeNodeHolder._Node**)_Pnode;
		return result;
	}

	internal unsafe static std.TreeNodeHolder._Node** GetParentPtr(std.TreeNodeHolder._Node* _Pnode)
	{
		std.TreeNodeHolder._Node** result = (std.TreeNodeHolder._Node**)((byte*)_Pnode + 8);
		return result;
	}

	internal unsafe static std.TreeNodeHolder._Node** GetRightPtr(std.TreeNodeHolder._Node* _Pnode)
	{
		std.TreeNodeHolder._Node** result = (std.TreeNodeHolder._Node**)((byte*)_Pnode + 16);
		return result;
	}

	internal unsafe static std.TreeEntry* GetNodeValue(std.TreeNodeHolder._Node* _Pnode)
	{
		std.TreeEntry* result = (std.TreeEntry*)((byte*)_Pnode + 24);
		return result;
	}

	/// <summary>
	/// Creates the sentinel head node, marks it nil and points its parent, left and right links at
	/// itself; an empty tree is root, begin and end all equal to the sentinel, with a count of 0.
	/// </summary>
	internal unsafe static void InitTree(std.KeyTree* _this)
	{
		*(int*)((byte*)_this + 24) = (int)CreateHeadNode(_this);
		*IsNodeNil((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24)) = 1;
		*GetRootPtr(_this) = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		*GetHeadPtr(_this) = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		*GetTailPtr(_this) = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		*(int*)((byte*)_this + 28) = 0;
	}

	/// <summary>
	/// Starts with the sentinel as the answer and walks from the root: a node whose key is less
	/// than _Keyval sends the search right, any other node becomes the candidate and the search
	/// goes left. E.g. keys A &lt; B &lt; C and a value between A and B give B; a value above C
	/// gives the sentinel.
	/// </summary>
	internal unsafe static std.TreeNodeHolder._Node* FindKeyNode(std.KeyTree* _this, StepTag* _Keyval)
	{
		std.TreeNodeHolder._Node* node = *GetRootPtr(_this);
		std.TreeNodeHolder._Node* result = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		while (*IsNodeNil(node) == 0)
		{
			if (IsKeyLess((std.KeyLess*)((byte*)_this + 8), GetNodeKey(node), _Keyval))
			{
				node = *GetRightPtr(node);
			}
			else
			{
				result = node;
				node = *GetLeftPtr(node);
			}
		}
		return result;
	}

	/// <summary>
	/// The key is the first field of a tree entry.
	/// </summary>
	internal unsafe static StepTag* GetKeyFromValue(std.TreeEntry* _Val)
	{
		StepTag* result = (StepTag*)_Val;
		return result;
	}

	[SpecialName]
	internal unsafe static IndexSlot* AssignIndexSlot(IndexSlot* _this, IndexSlot* _Right)
	{
		return _this;
	}

	/// <summary>
	/// The count is ignored; one delete releases the node.
	/// </summary>
	internal unsafe static void DeallocateNode(std.NodeAllocator* _this, std.TreeNodeHolder._Node* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Destroys the node's entry but does not release the node's memory; DeallocateNode does that.
	/// </summary>
	internal unsafe static void DestroyNode(std.NodeAllocator* _this, std.TreeNodeHolder._Node* _Ptr)
	{
		DestroyNodeAt(_Ptr);
	}

	internal unsafe static void DestroyNodePtr(std.NodePtrAllocator* _this, std.TreeNodeHolder._Node** _Ptr)
	{
		DestroyNodePtrAt(_Ptr);
	}

	/// <summary>
	/// The count is ignored; one delete releases the whole string block.
	/// </summary>
	internal unsafe static void DeallocateStrings(HandleSlot* _this, StepTag* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	internal unsafe static StepTag* AllocateStrings(HandleSlot* _this, uint _Count)
	{
		StepTag* result = AllocateStringBlock(_Count, 0);
		return result;
	}

	/// <summary>
	/// Leaves the iterator unbound, with a null node at +4.
	/// </summary>
	internal unsafe static std.KeyTree.const_iterator* InitConstIterator(std.KeyTree.const_iterator* _this)
	{
		InitConstIter((std.ConstTreeIterBase*)_this);
		*(int*)((byte*)_this + 4) = 0;
		return _this;
	}

	/// <summary>
	/// The node pointer is stored before the tree pointer is checked; binding copies the tree's
	/// first word into the iterator.
	/// </summary>
	internal unsafe static std.KeyTree.const_iterator* InitConstIterator(std.KeyTree.const_iterator* _this, std.TreeNodeHolder._Node* _Pnode, std.KeyTree* _Plist)
	{
		InitConstIter((std.ConstTreeIterBase*)_this);
		*(int*)((byte*)_this + 4) = (int)_Pnode;
		if (_Plist == null)
		{
			_invalid_parameter_noinfo();
		}
		AssignIteratorBase((std._Iterator_base_aux*)_this, (std._Container_base_aux*)_Plist);
		return _this;
	}

	/// <summary>
	/// Rejects an unbound iterator and the end position, which is the sentinel stored at +24 of the
	/// tree.
	/// </summary>
	internal unsafe static std.TreeEntry* DereferenceIter(std.KeyTree.const_iterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if (*(int*)((byte*)_this + 4) == *(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 24))
		{
			_invalid_parameter_noinfo();
		}
		std.TreeEntry* result = GetNodeValue((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4));
		return result;
	}

	internal unsafe static std.KeyTree.const_iterator* PreDecrementConst(std.KeyTree.const_iterator* _this)
	{
		DecrementConstIter(_this);
		std.KeyTree.const_iterator* result = _this;
		return result;
	}

	/// <summary>
	/// Moving from the sentinel is rejected. With a right subtree the successor is that subtree's
	/// MinNode; otherwise it climbs while the current node is its parent's right child, and the
	/// parent reached first from a left child is the successor. From the largest node the climb
	/// reaches the sentinel, which is end.
	/// </summary>
	internal unsafe static void AdvanceIter(std.KeyTree.const_iterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if (*IsNodeNil((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4)) != 0)
		{
			_invalid_parameter_noinfo();
		}
		else if (*IsNodeNil(*GetRightPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4))) == 0)
		{
			*(int*)((byte*)_this + 4) = (int)MinNode(*GetRightPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4)));
		}
		else
		{
			std.TreeNodeHolder._Node* pNode;
			while (true)
			{
				pNode = *GetParentPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4));
				if (*IsNodeNil(pNode) != 0 || *(int*)((byte*)_this + 4) != (int)*GetRightPtr(pNode))
				{
					break;
				}
				*(int*)((byte*)_this + 4) = (int)pNode;
			}
			*(int*)((byte*)_this + 4) = (int)pNode;
		}
	}

	/// <summary>
	/// 0 for an unallocated vector; otherwise (capacity end - begin) / 28.
	/// </summary>
	internal unsafe static uint GetStringVectorCapacity(std.StringVector* _this)
	{
		if (*(int*)((byte*)_this + 12) == 0)
		{
			return 0u;
		}
		return (uint)((*(int*)((byte*)_this + 20) - *(int*)((byte*)_this + 12)) / 28);
	}

	internal unsafe static std.StringIterator* BeginStrings(std.StringVector* _this, std.StringIterator* result)
	{
		InitVectorIterAt(result, (StepTag*)*(int*)((byte*)_this + 12), (std._Container_base_aux*)_this);
		return result;
	}

	internal unsafe static std.StringIterator* EndStrings(std.StringVector* _this, std.StringIterator* result)
	{
		InitVectorIterAt(result, (StepTag*)*(int*)((byte*)_this + 16), (std._Container_base_aux*)_this);
		return result;
	}

	/// <summary>
	/// (end - begin) / 28, e.g. 84 bytes of live strings give 3.
	/// </summary>
	internal unsafe static uint GetVectorCount(std.StringVector* _this)
	{
		uint result = (uint)((*(int*)((byte*)_this + 16) - *(int*)((byte*)_this + 12)) / 28);
		return result;
	}

	/// <summary>
	/// The limit comes from GetMaxStrings, uint.MaxValue / 28.
	/// </summary>
	internal unsafe static uint GetStringVectorMaxSize(std.StringVector* _this)
	{
		uint result = GetMaxStrings((HandleSlot*)((byte*)_this + 8));
		return result;
	}

	/// <summary>
	/// Destroys the strings in the range without releasing their memory.
	/// </summary>
	internal unsafe static void DeallocateRange(std.StringVector* _this, StepTag* _First, StepTag* _Last)
	{
		DestroyStringRange(_First, _Last, (HandleSlot*)((byte*)_this + 8));
	}

	/// <summary>
	/// Constructs _Count copies of *_Val in raw memory and returns _Ptr + _Count * 28.
	/// </summary>
	internal unsafe static StepTag* FillStringVectorRange(std.StringVector* _this, StepTag* _Ptr, uint _Count, StepTag* _Val)
	{
		UninitFillStrings(_Ptr, _Count, _Val, (HandleSlot*)((byte*)_this + 8));
		StepTag* result = (StepTag*)((byte*)_Ptr + (int)(_Count * 28u));
		return result;
	}

	/// <summary>
	/// Accepts any pointer from begin to end inclusive, so end itself is a valid position; a null
	/// vector or a pointer outside that range triggers _invalid_parameter_noinfo. The comparisons
	/// are unsigned 32-bit.
	/// </summary>
	internal unsafe static std.StringVectorIterator* InitVectorIter(std.StringVectorIterator* _this, StepTag* _Ptr, std._Container_base_aux* _Pvector)
	{
		InitIter((std.StringIterBase*)_this);
		if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16)))
		{
			_invalid_parameter_noinfo();
		}
		AssignIteratorBase((std._Iterator_base_aux*)_this, _Pvector);
		*(int*)((byte*)_this + 4) = (int)_Ptr;
		std.StringVectorIterator* result = _this;
		return result;
	}

	/// <summary>
	/// Iterators of different vectors, or an unbound one, trigger _invalid_parameter_noinfo; the
	/// result compares the element pointers at +4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool VectorIterEquals(std.StringVectorIterator* _this, std.StringVectorIterator* _Right)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this) || !IteratorBaseEquals((std._Iterator_base_aux*)_this, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((byte*)_this + 4) == *(int*)((byte*)_Right + 4);
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* GetStepFromIter(std.StepIterator* _this)
	{
		FiniteStateMachine.StateMachine.Step* result = DereferenceStepIter((std.StepVectorIterator*)_this);
		return result;
	}

	internal unsafe static std.StepIterator* IncrementStepIter(std.StepIterator* _this)
	{
		IncrementStepVectorIter((std.StepVectorIterator*)_this);
		std.StepIterator* result = _this;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StepIterNotEquals(std.StepVectorIterator* _this, std.StepVectorIterator* _Right)
	{
		return !StepIterEquals(_this, _Right);
	}

	/// <summary>
	/// These base initialisers each end at InitIteratorBase, which writes 0 into the container word
	/// and leaves the iterator unbound.
	/// </summary>
	internal unsafe static std.ConstTreeIterBase* InitConstIter(std.ConstTreeIterBase* _this)
	{
		InitNodeIterBase((std.TreeIterBase*)_this);
		return _this;
	}

	internal unsafe static std.StringIterBase* InitIter(std.StringIterBase* _this)
	{
		InitStringIterBase((std.StringPtrIterBase*)_this);
		return _this;
	}

	internal unsafe static std.TreeIterBase* InitNodeIterBase(std.TreeIterBase* _this)
	{
		InitIteratorBase((std._Iterator_base_aux*)_this);
		return _this;
	}

	internal unsafe static std.StringPtrIterBase* InitStringIterBase(std.StringPtrIterBase* _this)
	{
		InitIteratorBase((std._Iterator_base_aux*)_this);
		return _this;
	}

	/// <summary>
	/// The whole 32-byte set is copied over, and _this is returned.
	/// </summary>
	internal unsafe static FiniteStateMachine.Bitset* AssignBitset(FiniteStateMachine.Bitset* _this, FiniteStateMachine.Bitset* _other)
	{
		CopyBitset(_this, _other);
		FiniteStateMachine.Bitset* result = _this;
		return result;
	}

	/// <summary>
	/// Same contract as InitVector for 40-byte steps: a capacity of 0 returns false with all
	/// pointers null, too many throws through ThrowStepLengthError, otherwise end equals begin and
	/// capacity end is begin + _Capacity * 40 (3 steps take 120 bytes).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool InitStepVector(std.StepVector* _this, uint _Capacity)
	{
		*(int*)((byte*)_this + 12) = 0;
		*(int*)((byte*)_this + 16) = 0;
		*(int*)((byte*)_this + 20) = 0;
		bool result;
		if (_Capacity == 0)
		{
			result = false;
		}
		else
		{
			if (GetStepVectorMaxSize(_this) < _Capacity)
			{
				ThrowStepLengthError();
			}
			else
			{
				*(int*)((byte*)_this + 12) = (int)AllocateSteps((LengthSlot*)((byte*)_this + 8), _Capacity);
				*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 12);
				*(int*)((byte*)_this + 20) = *(int*)((byte*)_this + 12) + (int)_Capacity * 40;
			}
			result = true;
		}
		return result;
	}

	internal unsafe static void DeallocateStepRange(std.StepVector* _this, FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last)
	{
		DestroyStepRange(_First, _Last, (LengthSlot*)((byte*)_this + 8));
	}

	internal unsafe static LengthSlot* InitLengthSlot(LengthSlot* _this)
	{
		return _this;
	}

	[SpecialName]
	internal unsafe static LengthSlot* AssignLengthSlot(LengthSlot* _this, LengthSlot* _Right)
	{
		return _this;
	}

	/// <summary>
	/// The count is ignored; one delete releases the whole step block.
	/// </summary>
	internal unsafe static void DeallocateSteps(LengthSlot* _this, FiniteStateMachine.StateMachine.Step* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	internal unsafe static std._Aux_cont* AllocateAuxCont(std.AuxAllocator* _this, uint _Count)
	{
		std._Aux_cont* result = AllocateAuxConts(_Count, 0);
		return result;
	}

	/// <summary>
	/// The colour byte sits at +80, right before the nil flag at +81.
	/// </summary>
	internal unsafe static sbyte* GetNodeColor(std.TreeNodeHolder._Node* _Pnode)
	{
		sbyte* result = (sbyte*)((byte*)_Pnode + 80);
		return result;
	}

	/// <summary>
	/// The limit is uint.MaxValue / 56, which is 76,695,844 entries.
	/// </summary>
	internal unsafe static uint GetTreeMaxSize(std.KeyTree* _this)
	{
		uint result = GetMaxEntries((IndexSlot*)((byte*)_this + 20));
		return result;
	}

	/// <summary>
	/// Lifts the right child above _Wherenode: the child's left subtree becomes _Wherenode's right
	/// subtree, the child takes _Wherenode's place under its parent or as root, and _Wherenode
	/// becomes its left child. In-order key order stays the same.
	/// </summary>
	internal unsafe static void RotateLeft(std.KeyTree* _this, std.TreeNodeHolder._Node* _Wherenode)
	{
		std.TreeNodeHolder._Node* ptr = *GetRightPtr(_Wherenode);
		*GetRightPtr(_Wherenode) = *GetLeftPtr(ptr);
		// Only a real node has its parent link rewritten; when the nil node is the sentinel, its
		// parent link is the tree's root pointer read by GetRootPtr and must not be overwritten
		// here.
		if (*IsNodeNil(*GetLeftPtr(ptr)) == 0)
		{
			*GetParentPtr(*GetLeftPtr(ptr)) = _Wherenode;
		}
		*GetParentPtr(ptr) = *GetParentPtr(_Wherenode);
		if (_Wherenode == *GetRootPtr(_this))
		{
			*GetRootPtr(_this) = ptr;
		}
		else if (_Wherenode == *GetLeftPtr(*GetParentPtr(_Wherenode)))
		{
			*GetLeftPtr(*GetParentPtr(_Wherenode)) = ptr;
		}
		else
		{
			*GetRightPtr(*GetParentPtr(_Wherenode)) = ptr;
		}
		*GetLeftPtr(ptr) = _Wherenode;
		*GetParentPtr(_Wherenode) = ptr;
	}

	/// <summary>
	/// Follows right links until the next one is nil, returning the largest node of the subtree;
	/// the input must itself be a real node.
	/// </summary>
	internal unsafe static std.TreeNodeHolder._Node* MaxNode(std.TreeNodeHolder._Node* _Pnode)
	{
		while (*IsNodeNil(*GetRightPtr(_Pnode)) == 0)
		{
			_Pnode = *GetRightPtr(_Pnode);
		}
		std.TreeNodeHolder._Node* result = _Pnode;
		return result;
	}

	/// <summary>
	/// Follows left links until the next one is nil, returning the smallest node of the subtree.
	/// </summary>
	internal unsafe static std.TreeNodeHolder._Node* MinNode(std.TreeNodeHolder._Node* _Pnode)
	{
		while (*IsNodeNil(*GetLeftPtr(_Pnode)) == 0)
		{
			_Pnode = *GetLeftPtr(_Pnode);
		}
		std.TreeNodeHolder._Node* result = _Pnode;
		return result;
	}

	/// <summary>
	/// Mirror of RotateLeft: the left child moves up, its right subtree becomes _Wherenode's left
	/// subtree, and _Wherenode becomes its right child.
	/// </summary>
	internal unsafe static void RotateRight(std.KeyTree* _this, std.TreeNodeHolder._Node* _Wherenode)
	{
		std.TreeNodeHolder._Node* ptr = *GetLeftPtr(_Wherenode);
		*GetLeftPtr(_Wherenode) = *GetRightPtr(ptr);
		if (*IsNodeNil(*GetRightPtr(ptr)) == 0)
		{
			*GetParentPtr(*GetRightPtr(ptr)) = _Wherenode;
		}
		*GetParentPtr(ptr) = *GetParentPtr(_Wherenode);
		if (_Wherenode == *GetRootPtr(_this))
		{
			*GetRootPtr(_this) = ptr;
		}
		else if (_Wherenode == *GetRightPtr(*GetParentPtr(_Wherenode)))
		{
			*GetRightPtr(*GetParentPtr(_Wherenode)) = ptr;
		}
		else
		{
			*GetLeftPtr(*GetParentPtr(_Wherenode)) = ptr;
		}
		*GetRightPtr(ptr) = _Wherenode;
		*GetParentPtr(_Wherenode) = ptr;
	}

	/// <summary>
	/// uint.MaxValue / 28 gives 153,391,689 strings.
	/// </summary>
	internal unsafe static uint GetMaxStrings(HandleSlot* _this)
	{
		return uint.MaxValue / 28u;
	}

	internal unsafe static std.KeyTree.iterator* DecrementIterator(std.KeyTree.iterator* _this)
	{
		PreDecrementConst((std.KeyTree.const_iterator*)_this);
		std.KeyTree.iterator* result = _this;
		return result;
	}

	/// <summary>
	/// From the sentinel, which is end, it moves to the node in the sentinel's right link, the
	/// largest node; an empty tree leaves it on the sentinel and that is rejected. With a left
	/// subtree it goes to that subtree's MaxNode; otherwise it climbs while it is a left child.
	/// </summary>
	internal unsafe static void DecrementConstIter(std.KeyTree.const_iterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if (*IsNodeNil((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4)) != 0)
		{
			*(int*)((byte*)_this + 4) = (int)*GetRightPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4));
			if (*IsNodeNil((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4)) != 0)
			{
				_invalid_parameter_noinfo();
			}
		}
		else if (*IsNodeNil(*GetLeftPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4))) == 0)
		{
			*(int*)((byte*)_this + 4) = (int)MaxNode(*GetLeftPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4)));
		}
		else
		{
			std.TreeNodeHolder._Node* pNode;
			while (true)
			{
				pNode = *GetParentPtr((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4));
				if (*IsNodeNil(pNode) != 0 || *(int*)((byte*)_this + 4) != (int)*GetLeftPtr(pNode))
				{
					break;
				}
				*(int*)((byte*)_this + 4) = (int)pNode;
			}
			if (*IsNodeNil((std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 4)) != 0)
			{
				_invalid_parameter_noinfo();
			}
			else
			{
				*(int*)((byte*)_this + 4) = (int)pNode;
			}
		}
	}

	/// <summary>
	/// Signed distance in elements, the byte difference divided by 28. E.g. 84 bytes apart gives 3,
	/// and _Right ahead of _this gives a negative value.
	/// </summary>
	internal unsafe static int IteratorDistance(std.StringVectorIterator* _this, std.StringVectorIterator* _Right)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this) || !IteratorBaseEquals((std._Iterator_base_aux*)_this, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		int result = (*(int*)((byte*)_this + 4) - *(int*)((byte*)_Right + 4)) / 28;
		return result;
	}

	internal unsafe static std.StepIterator* InitStepIter(std.StepIterator* _this, FiniteStateMachine.StateMachine.Step* _Ptr, std._Container_base_aux* _Pvector)
	{
		InitStepIterAt((std.StepVectorIterator*)_this, _Ptr, _Pvector);
		return _this;
	}

	/// <summary>
	/// Rejects an unbound iterator and one at or past end before returning the raw step pointer.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* DereferenceStepIter(std.StepVectorIterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)_this + 4)) >= (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		FiniteStateMachine.StateMachine.Step* result = (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 4);
		return result;
	}

	/// <summary>
	/// Steps are 40 bytes apart; moving from end is rejected.
	/// </summary>
	internal unsafe static std.StepVectorIterator* IncrementStepVectorIter(std.StepVectorIterator* _this)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)_this + 4)) >= (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 16)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)_this + 4) = *(int*)((byte*)_this + 4) + 40;
		std.StepVectorIterator* result = _this;
		return result;
	}

	/// <summary>
	/// Signed distance in steps, the byte difference divided by 40.
	/// </summary>
	internal unsafe static int StepIterDistance(std.StepVectorIterator* _this, std.StepVectorIterator* _Right)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this) || !IteratorBaseEquals((std._Iterator_base_aux*)_this, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		int result = (*(int*)((byte*)_this + 4) - *(int*)((byte*)_Right + 4)) / 40;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StepIterEquals(std.StepVectorIterator* _this, std.StepVectorIterator* _Right)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this) || !IteratorBaseEquals((std._Iterator_base_aux*)_this, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((byte*)_this + 4) == *(int*)((byte*)_Right + 4);
	}

	internal unsafe static std.StringIterator* InitVectorIterAt(std.StringIterator* _this, StepTag* _Ptr, std._Container_base_aux* _Pvector)
	{
		InitVectorIter((std.StringVectorIterator*)_this, _Ptr, _Pvector);
		std.StringIterator* result = _this;
		return result;
	}

	[SpecialName]
	internal unsafe static FiniteStateMachine.Bitset* CopyBitsetAssign(FiniteStateMachine.Bitset* _this, FiniteStateMachine.Bitset* _other)
	{
		CopyBitset(_this, _other);
		return _this;
	}

	/// <summary>
	/// Copies all 32 bytes of the set.
	/// </summary>
	internal unsafe static void CopyBitset(FiniteStateMachine.Bitset* _this, FiniteStateMachine.Bitset* _other)
	{
		memcpy(_this, _other, 32u);
	}

	internal unsafe static uint GetStepVectorMaxSize(std.StepVector* _this)
	{
		uint result = GetMaxSteps((LengthSlot*)((byte*)_this + 8));
		return result;
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* AllocateSteps(LengthSlot* _this, uint _Count)
	{
		FiniteStateMachine.StateMachine.Step* result = AllocateStepBlock(_Count, 0);
		return result;
	}

	/// <summary>
	/// uint.MaxValue / 56 gives 76,695,844 entries.
	/// </summary>
	internal unsafe static uint GetMaxEntries(IndexSlot* _this)
	{
		return uint.MaxValue / 56u;
	}

	internal unsafe static std.TreeNodeHolder._Node* AllocateNodes(std.NodeAllocator* _this, uint _Count)
	{
		std.TreeNodeHolder._Node* result = AllocateNodeBlock(_Count, 0);
		return result;
	}

	/// <summary>
	/// Placement-constructs one node pointer at _Ptr holding *_Val.
	/// </summary>
	internal unsafe static void AssignNodePtrs(std.NodePtrAllocator* _this, std.TreeNodeHolder._Node** _Ptr, std.TreeNodeHolder._Node** _Val)
	{
		AssignNodePtrRange(_Ptr, _Val);
	}

	internal unsafe static std.StepIterator* AdvanceStepIter(std.StepIterator* _this, int _Off)
	{
		AdvanceStepIterBy((std.StepVectorIterator*)_this, _Off);
		std.StepIterator* result = _this;
		return result;
	}

	/// <summary>
	/// Accepts any position from begin to end inclusive, as InitVectorIter does for strings.
	/// </summary>
	internal unsafe static std.StepVectorIterator* InitStepIterAt(std.StepVectorIterator* _this, FiniteStateMachine.StateMachine.Step* _Ptr, std._Container_base_aux* _Pvector)
	{
		InitStepBaseIter((std.StepIterBase*)_this);
		if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16)))
		{
			_invalid_parameter_noinfo();
		}
		AssignIteratorBase((std._Iterator_base_aux*)_this, _Pvector);
		*(int*)((byte*)_this + 4) = (int)_Ptr;
		std.StepVectorIterator* result = _this;
		return result;
	}

	internal unsafe static std.StringIterator* AdvanceVectorIter(std.StringIterator* _this, int _Off)
	{
		AdvanceVectorIterBy((std.StringVectorIterator*)_this, _Off);
		std.StringIterator* result = _this;
		return result;
	}

	internal unsafe static std.StepIterBase* InitStepBaseIter(std.StepIterBase* _this)
	{
		InitIterBaseOf((std.StepPtrIterBase*)_this);
		return _this;
	}

	internal unsafe static std.StepPtrIterBase* InitIterBaseOf(std.StepPtrIterBase* _this)
	{
		InitIteratorBase((std._Iterator_base_aux*)_this);
		return _this;
	}

	/// <summary>
	/// uint.MaxValue / 40 gives 107,374,182 steps.
	/// </summary>
	internal unsafe static uint GetMaxSteps(LengthSlot* _this)
	{
		return uint.MaxValue / 40u;
	}

	/// <summary>
	/// Computes the new address _Off * 28 bytes away and checks it lies between begin and end
	/// inclusive before storing. E.g. at begin of a 2-string vector, _Off 2 reaches end and is
	/// accepted; _Off 3 or -1 is rejected.
	/// </summary>
	internal unsafe static std.StringVectorIterator* AdvanceVectorIterBy(std.StringVectorIterator* _this, int _Off)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)_this + 4) + _Off * 28) > (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 16)) || (uint)(*(int*)((byte*)_this + 4) + _Off * 28) < (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 12)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)_this + 4) = *(int*)((byte*)_this + 4) + _Off * 28;
		std.StringVectorIterator* result = _this;
		return result;
	}

	/// <summary>
	/// Same check as AdvanceVectorIterBy with a 40-byte step size.
	/// </summary>
	internal unsafe static std.StepVectorIterator* AdvanceStepIterBy(std.StepVectorIterator* _this, int _Off)
	{
		if (!IteratorBaseIsValid((std._Iterator_base_aux*)_this))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*(int*)((byte*)_this + 4) + _Off * 40) > (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 16)) || (uint)(*(int*)((byte*)_this + 4) + _Off * 40) < (uint)(*(int*)((byte*)GetContainer((std._Iterator_base_aux*)_this) + 12)))
		{
			_invalid_parameter_noinfo();
		}
		*(int*)((byte*)_this + 4) = *(int*)((byte*)_this + 4) + _Off * 40;
		std.StepVectorIterator* result = _this;
		return result;
	}

	/// <summary>
	/// Does nothing when both arguments name the same slot.
	/// </summary>
	internal unsafe static void SwapAuxPtrs(std._Aux_cont** _Left, std._Aux_cont** _Right)
	{
		if (_Left != _Right)
		{
			std._Aux_cont* ptr = *_Left;
			*_Left = *_Right;
			*_Right = ptr;
		}
	}

	internal unsafe static void SwapStepVectors(std.StepVector* _Left, std.StepVector* _Right)
	{
		SwapStepVectorContents(_Left, _Right);
	}

	internal unsafe static void SwapChars(sbyte* _Left, sbyte* _Right)
	{
		if (_Left != _Right)
		{
			sbyte b = *_Left;
			*_Left = *_Right;
			*_Right = b;
		}
	}

	/// <summary>
	/// Flag 0 destroys the node's value without releasing the node's memory.
	/// </summary>
	internal unsafe static void DestroyNodeAt(std.TreeNodeHolder._Node* _Ptr)
	{
		DestroyNodeWithSize(_Ptr, 0u);
	}

	/// <summary>
	/// A node pointer needs no destruction.
	/// </summary>
	internal unsafe static void DestroyNodePtrAt(std.TreeNodeHolder._Node** _Ptr)
	{
	}

	/// <summary>
	/// These allocator conversions carry nothing across, so each returns _this unchanged.
	/// </summary>
	internal unsafe static std.AuxAllocator* GetAuxContFromAlloc(std.AuxAllocator* _this, HandleSlot* _Right)
	{
		return _this;
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* MoveStepRange(std.StepVector* _this, FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Ptr)
	{
		FiniteStateMachine.StateMachine.Step* result = MoveStepsTo(_First, _Last, _Ptr, (LengthSlot*)((byte*)_this + 8));
		return result;
	}

	internal unsafe static std.NodePtrAllocator* GetNodePtrFromKey(std.NodePtrAllocator* _this, IndexSlot* _Right)
	{
		return _this;
	}

	internal unsafe static StepTag* MoveStringRange(std.StringVector* _this, StepTag* _First, StepTag* _Last, StepTag* _Ptr)
	{
		StepTag* result = MoveStringsTo(_First, _Last, _Ptr, (HandleSlot*)((byte*)_this + 8));
		return result;
	}

	internal unsafe static std.AuxAllocator* GetAuxContFromStepAlloc(std.AuxAllocator* _this, LengthSlot* _Right)
	{
		return _this;
	}

	internal unsafe static std.NodeAllocator* GetNodeFromKey(std.NodeAllocator* _this, IndexSlot* _Right)
	{
		return _this;
	}

	/// <summary>
	/// The placement form returns _Ptr itself, so the null check passes for any non-null _Ptr, and
	/// the slot then receives *_Val.
	/// </summary>
	internal unsafe static void AssignNodePtrRange(std.TreeNodeHolder._Node** _Ptr, std.TreeNodeHolder._Node** _Val)
	{
		std.TreeNodeHolder._Node** ptr = (std.TreeNodeHolder._Node**)@new(4u, _Ptr);
		if (ptr != null)
		{
			*ptr = *_Val;
		}
	}

	internal unsafe static std.AuxAllocator* GetAuxContFromKey(std.AuxAllocator* _this, IndexSlot* _Right)
	{
		return _this;
	}

	internal unsafe static void* DestroyNodeWithSize(std.TreeNodeHolder._Node* _this, uint flags)
	{
		DestroyNodeValue(_this);
		if ((flags & 1) != 0)
		{
			delete(_this);
		}
		void* result = _this;
		return result;
	}

	/// <summary>
	/// The entry sits at +24 of the node.
	/// </summary>
	internal unsafe static void DestroyNodeValue(std.TreeNodeHolder._Node* _this)
	{
		DestroyTreeEntry((std.TreeEntry*)((byte*)_this + 24));
	}

	/// <summary>
	/// Copy-assigns _Right into _this in four cases: empty _Right clears _this; a _Right no longer
	/// than _this overwrites and destroys the extra tail; a _Right that fits the capacity
	/// overwrites the live steps and constructs the rest; otherwise the block is replaced. E.g. 2
	/// live steps, capacity 4, _Right with 3: two are assigned, one constructed, end moves to begin
	/// + 120.
	/// </summary>
	internal unsafe static std.StepVector* AssignStepVector(std.StepVector* _this, std.StepVector* _Right)
	{
		FiniteStateMachine.StateMachine.Step* right;
		std.StepVector* result;
		if (_this != _Right)
		{
			if (GetStepCount(_Right) == 0)
			{
				ClearStepVectorContents(_this);
			}
			else if (GetStepCount(_Right) <= GetStepCount(_this))
			{
				// CopyStepsTo returns the position after the copied steps; steps from there up to
				// the old end are destroyed before end is moved back.
				FiniteStateMachine.StateMachine.Step* pItem = CopyStepsTo((FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_Right + 12), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_Right + 16), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12));
				DeallocateStepRange(_this, pItem, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16));
				*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 12) + (int)GetStepCount(_Right) * 40;
			}
			else if (GetStepCount(_Right) <= GetStepVectorCapacity(_this))
			{
				// right marks the split in _Right: its first count(_this) steps overwrite live
				// ones, and the rest go into raw memory past end, which needs construction rather
				// than assignment.
				right = (FiniteStateMachine.StateMachine.Step*)(*(int*)((byte*)_Right + 12) + (int)(GetStepCount(_this) * 40u));
				CopyStepsTo((FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_Right + 12), right, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12));
				*(int*)((byte*)_this + 16) = (int)MoveStepRangeToPtr(_this, right, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_Right + 16), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16));
			}
			else
			{
				// The old block is destroyed and released before InitStepVector reserves exactly
				// _Right's count.
				if (*(int*)((byte*)_this + 12) != 0)
				{
					DeallocateStepRange(_this, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16));
					DeallocateSteps((LengthSlot*)((byte*)_this + 8), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (uint)((*(int*)((byte*)_this + 20) - *(int*)((byte*)_this + 12)) / 40));
				}
				if (InitStepVector(_this, GetStepCount(_Right)))
				{
					*(int*)((byte*)_this + 16) = (int)MoveStepRangeToPtr(_this, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_Right + 12), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_Right + 16), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12));
				}
			}
		}
		result = _this;
		return result;
	}

	internal unsafe static std.StepVectorIterator* BeginSteps(std.StepVector* _this, std.StepVectorIterator* result)
	{
		InitStepIterAt(result, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (std._Container_base_aux*)_this);
		return result;
	}

	internal unsafe static std.StepVectorIterator* EndSteps(std.StepVector* _this, std.StepVectorIterator* result)
	{
		InitStepIterAt(result, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16), (std._Container_base_aux*)_this);
		return result;
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* DerefStepPtr(FiniteStateMachine.StateMachine.Step** _It)
	{
		FiniteStateMachine.StateMachine.Step* result = DerefStepPtr(_It, default(std._Unchanged_checked_iterator_base_type_tag));
		return result;
	}

	/// <summary>
	/// Iterator tag helpers carry no data; they only select an overload.
	/// </summary>
	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTag(std.random_access_iterator_tag* _this, FiniteStateMachine.StateMachine.Step** _First, FiniteStateMachine.StateMachine.Step** _Last)
	{
		std.random_access_iterator_tag* result = _this;
		return result;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag GetNonscalarPtrTag(FiniteStateMachine.StateMachine.Step** _Iter, FiniteStateMachine.StateMachine.Step** _Dest)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static StepTag* DerefStringPtr(StepTag** _It)
	{
		StepTag* result = DerefStringPtr(_It, default(std._Unchanged_checked_iterator_base_type_tag));
		return result;
	}

	internal unsafe static std.random_access_iterator_tag* GetRandomAccessTagStr(std.random_access_iterator_tag* _this, StepTag** _First, StepTag** _Last)
	{
		std.random_access_iterator_tag* result = _this;
		return result;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag GetNonscalarPtrTagStr(StepTag** _Iter, StepTag** _Dest)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Destroys each 28-byte string from _First up to, not including, _Last without releasing
	/// memory; equal pointers do nothing.
	/// </summary>
	internal unsafe static void DestroyStringRange(StepTag* _First, StepTag* _Last, HandleSlot* _Al, std._Nonscalar_ptr_iterator_tag tag = default)
	{
		while (_First != _Last)
		{
			DestroyStringAt(_Al, _First);
			_First = (StepTag*)((byte*)_First + 28);
		}
	}

	/// <summary>
	/// Same walk as DestroyStringRange with 40-byte steps.
	/// </summary>
	internal unsafe static void DestroyStepRange(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, LengthSlot* _Al, std._Nonscalar_ptr_iterator_tag tag = default)
	{
		while (_First != _Last)
		{
			DestroyStepAt(_Al, _First);
			_First = (FiniteStateMachine.StateMachine.Step*)((byte*)_First + 40);
		}
	}

	/// <summary>
	/// Assigns rather than constructs, so every target step must already be live.
	/// </summary>
	internal unsafe static void FillStepRangeValue(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Val)
	{
		while (_First != _Last)
		{
			AssignStep(_First, _Val);
			_First = (FiniteStateMachine.StateMachine.Step*)((byte*)_First + 40);
		}
	}

	internal unsafe static std._Undefined_move_tag GetUndefinedMoveTag(FiniteStateMachine.StateMachine.Step** _Iter)
	{
		std._Undefined_move_tag result = default(std._Undefined_move_tag);
		return result;
	}

	/// <summary>
	/// Assigns *_Val into each 28-byte string slot, which must already be live.
	/// </summary>
	internal unsafe static void FillStringRange(StepTag* _First, StepTag* _Last, StepTag* _Val)
	{
		while (_First != _Last)
		{
			agg(_First, _Val);
			_First = (StepTag*)((byte*)_First + 28);
		}
	}

	internal unsafe static std._Swap_move_tag GetSwapMoveTag(StepTag** _Iter)
	{
		std._Swap_move_tag result = default(std._Swap_move_tag);
		return result;
	}

	/// <summary>
	/// Returns true for any pair of LengthSlot values.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AlwaysTrue(LengthSlot* _this, LengthSlot* _Right)
	{
		return true;
	}

	internal unsafe static void SwapStepPtrs(FiniteStateMachine.StateMachine.Step** _Left, FiniteStateMachine.StateMachine.Step** _Right)
	{
		if (_Left != _Right)
		{
			FiniteStateMachine.StateMachine.Step* ptr = *_Left;
			*_Left = *_Right;
			*_Right = ptr;
		}
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* MoveStepRangeByIter(std.StepVector* _this, std.StepVectorIterator _First, std.StepVectorIterator _Last, FiniteStateMachine.StateMachine.Step* _Ptr)
	{
		FiniteStateMachine.StateMachine.Step* result = CopyStepIterRange(_First, _Last, _Ptr, (LengthSlot*)((byte*)_this + 8));
		return result;
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* MoveStepRangeToPtr(std.StepVector* _this, FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Ptr)
	{
		FiniteStateMachine.StateMachine.Step* result = UninitCopySteps(_First, _Last, _Ptr, (LengthSlot*)((byte*)_this + 8));
		return result;
	}

	/// <summary>
	/// A step is copied as the 32-byte bitset, the int at +32 and the byte at +36; bytes 37 to 39
	/// of its 40 bytes are not copied.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* AssignStep(FiniteStateMachine.StateMachine.Step* _this, FiniteStateMachine.StateMachine.Step* _Right)
	{
		AssignBitset((FiniteStateMachine.Bitset*)_this, (FiniteStateMachine.Bitset*)_Right);
		*(int*)((byte*)_this + 32) = *(int*)((byte*)_Right + 32);
		*((byte*)_this + 36) = *((byte*)_Right + 36);
		FiniteStateMachine.StateMachine.Step* result = _this;
		return result;
	}

	internal unsafe static void ConstructStepAt(LengthSlot* _this, FiniteStateMachine.StateMachine.Step* _Ptr, FiniteStateMachine.StateMachine.Step* _Val)
	{
		ConstructStep(_Ptr, _Val);
	}

	internal unsafe static void DestroyStepAt(LengthSlot* _this, FiniteStateMachine.StateMachine.Step* _Ptr)
	{
		DestroyStepPtr(_Ptr);
	}

	internal unsafe static void ConstructStringAt(HandleSlot* _this, StepTag* _Ptr, StepTag* _Val)
	{
		ConstructString(_Ptr, _Val);
	}

	internal unsafe static void DestroyStringAt(HandleSlot* _this, StepTag* _Ptr)
	{
		DestroyStringPtr(_Ptr);
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* DerefStepPtr(FiniteStateMachine.StateMachine.Step** _It, std._Unchanged_checked_iterator_base_type_tag tag)
	{
		FiniteStateMachine.StateMachine.Step* result = *_It;
		return result;
	}

	/// <summary>
	/// Assigns front to back and returns the destination end; for overlapping ranges this holds
	/// only when _Dest is at or before _First, and MoveStepRangeBackward covers the other
	/// direction.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* CopyStepRange(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Dest, std.forward_iterator_tag iteratorTag, std._Nonscalar_ptr_iterator_tag pointerTag, std._Range_checked_iterator_tag rangeTag)
	{
		while (_First != _Last)
		{
			AssignStep(_Dest, _First);
			_Dest = (FiniteStateMachine.StateMachine.Step*)((byte*)_Dest + 40);
			_First = (FiniteStateMachine.StateMachine.Step*)((byte*)_First + 40);
		}
		FiniteStateMachine.StateMachine.Step* result = _Dest;
		return result;
	}

	internal unsafe static StepTag* DerefStringPtr(StepTag** _It, std._Unchanged_checked_iterator_base_type_tag tag)
	{
		StepTag* result = *_It;
		return result;
	}

	/// <summary>
	/// Same front-to-back copy as CopyStepRange with 28-byte strings.
	/// </summary>
	internal unsafe static StepTag* CopyStringRange(StepTag* _First, StepTag* _Last, StepTag* _Dest, std.forward_iterator_tag iteratorTag, std._Nonscalar_ptr_iterator_tag pointerTag, std._Range_checked_iterator_tag rangeTag)
	{
		while (_First != _Last)
		{
			agg(_Dest, _First);
			_Dest = (StepTag*)((byte*)_Dest + 28);
			_First = (StepTag*)((byte*)_First + 28);
		}
		StepTag* result = _Dest;
		return result;
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* MoveStepRangeUndefined(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Dest, LengthSlot* _Al, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
	{
		FiniteStateMachine.StateMachine.Step* result = UninitCopySteps(_First, _Last, _Dest, _Al);
		return result;
	}

	/// <summary>
	/// _Dest is the end of the destination; it walks back from _Last and _Dest swapping strings
	/// into place and returns the start of the filled range. Working backward keeps a shift to
	/// higher addresses correct, e.g. two strings moved up by one 28-byte slot.
	/// </summary>
	internal unsafe static StepTag* MoveStringRangeSwap(StepTag* _First, StepTag* _Last, StepTag* _Dest, std.forward_iterator_tag iteratorTag, std._Swap_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
	{
		while (_First != _Last)
		{
			_Last = (StepTag*)((byte*)_Last - 28);
			_Dest = (StepTag*)((byte*)_Dest - 28);
			SwapStrings(_Dest, _Last);
		}
		StepTag* result = _Dest;
		return result;
	}

	/// <summary>
	/// Flag 0 destroys the step without releasing its memory.
	/// </summary>
	internal unsafe static void DestroyStepPtr(FiniteStateMachine.StateMachine.Step* _Ptr)
	{
		DestroyStepWithFree(_Ptr, 0u);
	}

	/// <summary>
	/// Flag 0 destroys the string without releasing its memory.
	/// </summary>
	internal unsafe static void DestroyStringPtr(StepTag* _Ptr)
	{
		DestroyStringWithFree(_Ptr, 0u);
	}

	internal unsafe static void* DestroyStepWithFree(FiniteStateMachine.StateMachine.Step* _this, uint flags)
	{
		DestroyStep(_this);
		if ((flags & 1) != 0)
		{
			delete(_this);
		}
		void* result = _this;
		return result;
	}

	/// <summary>
	/// aft runs first, and bit 0 of flags then decides whether the memory is released with delete.
	/// </summary>
	internal unsafe static void* DestroyStringWithFree(StepTag* _this, uint flags)
	{
		aft(_this);
		if ((flags & 1) != 0)
		{
			delete(_this);
		}
		void* result = _this;
		return result;
	}

	/// <summary>
	/// _Dest is the end of the destination; assigning from the back keeps an overlapping shift to
	/// higher addresses correct, and the start of the filled range is returned.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* MoveStepRangeBackward(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Dest, std.forward_iterator_tag iteratorTag, std._Nonscalar_ptr_iterator_tag pointerTag, std._Range_checked_iterator_tag rangeTag)
	{
		while (_First != _Last)
		{
			_Last = (FiniteStateMachine.StateMachine.Step*)((byte*)_Last - 40);
			_Dest = (FiniteStateMachine.StateMachine.Step*)((byte*)_Dest - 40);
			AssignStep(_Dest, _Last);
		}
		FiniteStateMachine.StateMachine.Step* result = _Dest;
		return result;
	}

	internal unsafe static void SwapStrings(StepTag* _Left, StepTag* _Right)
	{
		SwapStringValues(_Left, _Right);
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* GetUncheckedStep(std.StepVectorIterator* _It)
	{
		FiniteStateMachine.StateMachine.Step* result = GetDifferentCheckedStep(_It, default(std._Different_checked_iterator_base_type_tag));
		return result;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag GetNonscalarStepIterTag(std.StepVectorIterator* _Iter, FiniteStateMachine.StateMachine.Step** _Dest)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static void SwapStringValues(StepTag* _Left, StepTag* _Right)
	{
		agw(_Left, _Right);
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* GetDifferentCheckedStep(std.StepVectorIterator* _It, std._Different_checked_iterator_base_type_tag tag)
	{
		FiniteStateMachine.StateMachine.Step* result = GetStepIterRaw(_It);
		return result;
	}

	/// <summary>
	/// Reads the step pointer at +4 without any check.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* GetStepIterRaw(std.StepVectorIterator* _this)
	{
		FiniteStateMachine.StateMachine.Step* result = (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 4);
		return result;
	}
}
