/*
 * Limits how many asynchronous operations started through Execute run at once. Execute drops
 * finished tasks from the tracked list, then waits on the tracked tasks while their count is at or
 * above MaxSize, and only then starts the new operation and records it. When Enable is false the
 * operation runs directly and is not tracked.
 */
namespace MiroRel.Util
{
#pragma warning disable
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class TaskPool
    {
        //プールサイズ
        private int _poolSize;

        public int MaxSize
        {
            get => _poolSize;

            //ゼロ以下にはしない
            set => _poolSize = value < 1 ? 1 : value;
        }

        //実行中のタスク
        private List<Task> _pendingTask;

        // 現在、実行中のタスクの数
        public int Size => _pendingTask.Count;

        //タスクプールの利用
        public bool Enable  { get; set; }

        public TaskPool()
        {
            _poolSize      = 10;
            _pendingTask   = new List<Task>();
            Enable = true; //利用状態
        }

        //追加時にPendingTaskを更新
        //ジェネリック対応

        public async Task<T> Execute<T>(Func<Task<T>> funcTask)
        {
            if (!Enable)
            {
                return await funcTask();
            }

            UpdatePendingTask();
            // Loops and prunes after each wake-up; with MaxSize 10 and 10 unfinished tasks, it
            // waits for one to finish, prunes to 9, then proceeds.
            while (_pendingTask.Count >= _poolSize)
            {
                await Task.WhenAny(_pendingTask.ToArray());
                UpdatePendingTask();
            }

            // funcTask is invoked only after a slot is free, so the operation does not start
            // early.
            Task<T> runAsyncTask = funcTask();
            AddTask(runAsyncTask);
            return await runAsyncTask;
        }
        
        // 現在、実行中のタスクのみ取得
        private void UpdatePendingTask()
        {
            var headTasks = new List<Task>();

            lock (objectLock)
            {
                foreach (var task in _pendingTask)
                {
                    // Keeps only tasks in a not-yet-finished status, so completed, faulted and
                    // canceled ones are dropped.
                    if (task.Status == TaskStatus.Running ||
                        task.Status == TaskStatus.WaitingForActivation ||
                        task.Status == TaskStatus.WaitingForChildrenToComplete ||
                        task.Status == TaskStatus.WaitingToRun ||
                        task.Status == TaskStatus.Created)
                    {
                        headTasks.Add(task);
                    }
                }
                _pendingTask = headTasks;
            }

        }
        // タスクを追加
        private void AddTask(Task task)
        {
            lock (objectLock)
            {
                _pendingTask.Add(task);
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every TaskPool instance.
        /// </summary>
        private static System.Object objectLock = new System.Object();
    }
}
