// A serializable width x height grid stored row by row, read by index, by (x, y) or by Vector2Int.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.LevelSystem
{
    [Serializable]
    public class Grid2D<T> : IReadOnlyList<T>
    {
        /// <summary>
        /// Serialized so the engine saves the grid's size and cells with its owner.
        /// </summary>
        [SerializeField] private int width;
        [SerializeField] private int height;
        [SerializeField] private T[] data;

        public int Width => width;
        public int Height => height;
        public Vector2Int Size => new Vector2Int(width, height);
        public int Count => data.Length;

        public Grid2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            data = new T[width * height];
        }

        /// <summary>
        /// Uses the given array itself as storage; Count is its length, not width * height.
        /// </summary>
        public Grid2D(T[] data, int width, int height)
        {
            this.width = width;
            this.height = height;
            this.data = data;
        }

        public T this[int index]
        {
            get => data[index];
            set => data[index] = value;
        }

        /// <summary>
        /// Unchecked: with width 5, (5, 0) reads index 5, which is cell (0, 1). Use IsInGrid first
        /// when a position may be out of range.
        /// </summary>
        public T this[int x, int y]
        {
            get => data[x + y * width];
            set => data[x + y * width] = value;
        }

        public T this[Vector2Int position]
        {
            get => this[position.x, position.y];
            set => this[position.x, position.y] = value;
        }

        public bool IsInGrid(Vector2Int position)
        {
            return position.x >= 0 && position.x < width && position.y >= 0 && position.y < height;
        }

        // Keeps each cell that is still inside the new size at its (x, y); new cells get the default value.
        public void Resize(int newWidth, int newHeight)
        {
            // Copies the overlap of the old and new sizes. For example, going from 3x2 to 2x3, old
            // cell (1, 1) moves from index 4 to index 3, column x = 2 is dropped, and row y = 2
            // gets default values.
            T[] newData = new T[newWidth * newHeight];
            for (int y = 0; y < Math.Min(height, newHeight); y++)
            {
                for (int x = 0; x < Math.Min(width, newWidth); x++)
                    newData[x + y * newWidth] = data[x + y * width];
            }
            width = newWidth;
            height = newHeight;
            data = newData;
        }

        /// <summary>
        /// Yields positions in the same row order as the storage, so the i-th position matches the
        /// i-th element from GetEnumerator.
        /// </summary>
        public IEnumerable<Vector2Int> Iterate()
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                    yield return new Vector2Int(x, y);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
