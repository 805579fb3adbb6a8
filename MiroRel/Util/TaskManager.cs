/*
 * Runs background work and lets Cancel suppress the follow-up action of every run still in
 * progress. Each Run registers a numbered CancellationTokenSource in pendingTokens and awaits the
 * work on the thread pool. It calls after only if Cancel was not requested in the meantime, then
 * unregisters the token.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace MiroRel.Util
{
    public class TaskManager
    {
        #region Fields, Properties

        private int indexTask;
        private Dictionary<int, MyToken> pendingTokens;

        #endregion

        #region Constructors

        public TaskManager()
        {
            indexTask = 0;
            pendingTokens = new Dictionary<int, MyToken>();
        }

        #endregion

        #region Methods

        public async Task Run(Func<Task> res, Action after = null)
        {
            var token = CreateToken();
            // The token is not passed to the work, so cancelling never stops the work; it only
            // skips after. If the work throws, the exception leaves Run before after or Remove
            // runs.
            await Task.Run(res);

            if (!token.CancellationTokenSource.IsCancellationRequested && after != null)
            {
                after();
            }

            Remove(token);
        }

        public void Cancel()
        {
            foreach (var pToken in pendingTokens)
            {
                var tokenSource = pToken.Value.CancellationTokenSource;
                if (!tokenSource.IsCancellationRequested)
                {
                    tokenSource.Cancel();
                }
            }
        }

        public class MyToken
        {
            public int Id { get; set; }
            public CancellationTokenSource CancellationTokenSource { get; set; }
        }

        #endregion

        #region PrivateMethods

        private MyToken CreateToken()
        {
            indexTask++;
            var token = new MyToken {CancellationTokenSource = new CancellationTokenSource(), Id = indexTask};
            // Clears any entry already stored under this id, so Add cannot throw on a duplicate
            // key.
            if (pendingTokens.ContainsKey(indexTask))
            {
                pendingTokens.Remove(indexTask);
            }

            pendingTokens.Add(indexTask, token);

            return token;
        }

        private void Remove(MyToken token)
        {
            if (pendingTokens.ContainsKey(token.Id))
            {
                pendingTokens.Remove(token.Id);
            }
        }

        #endregion
    }
}
