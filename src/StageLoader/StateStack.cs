/*
 * Runs a stack of state procedures and ticks only the top one on each update. Entries live in a
 * reusable list: _index counts the active ones, Push reuses or appends a slot, and Pull only
 * lowers the count. The Phase, Count, Timer, Label and Extra properties read and write the top
 * entry. A yielding dummy sits at the bottom after construction and after Clear, so IsEmpty means
 * only that dummy remains.
 */
using System;
using System.Collections.Generic;

public class StateStack
{
	public enum Result
	{
		Yield = 0,
		Continue = 1,
	}
	
	public class Value
	{
		public Func<Result> Proc {
			get; set;
		}
		public bool Begin {
			get; set;
		}
		public int Phase {
			get; set;
		}
		public int Count {
			get; set;
		}
		public float Timer {
			get; set;
		}
		public string Label {
			get; set;
		}
		public object Extra {
			get; set;
		}
		public int Id {
			get {
				return _id;
			}
		}
		
		private int _id = 0;

		public Value()
		{
			this.Begin = true;
			this.Label = string.Empty;
		}

		public Result Tick()
		{
			Result result = Result.Yield;
			
			if (Proc != null) {
				// The id is bumped whenever Push refills this slot, so a procedure that swaps
				// itself out leaves Begin true for the first tick of its replacement.
				int id = this._id;
				result = Proc();
				if (id == this._id) {
					this.Begin = false;
				}
			}
			
			return result;
		}
		
		public void Recycle()
		{
			++this._id;
		}
		
		public static Value Factory(Func<Result> proc = null)
		{
			Value value = new Value();
			value.Proc = proc;
			return value;
		}
	}

private const int LoopThreshold = 1000;

	List<Value> _values = new List<Value>();
	int _index = 0;
	Value _top = null;


public StateStack()
{
	Push(DummyProc_);
}

public bool Begin {
	get {
		return this._top.Begin;
	}
}

public int Phase {
	get {
		return this._top.Phase;
	}
	set {
		this._top.Phase = value;
	}
}

public int Count {
	get {
		return this._top.Count;
	}
	set {
		this._top.Count = value;
	}
}

public float Timer {
	get {
		return this._top.Timer;
	}
	set {
		this._top.Timer = value;
	}
}

public string Label {
	get {
		return this._top.Label;
	}
	set {
		this._top.Label = value;
	}
}

public object Extra {
	get {
		return this._top.Extra;
	}
	set {
		this._top.Extra = value;
	}
}

public bool IsEmpty()
{
	return _index <= 1;
}

public void Clear()
{
	_index = 0;
	
	foreach (Value v in _values) {
		v.Proc = null;
	}

	Push(DummyProc_);
}

public void Push(Func<Result> proc, int phase = 0, int count = 0, float timer = 0, object extra = null)
{
	if (_index >= _values.Count) {
		_values.Add(Value.Factory(proc));
	}

	++_index;
	SetTop_();
	
	// Label is not reset here, so a reused slot keeps the Label of its previous state.
	_top.Proc = proc;
	_top.Begin = true;
	_top.Phase = phase;
	_top.Count = count;
	_top.Timer = timer;
	_top.Extra = extra;
	_top.Recycle();
}

public void Pull()
{
	--_index;
	SetTop_();
}

public void Swap(Func<Result> proc, int phase = 0, int count = 0, float timer = 0, object extra = null)
{
	Pull();
	Push(proc, phase, count, timer, extra);
}

public void Update()
{
	// Continue lets a new top run in the same update; 1000 Continues in a row throw instead of
	// looping forever.
	for (int n = 0; n < LoopThreshold; ++n) {
		if (_top.Tick() != Result.Continue) {
			return;
		}
	}
	
	throw new System.Exception("StateStack: Process was interrupted.");
}

void SetTop_()
{
	if (_index < 1) {
		throw new System.Exception("StateStack: Stack is empty.");
	}
	
	// Depth is capped at 99 entries, counting the bottom dummy.
	if (_index > 99) {
		throw new System.Exception("StateStack: Too many state.");
	}

	_top = _values[_index - 1];
}

static Result DummyProc_()
{
	return Result.Yield;
}
}
