// Stand-in for the Windows C and C++ runtime DLLs: every DllImport of this assembly (msvcrt.dll,
// msvcp110.dll, api-ms-win-*.dll, ...) is served by the one native library that the build makes
// from stubs/crt.c and puts beside the assembly.
internal static class CrtResolver {
	private static System.IntPtr library;

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register() {
		System.Runtime.InteropServices.NativeLibrary.SetDllImportResolver(typeof(CrtResolver).Assembly, Resolve);
	}

	private static System.IntPtr Resolve(string name, System.Reflection.Assembly assembly, System.Runtime.InteropServices.DllImportSearchPath? searchPath) {
		if (library == System.IntPtr.Zero) {
			string folder = System.IO.Path.GetDirectoryName(assembly.Location);
			library = System.Runtime.InteropServices.NativeLibrary.Load(System.IO.Path.Combine(folder, "libcrtstub.so"));
		}
		return library;
	}
}
