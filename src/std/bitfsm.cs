namespace std {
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
	[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64)]
	internal struct ReferenceSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.ReferenceSlot* e, std.ReferenceSlot* s) {
			Module1.AssignReferenceSlot(e, s);
		}
	}
}

namespace FiniteStateMachine {
	public class BitStateMachine : System.IDisposable {
		protected BitStateMachine.StepHandler OnStepped;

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
			BitStateMachine.StepHandler backing_store = null;
			// The delegate is read once into a local, so a handler removed on another thread
			// between the null check and the call cannot cause a null invocation.
			backing_store = this.OnStepped;
			if (backing_store != null) {
				backing_store(sender, e);
			}
		}

		protected System.Collections.Generic.Dictionary<string, int> statusColl;
		protected System.Collections.Generic.Dictionary<string, int> commandColl;
		protected System.Collections.Generic.Dictionary<int, string> commandBank;
		protected unsafe NativeFsm* nativeFsm;
		protected unsafe MyTagStreamer* streamer;
		protected unsafe MyStepHandler* handler;
		public delegate void StepHandler(object sender, StepEventArgs e);

		public class StepEventArgs {
			public string sourceTag;
			public string targetTag;
		}

		/// <summary>
		/// Returns a live key view of statusColl, so callers see later changes. After Dispose the
		/// field is null and reading this property throws.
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
		/// Order matters: the collections are emptied and dropped first, then the native machine's
		/// command table is freed before the pointer is cleared, and the streamer and handler are
		/// deleted last. Fields are nulled after each release, so only a second call could reach
		/// the native frees again on null pointers.
		/// </summary>
		private unsafe void ReleaseResources() {
			this.statusColl.Clear();
			this.commandColl.Clear();
			this.commandBank.Clear();
			this.statusColl = null;
			this.commandColl = null;
			this.commandBank = null;
			NativeFsm* fsm = this.nativeFsm;
			void* freed;
			if (fsm != null) {
				// Freeing is skipped when the native pointer is already null, so a machine that
				// was never created or was already released passes no null pointer to the native
				// free.
				freed = Module1.FreeCommandTable(fsm, 1u);
			} else {
				freed = null;
			}
			this.nativeFsm = null;
			Module1.@delete(this.streamer);
			this.streamer = null;
			Module1.@delete(this.handler);
			this.handler = null;
		}

		public unsafe void clear() {
			// clear re-initialises the native configuration; reset below resets it. Both act on
			// nativeFsm directly and do not touch the managed tag dictionaries.
			Module1.InitConfig(this.nativeFsm);
		}

		public unsafe void reset() {
			Module1.ResetConfig(this.nativeFsm);
		}

		[return: System.Runtime.InteropServices.MarshalAs(
			System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool terminated() {
			// U1 marshalling returns the native result as a one-byte boolean.
			return Module1.IsCurrentIndexEqual(this.nativeFsm);
		}

		public unsafe int getStatusCount() {
			// The status count is taken from the native machine's maximum command count, so it
			// reflects the native table rather than statusColl.
			return Module1.GetMaxCommandCount(this.nativeFsm);
		}

		public unsafe string getStatusTag(int _index) {
			// The native tag text is copied into a new managed string, so the result stays valid
			// after the native machine is reset or freed.
			return new string((sbyte*)Module1.GetTagText(Module1.GetStatusTag(this.nativeFsm, _index)));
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

		public unsafe void onStep(std.StepTag* _srcTag, std.StepTag* _tgtTag) {
			BitStateMachine.StepEventArgs args = null;
			// Tag strings are built only when a handler is attached, so a step with no subscribers
			// does no native text reads or managed allocations.
			if (this.OnStepped != null) {
				args = new BitStateMachine.StepEventArgs();
				// The tag text is copied into a managed string here, so handlers may keep
				// sourceTag and targetTag after the native tags change or are freed.
				args.sourceTag = new string((sbyte*)Module1.GetTagText(_srcTag));
				args.targetTag = new string((sbyte*)Module1.GetTagText(_tgtTag));
				this.OnStepped(this, args);
			}
		}

		/// <summary>
		/// Native resources are released only on the explicit Dispose path; when disposing is false
		/// nothing is freed.
		/// </summary>
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				this.ReleaseResources();
			}
		}

		public void Dispose() {
			this.Dispose(true);
			// Finalization is suppressed because resources were already released above.
			System.GC.SuppressFinalize(this);
		}
	}
}

namespace std {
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
	[System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB,
	 Microsoft.VisualC.MiscellaneousBits(64)]
	internal struct LengthSlot {
		[System.Runtime.CompilerServices.SpecialName]
		public static unsafe void Assign(std.LengthSlot* e, std.LengthSlot* s) {
			Module1.AssignLengthSlot(e, s);
		}
	}
}
