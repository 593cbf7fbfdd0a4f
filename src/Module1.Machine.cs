using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// The one Config of the process (three ConfigFiles: statuses, commands, settings). ObjToStatus
	/// and ObjToCommand hold no state, so their lookups go here. Made on first use, never freed.
	/// </summary>
	internal unsafe static FiniteStateMachine.Config* processConfig;

	internal unsafe static void CopyStepTag(StepTag* _this, StepTag* _Right)
	{
		afs(_this, afu(_Right));
	}

	internal unsafe static void DestroyStepTag(StepTag* _this)
	{
		aft(_this);
	}

	internal unsafe static void CopyValueSlot(ValueSlot* _this, ValueSlot* _Right)
	{
		agr(_this, _Right);
	}

	internal unsafe static void DestroyValueSlot(ValueSlot* _this)
	{
		ags(_this);
	}

	[SpecialName]
	internal unsafe static RangeSlot* AssignRangeSlot(RangeSlot* _this, RangeSlot* _Right)
	{
		agt(_this, _Right);
		return _this;
	}

	internal unsafe static void InitEmptyTag(StepTag* _this)
	{
		sbyte nul = 0;
		afs(_this, &nul);
	}

	/// <summary>
	/// Makes the machine: nothing received, no current or end status, and each of the 256 entries
	/// (56 bytes from +36) with its int at +0 zero, an empty step list at +4 and an empty tag at
	/// +28; no handler (+14380) and no streamer (+14384).
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine* InitStateMachine(FiniteStateMachine.StateMachine* _this)
	{
		ResetStateMachine(_this);
		for (int index = 0; index < 256; index++)
		{
			*(int*)((byte*)_this + 36 + index * 56) = 0;
			InitStepList((std.StepVector*)((byte*)_this + 36 + index * 56 + 4));
			InitEmptyTag((StepTag*)((byte*)_this + 36 + index * 56 + 28));
		}
		*(int*)((byte*)_this + 14380) = 0;
		*(int*)((byte*)_this + 14384) = 0;
		return _this;
	}

	internal unsafe static void DestroyStateMachine(FiniteStateMachine.StateMachine* _this)
	{
		for (int index = 0; index < 256; index++)
		{
			DestroyStepList((std.StepVector*)((byte*)_this + 36 + index * 56 + 4));
			DestroyStringPtr((StepTag*)((byte*)_this + 36 + index * 56 + 28));
		}
		DestroyBitset((FiniteStateMachine.Bitset*)_this);
	}

	/// <summary>
	/// Returns entry _index to its freshly made state: no steps, an empty tag.
	/// </summary>
	internal unsafe static void ResetStepAt(FiniteStateMachine.StateMachine* _this, int _index)
	{
		*(int*)((byte*)_this + 36 + _index * 56) = 0;
		ClearStepVector((std.StepVector*)((byte*)_this + 36 + _index * 56 + 4));
		DestroyStringPtr((StepTag*)((byte*)_this + 36 + _index * 56 + 28));
		InitEmptyTag((StepTag*)((byte*)_this + 36 + _index * 56 + 28));
	}

	internal unsafe static void CheckStatusIndex(FiniteStateMachine.StateMachine* _this, int _index)
	{
		if (_index < 0 || _index >= GetMaxStatusCount(_this))
		{
			throw new ArgumentOutOfRangeException("_index", _index, "A status index is 0 to 255.");
		}
	}

	internal unsafe static StepTag* GetStatusTag(FiniteStateMachine.StateMachine* _this, int _index)
	{
		CheckStatusIndex(_this, _index);
		return (StepTag*)((byte*)_this + 36 + _index * 56 + 28);
	}

	internal unsafe static int GetCommandCount(FiniteStateMachine.StateMachine* _this, int _index)
	{
		CheckStatusIndex(_this, _index);
		return (int)GetStepCount((std.StepVector*)((byte*)_this + 36 + _index * 56 + 4));
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* GetCheckedStep(FiniteStateMachine.StateMachine* _this, int _index, int _step)
	{
		if (!IsValidStepIndex(_this, _index, _step))
		{
			throw new ArgumentOutOfRangeException("_step", _step, "Status " + _index + " has no such step.");
		}
		return GetStepAt((std.StepVector*)((byte*)_this + 36 + _index * 56 + 4), (uint)_step);
	}

	/// <summary>
	/// A step's next status index is at +32, its exact flag at +36.
	/// </summary>
	internal unsafe static int GetStepCommandNext(FiniteStateMachine.StateMachine* _this, int _index, int _step)
	{
		return *(int*)((byte*)GetCheckedStep(_this, _index, _step) + 32);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetStepCommandExact(FiniteStateMachine.StateMachine* _this, int _index, int _step)
	{
		return *((byte*)GetCheckedStep(_this, _index, _step) + 36) != 0;
	}

	internal unsafe static void SetBitsetBit(FiniteStateMachine.Bitset* _this, int _pos)
	{
		int index;
		int offset;
		GetBitPosition(_this, _pos, &index, &offset);
		*(int*)((byte*)_this + index * 4) |= 1 << offset;
	}

	/// <summary>
	/// Appends to _status's step list a step whose condition holds the bit of each command, with
	/// _next and _exact. Nothing is added when a status or a command is unknown.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AddStep(FiniteStateMachine.StateMachine* _this, StepTag* _status, FiniteStateMachine.StateMachine.CommandParams* _commands, StepTag* _next, [MarshalAs(UnmanagedType.U1)] bool _exact)
	{
		int source = FindStatusIndex((FiniteStateMachine.ObjToStatus*)((byte*)_this + 14376), _status);
		int target = FindStatusIndex((FiniteStateMachine.ObjToStatus*)((byte*)_this + 14376), _next);
		if (source < 0 || target < 0)
		{
			return false;
		}
		FiniteStateMachine.StateMachine.Step step = default(FiniteStateMachine.StateMachine.Step);
		InitBitset((FiniteStateMachine.Bitset*)&step);
		std.StringVectorIterator iterator;
		std.StringVectorIterator end;
		BeginStrings((std.StringVector*)_commands, &iterator);
		EndStrings((std.StringVector*)_commands, &end);
		for (; NotEqualsIter(&iterator, &end); IncrementIter(&iterator))
		{
			int command = FindCommandIndexOf((FiniteStateMachine.ObjToCommand*)((byte*)_this + 14377), GetValueAt(&iterator));
			if (command < 0)
			{
				return false;
			}
			SetBitsetBit((FiniteStateMachine.Bitset*)&step, command);
		}
		*(int*)((byte*)&step + 32) = target;
		*((byte*)&step + 36) = (byte)(_exact ? 1 : 0);
		AppendStep((std.StepVector*)((byte*)_this + 36 + source * 56 + 4), &step);
		return true;
	}

	/// <summary>
	/// Receives command _index in the current status: the received set (+0) becomes {_index} when
	/// _exact, else gains _index. The current status's steps are tried in order; an exact step
	/// matches a received set equal to its condition, any other one that shares a command with it.
	/// The first match makes its next status current, empties the received set and tells the
	/// handler. False, changing nothing, for an unknown command or when no status is current.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StepOnCommandIndex(FiniteStateMachine.StateMachine* _this, int _index, [MarshalAs(UnmanagedType.U1)] bool _exact)
	{
		int source = *(int*)((byte*)_this + 32);
		if (_index < 0 || (uint)_index >= 256u || source < 0)
		{
			return false;
		}
		if (_exact)
		{
			ZeroBitset((FiniteStateMachine.Bitset*)_this);
		}
		SetBitsetBit((FiniteStateMachine.Bitset*)_this, _index);
		std.StepVector* steps = (std.StepVector*)((byte*)_this + 36 + source * 56 + 4);
		for (uint position = 0u; position < GetStepCount(steps); position++)
		{
			FiniteStateMachine.StateMachine.Step* step = GetStepAt(steps, position);
			if ((*((byte*)step + 36) != 0) ? BitsetEquals((FiniteStateMachine.Bitset*)step, (FiniteStateMachine.Bitset*)_this) : BitsetIntersects((FiniteStateMachine.Bitset*)step, (FiniteStateMachine.Bitset*)_this))
			{
				int target = *(int*)((byte*)step + 32);
				SetCurrentStatusIndex(_this, target);
				ZeroBitset((FiniteStateMachine.Bitset*)_this);
				FiniteStateMachine.StateMachine.StepHandler* handler = (FiniteStateMachine.StateMachine.StepHandler*)*(int*)((byte*)_this + 14380);
				if (handler != null)
				{
					OnStepIndexes(handler, source, target);
					CallStepHandlerPtr((FiniteStateMachine.MyStepHandler*)handler, GetStatusTag(_this, source), GetStatusTag(_this, target));
				}
				return true;
			}
		}
		return false;
	}

	internal unsafe static FiniteStateMachine.MyStepHandler* InitMyStepHandler(FiniteStateMachine.MyStepHandler* _this, void* _ptr)
	{
		*(int*)_this = 0;
		SetStepHandlerPtr(_this, _ptr);
		return _this;
	}

	/// <summary>
	/// MyStepHandler's step: the managed callback at +4 gets the two status tags.
	/// </summary>
	internal unsafe static void CallStepHandlerPtr(FiniteStateMachine.MyStepHandler* _this, StepTag* _src, StepTag* _tgt)
	{
		void* ptr = *(void**)((byte*)_this + 4);
		if (ptr != null)
		{
			((delegate* unmanaged<StepTag*, StepTag*, void>)ptr)(_src, _tgt);
		}
	}

	internal unsafe static FiniteStateMachine.MyTagStreamer* InitMyTagStreamer(FiniteStateMachine.MyTagStreamer* _this)
	{
		*(int*)_this = 0;
		return _this;
	}

	internal unsafe static FiniteStateMachine.Config* GetProcessConfig()
	{
		if (processConfig == null)
		{
			FiniteStateMachine.Config* config = (FiniteStateMachine.Config*)@new(196u);
			*(int*)config = 0;
			InitConfigFile(GetFirstConfigFile(config));
			InitConfigFile(GetSecondConfigFile(config));
			InitConfigFile(GetThirdConfigFile(config));
			processConfig = config;
		}
		return processConfig;
	}

	/// <summary>
	/// A ConfigFile: 4 bytes, the KeyTree of key -> value at +4, the comment prefix "#" at +36.
	/// </summary>
	internal unsafe static void InitConfigFile(FiniteStateMachine.ConfigFile* _this)
	{
		sbyte* prefix = stackalloc sbyte[2] { (sbyte)'#', 0 };
		*(int*)_this = 0;
		InitKeyTree((std.KeyTree*)((byte*)_this + 4));
		afs((StepTag*)((byte*)_this + 36), prefix);
	}

	/// <summary>
	/// Reads one line of a settings file into _this: from the comment prefix to the end of the line
	/// is dropped, then a line with an '=' gives key = value, both trimmed; a key seen again keeps
	/// the last value. Other lines are skipped.
	/// </summary>
	internal unsafe static void ReadConfigLine(FiniteStateMachine.ConfigFile* _this, StepTag* _line)
	{
		uint end = agi(_line);
		for (uint position = 0u; position + agi((StepTag*)((byte*)_this + 36)) <= end; position++)
		{
			if (MatchesConfigPrefix(_this, _line, position))
			{
				end = position;
				break;
			}
		}
		uint equals = 0u;
		while (equals < end && *agh(_line, equals) != '=')
		{
			equals++;
		}
		if (equals == end)
		{
			return;
		}
		StepTag* key = NewTrimmedTag(_line, 0u, equals);
		StepTag* value = NewTrimmedTag(_line, equals + 1, end);
		InsertTreeEntry((std.KeyTree*)((byte*)_this + 4), key, value);
		DestroyStringWithFree(key, 1u);
		DestroyStringWithFree(value, 1u);
	}

	/// <summary>
	/// A new tag with _line's characters from _first to _last, less spaces, tabs, CR and LF at
	/// either end.
	/// </summary>
	internal unsafe static StepTag* NewTrimmedTag(StepTag* _line, uint _first, uint _last)
	{
		while (_first < _last && IsBlankChar(*agh(_line, _first)))
		{
			_first++;
		}
		while (_last > _first && IsBlankChar(*agh(_line, _last - 1)))
		{
			_last--;
		}
		StepTag* tag = (StepTag*)@new(28u);
		InitEmptyTag(tag);
		agk(tag, _line, _first, _last - _first);
		return tag;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsBlankChar(sbyte _c)
	{
		return _c == ' ' || _c == '\t' || _c == '\r' || _c == '\n';
	}

	/// <summary>
	/// A value read as an index: digits only, 0 to 255; anything else, or no value, gives -1.
	/// </summary>
	internal unsafe static int ReadIndex(StepTag* _value)
	{
		if (_value == null || agi(_value) == 0)
		{
			return -1;
		}
		int index = 0;
		for (uint position = 0u; position < agi(_value); position++)
		{
			int digit = *agh(_value, position) - '0';
			if (digit < 0 || digit > 9)
			{
				return -1;
			}
			index = index * 10 + digit;
			if (index > 255)
			{
				return -1;
			}
		}
		return index;
	}

	internal unsafe static int FindStatusIndex(FiniteStateMachine.ObjToStatus* _this, StepTag* _obj)
	{
		return ReadIndex(FindTreeValue((std.KeyTree*)((byte*)GetFirstConfigFile(GetProcessConfig()) + 4), _obj));
	}

	internal unsafe static int FindCommandIndexOf(FiniteStateMachine.ObjToCommand* _this, StepTag* _obj)
	{
		return ReadIndex(FindTreeValue((std.KeyTree*)((byte*)GetSecondConfigFile(GetProcessConfig()) + 4), _obj));
	}
}
