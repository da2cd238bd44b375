// Stand-in for Unity's UnityEngine.AsyncOperation: done on the next frame; `completed` fires then (or at once if already done).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AsyncOperation, this stub has no progress, priority or allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> handlers;
        internal bool isDone;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    handlers += value;
                }
            }
            remove { handlers -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> h = handlers;
            handlers = null;
            try
            {
                h?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
