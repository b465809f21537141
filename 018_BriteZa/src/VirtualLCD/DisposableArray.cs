/*
 * A fixed-length array of disposables that disposes every non-null element when it is disposed
 * itself; the explicit cast returns the inner array, so changes made through it show here.
 */
using System;

namespace BriteZa.VirtualLCD
{
    /// <summary>An array whose elements are disposed with it (the rendered frames of SMELCD).</summary>
    public sealed class DisposableArray<T> : IDisposable where T : class, IDisposable
    {
        private readonly T[] items;

        public DisposableArray(int length) => items = new T[length];

        public int Length => items.Length;

        public T this[int index] { get => items[index]; set => items[index] = value; }

        public static explicit operator T[](DisposableArray<T> array) => array.items;

        public void Dispose()
        {
            foreach (var item in items)
            {
                item?.Dispose();
            }
        }
    }
}
