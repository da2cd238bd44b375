// Stand-in for Unity's Addressables AsyncOperationHandle<T>: an operation that is already complete.
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        private readonly TObject result;

        internal AsyncOperationHandle(TObject result)
        {
            this.result = result;
        }

        public TObject Result => result;

        public TObject WaitForCompletion() => result;
    }
}
