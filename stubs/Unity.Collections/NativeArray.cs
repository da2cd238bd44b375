// Stand-in for Unity.Collections.NativeArray<T> and Allocator (a view over a managed array, e.g. texture pixels).
using System;

namespace Unity.Collections
{
    public enum Allocator
    {
        None,
        Temp,
        TempJob,
        Persistent,
    }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] array;

        public NativeArray(T[] array, Allocator allocator)
        {
            this.array = array;
        }

        public int Length => array.Length;

        public T this[int index]
        {
            get => array[index];
            set => array[index] = value;
        }

        public void Dispose() => array = null;
    }
}
