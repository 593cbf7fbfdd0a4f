/*
 * Gives the native structs short names that every file can use, and declares them as opaque blocks
 * of fixed size that Module1 reads and writes only through byte offsets from a pointer. For a
 * struct to be allocated or stepped over correctly, its declared size must equal the last offset
 * used plus the size of what sits there. For example, in StateMachine the streamer slot at +14384
 * is 4 bytes, which gives the declared size of 14388.
 */
global using StepTag = std.StepTag;
global using ValueSlot = std.ValueSlot;
global using HandleSlot = std.HandleSlot;
global using RangeSlot = std.RangeSlot;
global using IndexSlot = std.IndexSlot;
global using LengthSlot = std.LengthSlot;
global using ReferenceSlot = std.ReferenceSlot;
global using NativeFsm = FiniteStateMachine.StateMachine;
global using MyStepHandler = FiniteStateMachine.MyStepHandler;
global using MyTagStreamer = FiniteStateMachine.MyTagStreamer;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

// The native structs that Module1 works on through raw offsets. Sizes follow the offsets that the
// code uses; a struct whose size the code does not give has none.
namespace FiniteStateMachine {
	/// <summary>
	/// The received-command Bitset is at +0 (32 bytes) and the current status index is at +32. Next
	/// come 256 Status entries from +36 (36 + 256 * 56 = 14372). ObjToStatus is at +14376 and
	/// ObjToCommand at +14377, followed by the handler pointer at +14380 and the streamer pointer
	/// at +14384.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 14388), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	public struct StateMachine {
		/// <summary>
		/// A step begins with its 32-byte Bitset condition, which AddStep initializes in place on a
		/// stack copy. AppendStep, AllocateStepBlock and the copy loops all advance by 40 bytes per
		/// step.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
		public struct Step { }
		/// <summary>
		/// A status entry holds an int at +0, its 24-byte StepVector at +4 (ending at 28) and its
		/// 28-byte tag at +28 (ending at 56). InitStateMachine and ResetStepAt reach entry i at 36
		/// + i * 56.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 56), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
		public struct Status { }
		/// <summary>
		/// AddStep reads these 24 bytes as a StringVector of command names.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
		public struct CommandParams { }
		/// <summary>
		/// A pointer to this sits at StateMachine +14380. StepOnCommandIndex calls it only when the
		/// pointer is not null, and it treats the pointer as a MyStepHandler.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
		public struct StepHandler { }
		[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
		public struct TagStreamer { }
	}
	/// <summary>
	/// 32 bytes give 256 bits, one for each command index from 0 to 255. SetBitsetBit ORs a single
	/// bit into one of its 4-byte words. ReadIndex rejects numbers above 255, so every index it
	/// returns fits here.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	public struct Bitset { }
	/// <summary>
	/// 4 bytes, then three 64-byte ConfigFiles: 4 + 3 * 64 = 196, the size that GetProcessConfig
	/// allocates.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 196), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	public struct Config { }
	/// <summary>
	/// An int at +0, then the 32-byte KeyTree at +4 (ending at 36), then the 28-byte comment-prefix
	/// tag at +36 (ending at 64).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	public struct ConfigFile { }
	/// <summary>
	/// Looks up the status name in the first ConfigFile of the process Config and returns -1 when
	/// the name is missing or its value is not an index.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	public struct ObjToStatus { }
	/// <summary>
	/// Works the same way for command names, but uses the second ConfigFile.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	public struct ObjToCommand { }
	// +0 the StepHandler part, +4 the managed callback, a full pointer on 64-bit.
	[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	public struct MyStepHandler { }
	/// <summary>
	/// InitMyTagStreamer sets only its int at +0 to zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	public struct MyTagStreamer { }
}

namespace std {
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct locale {
		/// <summary>
		/// ReleaseFacNode deletes a facet only when afr returns it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
		internal struct facet { }
	}
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct ios_base { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct FileBuffer { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct InputStreamBase { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct OutputStreamBase { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct StringBuffer { }
	[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct exception { }
	// exception, then the message tag at +12.
	[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct logic_error { }
	[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct runtime_error { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct _Container_base_aux { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct _Iterator_base_aux { }
	/// <summary>
	/// A single int: the address of the container that owns it. SwapAuxContainers exchanges two of
	/// these, so each record follows its container's contents.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct _Aux_cont { }
	/// <summary>
	/// The facet pointer is at +4. The list head is kept in the static facetList.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct _Fac_node { }
	/// <summary>
	/// _Aux_cont at +0, KeyLess at +8, NodeAllocator at +12, the head node pointer at +24 and the
	/// entry count at +28. InsertTreeEntry increases the count only when it adds a new node, not
	/// when it replaces a value.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	internal struct KeyTree {
		[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
		internal struct iterator { }
		[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
		internal struct const_iterator { }
	}
	[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	internal struct ConfigTree { }
	/// <summary>
	/// The 56-byte TreeEntry starts at +24 and ends at +80, which is why the colour and nil bytes
	/// come straight after it.
	/// </summary>
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct TreeNodeHolder {
		// left +0, parent +8, right +16, entry +24, colour +80, nil +81.
		[StructLayout(LayoutKind.Sequential, Size = 88), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
		internal struct _Node { }
	}
	// key tag at +0, value tag at +28.
	[StructLayout(LayoutKind.Sequential, Size = 56), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	internal struct TreeEntry { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct TreeContainer { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct TreeValue { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct TreePtrHolder { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct TreeAuxHolder { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct VectorContainer { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct VectorValue { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct ContainerBase { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct ContainerAuxBase { }
	/// <summary>
	/// _Aux_cont at +0 and the allocator slot at +8, then begin at +12, end at +16 and capacity end
	/// at +20, all stored as ints. Strings are 28 bytes apart, so a block grown to 4 strings ends
	/// at block + 112.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	internal struct StringVector { }
	/// <summary>
	/// Uses the same offsets as StringVector but with a LengthSlot and a 40-byte stride.
	/// SwapStepVectorContents swaps the three ints from +12 to +20.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), UnsafeValueType]
	internal struct StepVector { }
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StringVectorIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StepVectorIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StringIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StepIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct ConstTreeIterBase { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct TreeIterBase { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StringIterBase { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StringPtrIterBase { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StepIterBase { }
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct StepPtrIterBase { }
	/// <summary>
	/// Sits at KeyTree +8. FindTreeValue accepts a found node only when the key is not less than
	/// that node's key.
	/// </summary>
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct KeyLess { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct NodeAllocator { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct NodePtrAllocator { }
	/// <summary>
	/// Sits 4 bytes into a container. InitAuxBase and DestroyAuxBase use it for that container's
	/// single _Aux_cont.
	/// </summary>
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct AuxAllocator { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _Nonscalar_ptr_iterator_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct random_access_iterator_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct forward_iterator_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _Range_checked_iterator_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _Undefined_move_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _Swap_move_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _Unchanged_checked_iterator_base_type_tag { }
	[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _Different_checked_iterator_base_type_tag { }
}

namespace CrtSupport {
	// +0 the ManagedHandle that holds the load-failure message.
	[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
	internal struct LanguageSupport { }
	internal sealed class ThisModule { }
	internal static class Progress {
		/// <summary>
		/// InitializeDefaultAppDomain sets defaultDomainState to Started before
		/// _initatexit_app_domain runs and to Completed after it returns.
		/// </summary>
		internal enum State { Uninitialized, Started, Completed }
	}
}

// The GCHandle of a message, kept as a 32-bit int at +0.
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
internal struct ManagedHandle { }
[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _EXCEPTION_POINTERS { }
[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)] internal struct _s__ThrowInfo { }
internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }
