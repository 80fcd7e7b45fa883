/*
 * Runs IEnumerator-based coroutines by hand, one step per Update call. IteratorTask keeps a stack
 * of enumerators, so a yielded IEnumerator runs as a nested step. IteratorTaskQueue runs its tasks
 * one after another. IteratorTaskRunner steps all its tasks side by side and drops the finished
 * ones.
 */
using System.Collections;
using System.Collections.Generic;

// コルーチンのように IEnumerator を少しずつ進めるタスク (yield した IEnumerator はその中を先に進める)
public class IteratorTask
{
    private Stack<IEnumerator> _iterators = new Stack<IEnumerator>();

    public IteratorTask( IEnumerator iterator )
    {
        _iterators.Push(iterator);
    }

    protected IteratorTask()
    {
    }

    public virtual bool IsFinished
    {
        get { return _iterators.Count == 0; }
    }

    // 一歩進める
    public virtual void Update()
    {
        // One Update runs until some enumerator yields a value that is not an IEnumerator, such as
        // null, or the stack empties. A finished inner enumerator is popped, and its parent
        // resumes in the same call. Example: outer yields inner and inner yields null, so inner is
        // pushed over outer and Update returns; on the next call inner ends and outer moves on.
        while (_iterators.Count > 0) {
            IEnumerator top = _iterators.Peek();
            if (!top.MoveNext()) {
                _iterators.Pop();
                continue;
            }
            IEnumerator nested = top.Current as IEnumerator;
            if (nested == null) {
                return;
            }
            _iterators.Push(nested);
        }
    }
}

// 追加した順に一つずつ進めるタスク
public class IteratorTaskQueue : IteratorTask
{
    private Queue<IteratorTask> _tasks = new Queue<IteratorTask>();

    /// <summary>
    /// Uses the protected base constructor, so the base stack stays empty and only the queue
    /// decides IsFinished.
    /// </summary>
    public IteratorTaskQueue( string name )
    {
        Name = name;
    }

    public string Name { get; private set; }

    public void Append( IteratorTask task )
    {
        _tasks.Enqueue(task);
    }

    public override bool IsFinished
    {
        get { return _tasks.Count == 0; }
    }

    public override void Update()
    {
        // Only the head task steps; if it finishes, the next task is started in the same call.
        while (_tasks.Count > 0) {
            IteratorTask task = _tasks.Peek();
            task.Update();
            if (!task.IsFinished) {
                return;
            }
            _tasks.Dequeue();
        }
    }
}

// 追加したタスクを並べて毎フレーム進める
public class IteratorTaskRunner
{
    private List<IteratorTask> _tasks = new List<IteratorTask>();

    public bool IsFinished
    {
        get { return _tasks.Count == 0; }
    }

    public void Append( IteratorTask task )
    {
        _tasks.Add(task);
    }

    public void Update()
    {
        // Iterates a copy, so tasks can be removed, or appended by a running task, during the
        // loop.
        foreach (IteratorTask task in _tasks.ToArray()) {
            task.Update();
            if (task.IsFinished) {
                _tasks.Remove(task);
            }
        }
    }
}
