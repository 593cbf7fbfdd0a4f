/*
 * Wraps a native finite state machine, reached through Module1 pointers, in a disposable managed
 * class. The constructor builds the native machine, a step handler carrying a function pointer to
 * onStep, and a tag streamer, and then attaches the handler and streamer to the machine.
 * loadConfig fills the machine's status table and the managed name and index maps from three key =
 * value files. addStep and step turn strings into temporary native tags and free them after each
 * call. Native step notifications come back through onStep, which turns the two tags into strings
 * and raises Stepped. The std structs are native value types whose copy, destroy and assign
 * members forward to Module1.
 */
namespace std {
	/// <summary>
	/// StepTag is a 28-byte sequential value type whose copying and destruction are done by
	/// Module1; newTag allocates exactly that many bytes for one, and loadConfig reads a second tag
	/// 28 bytes past a key tag.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28),
	 System.Runtime.CompilerServices.NativeCppClass,
	 Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64), System.Runtime.CompilerServices.UnsafeValueType]
	public struct StepTag {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void CopyFrom(std.StepTag* e, std.StepTag* s) {
			Module1.CopyStepTag(e, s);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Destroy(std.StepTag* e) {
			Module1.DestroyStepTag(e);
		}
	}
	/// <summary>
	/// ReferenceSlot declares no layout size, and its only member forwards both pointers to
	/// Module1.AssignReference.
	/// </summary>
	[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64)]
	internal struct ReferenceSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.ReferenceSlot* e, std.ReferenceSlot* s) {
			Module1.AssignReference(e, s);
		}
	}
}

namespace FiniteStateMachine {
	public class BitStateMachine : System.IDisposable {
		/// <summary>
		/// Backing delegate for Stepped; it is null while no handler is attached, and onStep tests
		/// it so it can skip building event arguments.
		/// </summary>
		protected BitStateMachine.StepHandler OnStepped;

		/// <summary>
		/// Handlers are joined with Delegate.Combine and taken out with Delegate.Remove, so a
		/// handler added twice runs twice, and one removal takes out only its last occurrence.
		/// </summary>
		public event BitStateMachine.StepHandler Stepped {
			[System.Runtime.CompilerServices.SpecialName]
			add {
				this.OnStepped = (BitStateMachine.StepHandler)System.Delegate.Combine(this.OnStepped, value);
			}
			[System.Runtime.CompilerServices.SpecialName]
			remove {
				this.OnStepped = (BitStateMachine.StepHandler)System.Delegate.Remove(this.OnStepped, value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void raise_Stepped(object sender, BitStateMachine.StepEventArgs e) {
			// The field is copied to a local before the null test, so a handler removed between
			// the test and the call cannot leave a null delegate to invoke.
			BitStateMachine.StepHandler backing_store = this.OnStepped;
			if (backing_store != null) {
				backing_store(sender, e);
			}
		}

		/// <summary>
		/// Maps each status name to the index ReadIndex gave it, and is rebuilt on every successful
		/// loadConfig.
		/// </summary>
		protected System.Collections.Generic.Dictionary<string, int> statusColl;
		protected System.Collections.Generic.Dictionary<string, int> commandColl;
		/// <summary>
		/// Inverse of commandColl, from index to name; when two command names share an index, the
		/// later entry overwrites the earlier one here, while commandColl keeps both names.
		/// </summary>
		protected System.Collections.Generic.Dictionary<int, string> commandBank;
		/// <summary>
		/// These native objects belong to this instance: they are created in the constructor and
		/// freed in ReleaseResources.
		/// </summary>
		protected unsafe NativeFsm* nativeFsm;
		protected unsafe MyTagStreamer* streamer;
		protected unsafe MyStepHandler* handler;
		public delegate void StepHandler(object sender, StepEventArgs e);

		public class StepEventArgs {
			public string sourceTag;
			public string targetTag;
		}

		/// <summary>
		/// Returns a live view of the dictionary's keys, so it shows the results of later
		/// loadConfig calls without being fetched again.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, int>.KeyCollection StatusColl
		{
			get {
				return statusColl.Keys;
			}
		}

		public System.Collections.Generic.Dictionary<string, int>.KeyCollection CommandColl
		{
			get {
				return commandColl.Keys;
			}
		}

		/// <summary>
		/// Makes the native machine (256 entries: no steps, empty tags), the step handler that
		/// calls onStep through managedStepHandlerDelegate, and the tag streamer, and hands both to
		/// the machine.
		/// </summary>
		public unsafe BitStateMachine() {
			this.nativeFsm = Module1.InitStateMachine((NativeFsm*)Module1.@new(14388u));
			// The delegate is held in a field so it stays reachable for as long as native code
			// keeps the function pointer taken from it; if the delegate were collected, a native
			// call through that pointer would fail.
			this.managedStepHandlerDelegate = new BitStateMachine.ManagedStepHandlerDelegate(this.onStep);
			void* callback = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this.managedStepHandlerDelegate).ToPointer();
			this.handler = Module1.InitMyStepHandler((MyStepHandler*)Module1.@new(12u), callback);
			this.streamer = Module1.InitMyTagStreamer((MyTagStreamer*)Module1.@new(4u));
			// The handler and the streamer are fully initialised before they are handed to the
			// machine.
			Module1.SetStepHandler(this.nativeFsm, (NativeFsm.StepHandler*)this.handler);
			Module1.SetTagStreamer(this.nativeFsm, (NativeFsm.TagStreamer*)this.streamer);
			// The three maps stay empty until loadConfig succeeds.
			this.statusColl = new System.Collections.Generic.Dictionary<string, int>();
			this.commandColl = new System.Collections.Generic.Dictionary<string, int>();
			this.commandBank = new System.Collections.Generic.Dictionary<int, string>();
		}

		/// <summary>
		/// Order matters: the collections are emptied and dropped first, then the native machine
		/// is freed before the pointer is cleared, and the streamer and handler are
		/// deleted last. Fields are nulled after each release, so a second call skips the
		/// collections and hands only null pointers to the native frees, which ignore them.
		/// </summary>
		private unsafe void ReleaseResources() {
			this.statusColl?.Clear();
			this.commandColl?.Clear();
			this.commandBank?.Clear();
			this.statusColl = null;
			this.commandColl = null;
			this.commandBank = null;
			NativeFsm* fsm = this.nativeFsm;
			if (fsm != null) {
				Module1.DestroyStateMachineWithFree(fsm, 1u);
			}
			this.nativeFsm = null;
			Module1.@delete(this.streamer);
			this.streamer = null;
			Module1.@delete(this.handler);
			this.handler = null;
		}

		public unsafe void clear() {
			Module1.ClearStateMachine(this.nativeFsm);
		}

		public unsafe void reset() {
			Module1.ResetStateMachine(this.nativeFsm);
		}

		/// <summary>
		/// Reads the status, command and settings files (lines of key = value, '#' starts a
		/// comment) into the process's Config, each replacing what its ConfigFile held, then takes
		/// the statuses and commands whose value is an index 0..255 and the settings start and end.
		/// False, changing nothing, when a file cannot be read.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool loadConfig(string statusFile, string commandFile, string settingsFile) {
			// Holds one line array per file: index 0 is the status file, 1 the command file and 2
			// the settings file, matching the order of the three ConfigFile pointers below.
			string[][] lines = new string[3][];
			try {
				lines[0] = System.IO.File.ReadAllLines(statusFile);
				lines[1] = System.IO.File.ReadAllLines(commandFile);
				lines[2] = System.IO.File.ReadAllLines(settingsFile);
			} catch (System.Exception e) when (e is System.IO.IOException || e is System.UnauthorizedAccessException) {
				return false;
			}
			FiniteStateMachine.Config* config = Module1.GetProcessConfig();
			FiniteStateMachine.ConfigFile*[] files = { Module1.GetFirstConfigFile(config), Module1.GetSecondConfigFile(config), Module1.GetThirdConfigFile(config) };
			for (int i = 0; i < 3; i++) {
				// Each ConfigFile's tree is emptied just before that file's own lines are read,
				// which is why a file replaces the earlier contents instead of adding to them.
				Module1.ClearTree((std.KeyTree*)((byte*)files[i] + 4));
				foreach (string line in lines[i]) {
					// Every line, blank or comment lines included, becomes a temporary tag that is
					// freed as soon as ReadConfigLine returns; no filtering happens on the managed
					// side.
					StepTag* tag = BitStateMachine.newTag(line);
					Module1.ReadConfigLine(files[i], tag);
					Module1.DestroyStringWithFree(tag, 1u);
				}
			}
			// The managed maps are cleared only after all three files were read, so a load that
			// fails keeps the previous names.
			this.statusColl.Clear();
			this.commandColl.Clear();
			this.commandBank.Clear();
			std.KeyTree.iterator entry;
			std.KeyTree.iterator end;
			// Only the status file (i == 0) and the command file (i == 1) feed the tables; the
			// settings file is read through findSetting below.
			for (int i = 0; i < 2; i++) {
				Module1.GetConfigEndIterator(files[i], &end);
				for (Module1.GetConfigBeginIterator(files[i], &entry); Module1.ConstIteratorNotEquals((std.KeyTree.const_iterator*)&entry, (std.KeyTree.const_iterator*)&end); Module1.IncrementIterator(&entry)) {
					StepTag* key = (StepTag*)Module1.GetIteratorValue(&entry);
					// The tag 28 bytes past the key is the entry's value; when ReadIndex gives a
					// negative result the entry is skipped, so it reaches neither the native table
					// nor the maps.
					int index = Module1.ReadIndex((StepTag*)((byte*)key + 28));
					if (index < 0) {
						continue;
					}
					string name = new string((sbyte*)Module1.afu(key));
					// Statuses go into the native machine's tag table as well as statusColl, while
					// commands live only in the two managed maps. Assigning through the indexer
					// means a repeated name or index overwrites the earlier one instead of
					// throwing.
					if (i == 0) {
						Module1.SetTagAt(this.nativeFsm, index, key);
						this.statusColl[name] = index;
					} else {
						this.commandColl[name] = index;
						this.commandBank[index] = name;
					}
				}
			}
			// When the settings have no start or end key, the machine keeps whatever start or end
			// status it already had.
			StepTag* start = BitStateMachine.findSetting(files[2], "start");
			if (start != null) {
				Module1.SetStatusFromObj(this.nativeFsm, start);
			}
			StepTag* last = BitStateMachine.findSetting(files[2], "end");
			if (last != null) {
				Module1.SetEndStatusFromObj(this.nativeFsm, last);
			}
			return true;
		}

		/// <summary>
		/// The value of setting name in the settings ConfigFile, or null when it has none.
		/// </summary>
		private static unsafe StepTag* findSetting(FiniteStateMachine.ConfigFile* settings, string name) {
			// The lookup key is a temporary tag freed at once; the returned pointer comes from the
			// tree, and the callers here do not free it.
			StepTag* key = BitStateMachine.newTag(name);
			StepTag* value = Module1.FindTreeValue((std.KeyTree*)((byte*)settings + 4), key);
			Module1.DestroyStringWithFree(key, 1u);
			return value;
		}

		/// <summary>
		/// Adds to status a step to next, taken on the given commands (exact: on exactly those).
		/// False, adding nothing, when a status or a command is unknown.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool addStep(string status, string[] commands, string next, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exact) {
			// The parameter block is initialised and then reset before any command is added to it.
			NativeFsm.CommandParams* parameters = Module1.InitCommandParams((NativeFsm.CommandParams*)Module1.@new(24u));
			Module1.ResetCommandParams(parameters);
			// Commands are added in array order; an empty array adds none, so the reset block
			// reaches AddStep unchanged, and a null array throws in the foreach.
			foreach (string command in commands) {
				StepTag* tag = BitStateMachine.newTag(command);
				Module1.SetCommandData(parameters, tag);
				Module1.DestroyStringWithFree(tag, 1u);
			}
			StepTag* source = BitStateMachine.newTag(status);
			StepTag* target = BitStateMachine.newTag(next);
			bool added = Module1.AddStep(this.nativeFsm, source, parameters, target, exact);
			// The tags and the parameter block are freed whatever AddStep returned;
			// DestroyCommandParams runs before @delete, pairing with the InitCommandParams that
			// set the block up.
			Module1.DestroyStringWithFree(source, 1u);
			Module1.DestroyStringWithFree(target, 1u);
			Module1.DestroyCommandParams(parameters);
			Module1.@delete(parameters);
			return added;
		}

		/// <summary>
		/// Gives the machine a command; true when it moved, and then Stepped is raised.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool step(string command, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exact) {
			StepTag* tag = BitStateMachine.newTag(command);
			bool moved = Module1.StepOnCommand(this.nativeFsm, tag, exact);
			// The command tag only has to live for the length of StepOnCommand, and it is freed
			// right after, whatever the result.
			Module1.DestroyStringWithFree(tag, 1u);
			return moved;
		}

		/// <summary>
		/// A native tag, allocated with @new, holding text as UTF-8; freed with DestroyStringWithFree.
		/// </summary>
		private static unsafe StepTag* newTag(string text) {
			// Appending "\0" puts a zero byte at the end of the array: "go" gives the three bytes
			// 0x67 0x6F 0x00, and a character such as "é" takes two bytes. A null text
			// concatenates as empty, so it gives a tag holding only that terminator.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text + "\0");
			StepTag* tag = (StepTag*)Module1.@new(28u);
			// fixed pins the array only for the afs call, so the garbage collector cannot move the
			// bytes while it runs.
			fixed (byte* chars = bytes) {
				Module1.afs(tag, (sbyte*)chars);
			}
			return tag;
		}

		[return: System.Runtime.InteropServices.MarshalAs(
			System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool terminated() {
			return Module1.IsEndStatusCurrent(this.nativeFsm);
		}

		public unsafe int getStatusCount() {
			// The status count is taken from the native machine's maximum status count, so it
			// reflects the native table rather than statusColl.
			return Module1.GetMaxStatusCount(this.nativeFsm);
		}

		/// <summary>
		/// The index is passed straight to GetStatusTag, with no range check here.
		/// </summary>
		public unsafe string getStatusTag(int _index) {
			return new string((sbyte*)Module1.afu(Module1.GetStatusTag(this.nativeFsm, _index)));
		}

		public unsafe int getCommandCount(int _index) {
			return Module1.GetCommandCount(this.nativeFsm, _index);
		}

		public unsafe int getStepCommandNext(int _index, int _step) {
			return Module1.GetStepCommandNext(this.nativeFsm, _index, _step);
		}

		[return: System.Runtime.InteropServices.MarshalAs(
			System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool getStepCommandExact(int _index, int _step) {
			return Module1.GetStepCommandExact(this.nativeFsm, _index, _step);
		}

		public unsafe delegate void ManagedStepHandlerDelegate(std.StepTag* _srcTag, std.StepTag* _tgtTag);

		protected BitStateMachine.ManagedStepHandlerDelegate managedStepHandlerDelegate;

		/// <summary>
		/// Native code calls this method through the function pointer made in the constructor. The
		/// two tags are turned into strings only when a handler is attached, and the event's sender
		/// is this instance.
		/// </summary>
		public unsafe void onStep(std.StepTag* _srcTag, std.StepTag* _tgtTag) {
			if (this.OnStepped != null) {
				BitStateMachine.StepEventArgs args = new BitStateMachine.StepEventArgs();
				args.sourceTag = new string((sbyte*)Module1.afu(_srcTag));
				args.targetTag = new string((sbyte*)Module1.afu(_tgtTag));
				this.raise_Stepped(this, args);
			}
		}

		/// <summary>
		/// When disposing is false nothing is released, so the native objects are freed only
		/// through Dispose().
		/// </summary>
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				this.ReleaseResources();
			}
		}

		public void Dispose() {
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}

namespace std {
	/// <summary>
	/// Follows the same forwarding pattern as StepTag: a 28-byte sequential value whose copying and
	/// destruction are done by Module1.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28),
	 Microsoft.VisualC.MiscellaneousBits(64),
	 System.Runtime.CompilerServices.UnsafeValueType,
	 Microsoft.VisualC.DebugInfoInPDB,
	 System.Runtime.CompilerServices.NativeCppClass]
	internal struct ValueSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void CopyFrom(std.ValueSlot* e, std.ValueSlot* s) {
			Module1.CopyValueSlot(e, s);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Destroy(std.ValueSlot* e) {
			Module1.DestroyValueSlot(e);
		}
	}
	/// <summary>
	/// HandleSlot, RangeSlot, IndexSlot and LengthSlot each declare only an assign member, which
	/// passes both pointers unchanged to its own Module1 function.
	/// </summary>
	[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64)]
	internal struct HandleSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.HandleSlot* e, std.HandleSlot* s) {
			Module1.AssignHandleSlot(e, s);
		}
	}
	[Microsoft.VisualC.DebugInfoInPDB, Microsoft.VisualC.MiscellaneousBits(64),
	 System.Runtime.CompilerServices.NativeCppClass]
	internal struct RangeSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.RangeSlot* e, std.RangeSlot* s) {
			Module1.AssignRangeSlot(e, s);
		}
	}
	[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64)]
	internal struct IndexSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.IndexSlot* e, std.IndexSlot* s) {
			Module1.AssignIndexSlot(e, s);
		}
	}
	/// <summary>
	/// Like the other assign-only slots, LengthSlot declares no layout size, unlike ValueSlot and
	/// StepTag.
	/// </summary>
	[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64)]
	internal struct LengthSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.LengthSlot* e, std.LengthSlot* s) {
			Module1.AssignLengthSlot(e, s);
		}
	}
}
