/*
 * Marks round areas and answers whether a point or a block falls inside any of them. AddCircle
 * appends each circle to a flat list. It also adds the circle to a per-chunk Cell for every level
 * chunk that its bounding square overlaps, so a query scans only the circles stored for the one
 * chunk that holds the query position. The cell grid is sized from the LevelGrid passed in and is
 * addressed through that same grid's chunk indices. Point queries use a shrunken radius and block
 * queries use the full one, so the two can disagree near an edge.
 */
using System.Collections.Generic;
using UnityEngine;
using static Unity.Mathematics.math;
using Unity.Mathematics;

namespace BelowTheStone.LevelSystem
{
    public readonly struct Circle
    {
        public readonly float2 position;
        public readonly float radius;

        public Circle(float2 position, float radius)
        {
            this.position = position;
            this.radius = radius;
        }

        public bool IsPointInsideCircle(float2 point)
        {
            float distSq = distancesq(point, position);
            // Point tests shrink the radius by 2 but never below 4. Radius 10 tests distSq < 64,
            // and radius 5 tests distSq < 16 because max(3,4) is 4.
            const float blurring = 2f;
            float rad = Mathf.Max(radius - blurring, 4);

            return distSq < rad * rad;
        }

        public bool IsBlockInsideCircle(BlockPosition blockPos)
        {
            // Block tests use the full radius, with no shrinking, on the block's integer position.
            return distancesq((float2)(Vector2)blockPos.Position, position) < radius * radius;
        }
    }

    public class SpatialCircleCollection
    {
        public IReadOnlyList<Circle> AllCircles => allCircles;

        private LevelGrid levelGrid;
        private List<Circle> allCircles = new List<Circle>(32);
        /// <summary>
        /// There is one Cell slot per level chunk, indexed through levelGrid.GetChunkPositionIndex.
        /// A slot stays null until a circle touches that chunk.
        /// </summary>
        private FastGrid2D<Cell> circleData;

        public SpatialCircleCollection(LevelGrid lvlGrid)
        {
            this.levelGrid = lvlGrid;
            circleData = new FastGrid2D<Cell>(lvlGrid.levelSizeInChunks, lvlGrid.levelSizeInChunks);
        }

        public void AddCircle(float2 position, float radius)
        {
            Rect rect = Rect.MinMaxRect(
                position.x - radius,
                position.y - radius,
                position.x + radius,
                position.y + radius);

            // The circle's bounding square decides which chunks receive it. It runs from the chunk
            // holding the min corner to the chunk holding the max corner, inclusive, and chunks
            // outside the grid are skipped.
            ChunkPosition from = ChunkPosition.DetermineFromWorldPosition(rect.position);
            ChunkPosition to = ChunkPosition.DetermineFromWorldPosition(rect.max);

            Circle circle = new Circle(position, radius);
            allCircles.Add(circle);

            for (int y = from.y; y <= to.y; y++)
            {
                for (int x = from.x; x <= to.x; x++)
                {
                    var chunkPos = new ChunkPosition(x, y);
                    var (xI, yI) = levelGrid.GetChunkPositionIndex(chunkPos);
                    if (circleData.IsInGrid(xI, yI))
                    {
                        var cell = circleData[xI, yI];
                        if (cell == null)
                        {
                            cell = new Cell();
                            circleData[xI, yI] = cell;
                        }
                        // A chunk holds at most Cell.MAX_CIRCLES (32). A further circle is left
                        // out of that chunk's cell but stays in AllCircles.
                        cell.Add(circle);
                    }
                }
            }
        }

        public bool IsPointInsideCircle(Vector2 point)
        {

            ChunkPosition chunkPos = ChunkPosition.DetermineFromWorldPosition(point);
            var (xI, yI) = levelGrid.GetChunkPositionIndex(chunkPos);
            // A point outside the grid, or in a chunk that no circle touched, counts as outside
            // every circle.
            if (!circleData.IsInGrid(xI, yI))
            {
                return false;
            }
            var cell = circleData.Grid[circleData.coordToIndex(xI, yI)];

            if (cell == null)
            {
                return false;
            }

            // check all circles in this cell
            for (int i = 0, n = cell.TotalCircles; i < n; i++)
            {
                var circle = cell.GetCircle(i);
                if (circle.IsPointInsideCircle(point))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsPointInsideCircle(BlockPosition blockPos)
        {
            ChunkPosition chunkPos = LevelUtil.GetChunkPositionalData(blockPos).chunk;
            var (xI, yI) = levelGrid.GetChunkPositionIndex(chunkPos);
            // This overload makes no IsInGrid check, so the block must lie inside the level.
            var cell = circleData.Grid[circleData.coordToIndex(xI, yI)];

            if (cell == null)
            {
                return false;
            }

            // check all circles in this cell
            for (int i = 0, n = cell.TotalCircles; i < n; i++)
            {
                var circle = cell.GetCircle(i);
                if (circle.IsBlockInsideCircle(blockPos))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A fixed-capacity bucket of the circles that overlap one chunk. Add returns false once
        /// the bucket is full and leaves it unchanged.
        /// </summary>
        private class Cell
        {
            public const int MAX_CIRCLES = 32;

            private readonly Circle[] elements;
            private int totalElements;

            public int TotalCircles => totalElements;

            public Cell()
            {
                elements = new Circle[MAX_CIRCLES];
                totalElements = 0;
            }

            public bool Add(Circle data)
            {
                if (totalElements == MAX_CIRCLES)
                {
                    return false;
                }
                elements[totalElements] = data;
                totalElements++;
                return true;
            }

            public Circle GetCircle(int index)
            {
                return elements[index];
            }
        }
    }
}
