// A width x height grid over a flat array; reading or writing outside the grid throws.
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelowTheStone.LevelSystem
{
    public class FastGrid2D<T> : IEnumerable<T>
    {
        /// <summary>
        /// Cells are stored row by row at x + y * Width; writing Grid directly skips the bounds
        /// check.
        /// </summary>
        public readonly T[] Grid;
        public readonly int Width;
        public readonly int Height;

        public FastGrid2D(int width, int height)
        {
            Width = width;
            Height = height;
            Grid = new T[width * height];
        }

        public T this[int x, int y]
        {
            // In a 4x3 grid, (1, 2) maps to 1 + 2 * 4 = 9, while (4, 0) throws instead of landing
            // on (0, 1).
            get => Grid[CheckedIndex(x, y)];
            set => Grid[CheckedIndex(x, y)] = value;
        }

        public bool IsInGrid(int x, int y)
        {
            return x >= 0 && x < Width && y >= 0 && y < Height;
        }

        /// <summary>
        /// Unchecked: out-of-range coordinates give the index of some other cell or lie past the
        /// array.
        /// </summary>
        public int coordToIndex(int x, int y)
        {
            return x + y * Width;
        }

        private int CheckedIndex(int x, int y)
        {
            if (!IsInGrid(x, y))
                throw new IndexOutOfRangeException($"({x}, {y}) is outside the {Width}x{Height} grid");
            return coordToIndex(x, y);
        }

        /// <summary>
        /// Yields cells in storage order, the whole row y = 0 first.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)Grid).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
