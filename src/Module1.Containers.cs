using System;

internal partial class Module1
{
	/// <summary>
	/// The container an iterator belongs to: the iterator's +0 holds its container's _Aux_cont,
	/// whose +0 points back at the container.
	/// </summary>
	internal unsafe static std._Container_base_aux* GetContainer(std._Iterator_base_aux* _this)
	{
		return GetAuxContainer((std._Aux_cont*)*(int*)_this);
	}

	/// <summary>
	/// Swaps the container addresses that two _Aux_cont records hold.
	/// </summary>
	internal unsafe static void SwapAuxContainers(std._Aux_cont* _Left, std._Aux_cont* _Right)
	{
		int container = *(int*)_Left;
		*(int*)_Left = *(int*)_Right;
		*(int*)_Right = container;
	}

	/// <summary>
	/// Every container owns an _Aux_cont (+0) made with it and pointing back at it; the aux
	/// allocator sits at +4.
	/// </summary>
	internal unsafe static void InitAuxBase(std.ContainerAuxBase* _this)
	{
		std._Aux_cont* aux = AllocateAuxCont((std.AuxAllocator*)((byte*)_this + 4), 1u);
		SetAuxContainer(aux, (std._Container_base_aux*)_this);
		*(int*)_this = (int)aux;
	}

	internal unsafe static void DestroyAuxBase(std.ContainerAuxBase* _this)
	{
		DeallocateAuxCont((std.AuxAllocator*)((byte*)_this + 4), (std._Aux_cont*)*(int*)_this, 1u);
		*(int*)_this = 0;
	}

	internal unsafe static void DestroyTreeAux(std.TreeAuxHolder* _this)
	{
		DestroyAuxBase((std.ContainerAuxBase*)_this);
	}

	internal unsafe static void DestroyVectorValue(std.VectorValue* _this)
	{
		DestroyVectorAux((std.ContainerBase*)_this);
	}

	internal unsafe static std._Aux_cont* AllocateAuxConts(uint _Count, int _Hint)
	{
		return (std._Aux_cont*)@new(_Count * 4u);
	}

	internal unsafe static std.TreeNodeHolder._Node* AllocateNodeBlock(uint _Count, int _Hint)
	{
		return (std.TreeNodeHolder._Node*)@new(_Count * (uint)sizeof(std.TreeNodeHolder._Node));
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* AllocateStepBlock(uint _Count, int _Hint)
	{
		return (FiniteStateMachine.StateMachine.Step*)@new(_Count * 40u);
	}

	internal unsafe static StepTag* AllocateStringBlock(uint _Count, int _Hint)
	{
		return (StepTag*)@new(_Count * 28u);
	}

	internal static void ThrowLengthError()
	{
		throw new InvalidOperationException("vector<StepTag> too long");
	}

	internal static void ThrowStepLengthError()
	{
		throw new InvalidOperationException("vector<Step> too long");
	}

	/// <summary>
	/// A KeyTree: its _Aux_cont, then the head node of InitTree.
	/// </summary>
	internal unsafe static void InitKeyTree(std.KeyTree* _this)
	{
		InitAuxBase((std.ContainerAuxBase*)_this);
		InitTree(_this);
	}

	/// <summary>
	/// The head node links to itself and is black, so the red-black fix-up stops at it.
	/// </summary>
	internal unsafe static std.TreeNodeHolder._Node* CreateHeadNode(std.KeyTree* _this)
	{
		std.TreeNodeHolder._Node* node = AllocateNodes((std.NodeAllocator*)((byte*)_this + 12), 1u);
		*GetLeftPtr(node) = node;
		*GetParentPtr(node) = node;
		*GetRightPtr(node) = node;
		*GetNodeColor(node) = 1;
		*IsNodeNil(node) = 0;
		return node;
	}

	internal unsafe static void DestroyTree(std.KeyTree* _this)
	{
		ClearTree(_this);
		DeallocateNode((std.NodeAllocator*)((byte*)_this + 12), (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24), 1u);
		*(int*)((byte*)_this + 24) = 0;
		DestroyTreeContainer((std.TreeContainer*)_this);
	}

	/// <summary>
	/// The entry's value tag (+28) is destroyed before its key tag (+0).
	/// </summary>
	internal unsafe static void DestroyTreeEntry(std.TreeEntry* _this)
	{
		DestroyStringPtr((StepTag*)((byte*)_this + 28));
		DestroyStringPtr((StepTag*)_this);
	}

	/// <summary>
	/// Gives _Key the value _Val: a key already in the tree has its value replaced; otherwise a red
	/// node is linked below the last node of the search, the head's extremes are kept up to date,
	/// and the red-black rules are restored with the two rotations, RotateLeft
	/// and RotateRight. Colour 0 is red, 1 black.
	/// </summary>
	internal unsafe static void InsertTreeEntry(std.KeyTree* _this, StepTag* _Key, StepTag* _Val)
	{
		StepTag* value = FindTreeValue(_this, _Key);
		if (value != null)
		{
			agg(value, _Val);
			return;
		}
		std.TreeNodeHolder._Node* head = (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24);
		std.TreeNodeHolder._Node* parent = head;
		std.TreeNodeHolder._Node* node;
		bool addLeft = true;
		for (node = *GetRootPtr(_this); *IsNodeNil(node) == 0; node = addLeft ? *GetLeftPtr(node) : *GetRightPtr(node))
		{
			parent = node;
			addLeft = IsKeyLess((std.KeyLess*)((byte*)_this + 8), _Key, GetNodeKey(node));
		}
		node = AllocateNodes((std.NodeAllocator*)((byte*)_this + 12), 1u);
		*GetLeftPtr(node) = head;
		*GetParentPtr(node) = parent;
		*GetRightPtr(node) = head;
		*GetNodeColor(node) = 0;
		*IsNodeNil(node) = 0;
		ConstructString((StepTag*)GetNodeValue(node), _Key);
		ConstructString((StepTag*)((byte*)GetNodeValue(node) + 28), _Val);
		*(int*)((byte*)_this + 28) = *(int*)((byte*)_this + 28) + 1;
		if (parent == head)
		{
			*GetRootPtr(_this) = node;
			*GetHeadPtr(_this) = node;
			*GetTailPtr(_this) = node;
		}
		else if (addLeft)
		{
			*GetLeftPtr(parent) = node;
			if (parent == *GetHeadPtr(_this))
			{
				*GetHeadPtr(_this) = node;
			}
		}
		else
		{
			*GetRightPtr(parent) = node;
			if (parent == *GetTailPtr(_this))
			{
				*GetTailPtr(_this) = node;
			}
		}
		while (*GetNodeColor(*GetParentPtr(node)) == 0)
		{
			parent = *GetParentPtr(node);
			std.TreeNodeHolder._Node* grandparent = *GetParentPtr(parent);
			bool parentIsLeft = parent == *GetLeftPtr(grandparent);
			std.TreeNodeHolder._Node* uncle = parentIsLeft ? *GetRightPtr(grandparent) : *GetLeftPtr(grandparent);
			if (*GetNodeColor(uncle) == 0)
			{
				*GetNodeColor(parent) = 1;
				*GetNodeColor(uncle) = 1;
				*GetNodeColor(grandparent) = 0;
				node = grandparent;
				continue;
			}
			if (parentIsLeft && node == *GetRightPtr(parent))
			{
				node = parent;
				RotateLeft(_this, node);
			}
			else if (!parentIsLeft && node == *GetLeftPtr(parent))
			{
				node = parent;
				RotateRight(_this, node);
			}
			*GetNodeColor(*GetParentPtr(node)) = 1;
			*GetNodeColor(grandparent) = 0;
			if (parentIsLeft)
			{
				RotateRight(_this, grandparent);
			}
			else
			{
				RotateLeft(_this, grandparent);
			}
		}
		*GetNodeColor(*GetRootPtr(_this)) = 1;
	}

	/// <summary>
	/// The value stored under _Key, or null when the tree has no such key.
	/// </summary>
	internal unsafe static StepTag* FindTreeValue(std.KeyTree* _this, StepTag* _Key)
	{
		std.TreeNodeHolder._Node* node = FindKeyNode(_this, _Key);
		if (node == (std.TreeNodeHolder._Node*)*(int*)((byte*)_this + 24) || IsKeyLess((std.KeyLess*)((byte*)_this + 8), _Key, GetNodeKey(node)))
		{
			return null;
		}
		return (StepTag*)((byte*)GetNodeValue(node) + 28);
	}

	/// <summary>
	/// A StringVector: its _Aux_cont, and begin, end and capacity null.
	/// </summary>
	internal unsafe static void InitStringVector(std.StringVector* _this)
	{
		InitAuxBase((std.ContainerAuxBase*)_this);
		InitVector(_this, 0u);
	}

	internal unsafe static void DestroyStringVector(std.StringVector* _this)
	{
		ClearVector(_this);
		DestroyVectorContainer((std.VectorContainer*)_this);
	}

	internal unsafe static void InitStepList(std.StepVector* _this)
	{
		InitAuxBase((std.ContainerAuxBase*)_this);
		InitStepVector(_this, 0u);
	}

	internal unsafe static void DestroyStepList(std.StepVector* _this)
	{
		ClearStepVector(_this);
		DestroyVectorContainer((std.VectorContainer*)_this);
	}

	/// <summary>
	/// Appends a copy of _Val. A full vector first moves its strings to a block of twice the
	/// capacity (one for an empty one) and frees the old block.
	/// </summary>
	internal unsafe static void AppendString(std.StringVector* _this, StepTag* _Val)
	{
		if (*(int*)((byte*)_this + 16) == *(int*)((byte*)_this + 20))
		{
			uint count = GetVectorCount(_this);
			uint capacity = count == 0 ? 1u : count * 2u;
			StepTag* block = AllocateStrings((HandleSlot*)((byte*)_this + 8), capacity);
			StepTag* end = MoveStringRange(_this, (StepTag*)*(int*)((byte*)_this + 12), (StepTag*)*(int*)((byte*)_this + 16), block);
			ClearVector(_this);
			*(int*)((byte*)_this + 12) = (int)block;
			*(int*)((byte*)_this + 16) = (int)end;
			*(int*)((byte*)_this + 20) = (int)block + (int)capacity * 28;
		}
		ConstructStringAt((HandleSlot*)((byte*)_this + 8), (StepTag*)*(int*)((byte*)_this + 16), _Val);
		*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 16) + 28;
	}

	/// <summary>
	/// The same growth for 40-byte steps.
	/// </summary>
	internal unsafe static void AppendStep(std.StepVector* _this, FiniteStateMachine.StateMachine.Step* _Val)
	{
		if (*(int*)((byte*)_this + 16) == *(int*)((byte*)_this + 20))
		{
			uint count = GetStepCount(_this);
			uint capacity = count == 0 ? 1u : count * 2u;
			FiniteStateMachine.StateMachine.Step* block = AllocateSteps((LengthSlot*)((byte*)_this + 8), capacity);
			FiniteStateMachine.StateMachine.Step* end = MoveStepRange(_this, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16), block);
			ClearStepVector(_this);
			*(int*)((byte*)_this + 12) = (int)block;
			*(int*)((byte*)_this + 16) = (int)end;
			*(int*)((byte*)_this + 20) = (int)block + (int)capacity * 40;
		}
		ConstructStepAt((LengthSlot*)((byte*)_this + 8), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16), _Val);
		*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 16) + 40;
	}

	/// <summary>
	/// Destroys the live strings and keeps the block: end goes back to begin.
	/// </summary>
	internal unsafe static void ClearStrings(std.StringVector* _this)
	{
		DeallocateRange(_this, (StepTag*)*(int*)((byte*)_this + 12), (StepTag*)*(int*)((byte*)_this + 16));
		*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 12);
	}

	internal unsafe static void ClearStepVectorContents(std.StepVector* _this)
	{
		DeallocateStepRange(_this, (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 12), (FiniteStateMachine.StateMachine.Step*)*(int*)((byte*)_this + 16));
		*(int*)((byte*)_this + 16) = *(int*)((byte*)_this + 12);
	}

	/// <summary>
	/// Swaps the _Aux_cont records and the begin, end and capacity of two step vectors.
	/// </summary>
	internal unsafe static void SwapStepVectorContents(std.StepVector* _Left, std.StepVector* _Right)
	{
		SwapContainerBase((std._Container_base_aux*)_Left, (std._Container_base_aux*)_Right);
		for (int offset = 12; offset <= 20; offset += 4)
		{
			int value = *(int*)((byte*)_Left + offset);
			*(int*)((byte*)_Left + offset) = *(int*)((byte*)_Right + offset);
			*(int*)((byte*)_Right + offset) = value;
		}
	}

	/// <summary>
	/// Placement copy of a tag into raw storage.
	/// </summary>
	internal unsafe static void ConstructString(StepTag* _Ptr, StepTag* _Val)
	{
		StepTag* ptr = (StepTag*)@new(28u, _Ptr);
		if (ptr != null)
		{
			CopyStepTag(ptr, _Val);
		}
	}

	internal unsafe static void ConstructStep(FiniteStateMachine.StateMachine.Step* _Ptr, FiniteStateMachine.StateMachine.Step* _Val)
	{
		FiniteStateMachine.StateMachine.Step* ptr = (FiniteStateMachine.StateMachine.Step*)@new(40u, _Ptr);
		if (ptr != null)
		{
			AssignStep(ptr, _Val);
		}
	}

	internal unsafe static void UninitFillStrings(StepTag* _First, uint _Count, StepTag* _Val, HandleSlot* _Al)
	{
		for (; _Count != 0; _Count--)
		{
			ConstructStringAt(_Al, _First, _Val);
			_First = (StepTag*)((byte*)_First + 28);
		}
	}

	internal unsafe static void UninitFillSteps(FiniteStateMachine.StateMachine.Step* _First, uint _Count, FiniteStateMachine.StateMachine.Step* _Val, LengthSlot* _Al)
	{
		for (; _Count != 0; _Count--)
		{
			ConstructStepAt(_Al, _First, _Val);
			_First = (FiniteStateMachine.StateMachine.Step*)((byte*)_First + 40);
		}
	}

	/// <summary>
	/// Copy-constructs [_First, _Last) into raw storage at _Dest and returns the end of the copy.
	/// </summary>
	internal unsafe static FiniteStateMachine.StateMachine.Step* UninitCopySteps(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Dest, LengthSlot* _Al)
	{
		for (; _First != _Last; _First = (FiniteStateMachine.StateMachine.Step*)((byte*)_First + 40))
		{
			ConstructStepAt(_Al, _Dest, _First);
			_Dest = (FiniteStateMachine.StateMachine.Step*)((byte*)_Dest + 40);
		}
		return _Dest;
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* CopyStepsTo(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Dest)
	{
		return CopyStepRange(_First, _Last, _Dest, default(std.forward_iterator_tag), GetNonscalarPtrTag(&_First, &_Dest), default(std._Range_checked_iterator_tag));
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* CopyStepIterRange(std.StepVectorIterator _First, std.StepVectorIterator _Last, FiniteStateMachine.StateMachine.Step* _Dest, LengthSlot* _Al)
	{
		return UninitCopySteps(GetUncheckedStep(&_First), GetUncheckedStep(&_Last), _Dest, _Al);
	}

	internal unsafe static FiniteStateMachine.StateMachine.Step* MoveStepsTo(FiniteStateMachine.StateMachine.Step* _First, FiniteStateMachine.StateMachine.Step* _Last, FiniteStateMachine.StateMachine.Step* _Dest, LengthSlot* _Al)
	{
		return MoveStepRangeUndefined(_First, _Last, _Dest, _Al, GetUndefinedMoveTag(&_First), default(std._Range_checked_iterator_tag));
	}

	/// <summary>
	/// Moves strings into raw storage: each slot is made an empty tag and swapped with its source,
	/// which is left empty.
	/// </summary>
	internal unsafe static StepTag* MoveStringsTo(StepTag* _First, StepTag* _Last, StepTag* _Dest, HandleSlot* _Al)
	{
		for (; _First != _Last; _First = (StepTag*)((byte*)_First + 28))
		{
			InitEmptyTag(_Dest);
			SwapStrings(_Dest, _First);
			_Dest = (StepTag*)((byte*)_Dest + 28);
		}
		return _Dest;
	}
}
