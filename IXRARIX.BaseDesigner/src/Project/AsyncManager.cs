/*
 * Tracks running background work as tokens and calls back placeholder objects once no tokens
 * remain. A caller takes a token from RegisterTask and hands it to TaskComplete when done. A
 * placeholder registered while tokens exist fires when the last one is returned; one registered
 * with none fires at once.
 */
using System.Collections.Concurrent;
using System.Linq;
using IXRARIX.Common;

namespace IXRARIX.BaseDesigner.Project
{

    public class AsyncManager
    {
        public bool blockNewAsyncTasks = false;
        public bool abortAllTasks = false;
        public bool tasksRunning => currentTasks != null && currentTasks.Count > 0;

        /// <summary>
        /// Returns null while new tasks are blocked; TaskComplete ignores null, so callers can pass
        /// the result back unchanged.
        /// </summary>
        public AsyncTaskToken RegisterTask(string DebugName)
        {
            if(blockNewAsyncTasks)
            {
                return null;
            }
            AsyncTaskToken newTask = new AsyncTaskToken(DebugName);
            currentTasks.Add(newTask);
            return newTask;
        }

        public void RegisterPlaceholder(AsyncPlaceholder placeholder)
        {
            if (placeholder == null)
            {
                return;
            }
            if (tasksRunning)
            {
                placeholders.Add(placeholder);
                // Checks again after adding, because the last task may have finished between the
                // first check and the add. Only the thread whose Remove succeeds fires it.
                if (!tasksRunning && placeholders.Remove(placeholder))
                {
                    placeholder.AllAsyncTasksComplete();
                }
            }
            else
            {
                placeholder.AllAsyncTasksComplete();
            }
        }

        /// <summary>
        /// Runs the token's TaskCompleted hook before removing it. Placeholders are copied with
        /// ToArray so they can be removed inside the loop, and each one fires only when its own
        /// Remove succeeds.
        /// </summary>
        public void TaskComplete(AsyncTaskToken token)
        {
            if(token == null)
            {
                return;
            }
            token.TaskCompleted();
            currentTasks.Remove(token);
            if(currentTasks.Count <= 0)
            {
                foreach(var p in placeholders.ToArray())
                {
                    if (placeholders.Remove(p))
                    {
                        p.AllAsyncTasksComplete();
                    }
                }
            }
        }

        ConcurrentHashSet<AsyncTaskToken> currentTasks = new ConcurrentHashSet<AsyncTaskToken>();
        ConcurrentHashSet<AsyncPlaceholder> placeholders = new ConcurrentHashSet<AsyncPlaceholder>();

        /// <summary>
        /// Subclasses override TaskCompleted to react when their work is reported done.
        /// </summary>
        public class AsyncTaskToken
        {
            public string debugName;
            private AsyncTaskToken() { }
            public AsyncTaskToken(string DebugName)
            {
                this.debugName = DebugName;
            }

            public override string ToString()
            {
                return debugName ?? base.ToString();
            }

            public virtual void TaskCompleted() { }
        }

        /// <summary>
        /// A placeholder is removed when it fires, so it must be registered again to hear about a
        /// later batch.
        /// </summary>
        public class AsyncPlaceholder
        {
            public bool alreadyActivated;

            public virtual void AllAsyncTasksComplete() { }
        }
    }
}
