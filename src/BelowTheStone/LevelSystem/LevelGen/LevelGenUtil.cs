/*
 * Integer grid rasterisation helpers for level generation. DrawLine walks the cells between two
 * points, DrawRect chains four DrawLine calls into a rectangle outline, and FillRect yields every
 * cell inside a rectangle. All three produce their cells lazily through iterators.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class LevelGenUtil
    {
        //FancyLine
        public static IEnumerable<Vector2Int> DrawLine(Vector2Int start, Vector2Int end)
        {
            // Bresenham error form: the x distance is kept positive and the y distance negated, so
            // one error term balances both axes. Tracing (0,0) to (3,1) gives deltas (3,-1) and
            // error 2, and the loop yields (0,0), (1,0), (2,1), (3,1), with both endpoints
            // included.
            int2 deltas = math.int2(Mathf.Abs(end.x - start.x), -Mathf.Abs(end.y - start.y));
            
            int2 shift = math.int2((start.x < end.x) ? 1 : -1,(start.y < end.y) ? 1 : -1);

            int error = deltas.x + deltas.y;
        
            while (true)
            {
                yield return start;
                if (start.x == end.x && start.y == end.y)
                    break;
            
                // Doubling the error lets each step compare against the deltas without fractions.
                // When both tests pass, the step is diagonal.
                int tt = 2 * error;
                if (tt >= deltas.y)
                {
                    if (start.x == end.x)
                        break;
                    error += deltas.y;
                    start.x += shift.x;
                }

                if (tt <= deltas.x)
                {
                    if (start.y == end.y)
                        break;
                    error += deltas.x;
                    start.y += shift.y;
                }
            }
        }
        
        
        /// <summary>
        /// Each corner lies on two edges, so for rects larger than one cell every corner is yielded
        /// twice.
        /// </summary>
        public static IEnumerable<Vector2Int> DrawRect(RectInt rect)
        {
            Vector2Int botLeft  = rect.position;
            Vector2Int botRight = (botLeft + new Vector2Int(rect.size.x - 1, 0));
            Vector2Int topLeft  = (botLeft + new Vector2Int(0, rect.size.y - 1));
            
            Vector2Int topRight = rect.max - Vector2Int.one;

            foreach (var v in DrawLine(botLeft, botRight))
                yield return v;
            foreach (var v in DrawLine(botLeft, topLeft))
                yield return v;
            foreach (var v in DrawLine(topLeft, topRight))
                yield return v;
            foreach (var v in DrawLine(botRight, topRight))
                yield return v;
        }
        
        /// <summary>
        /// Cells come in row-major order from the minimum corner, with the maxima exclusive. A zero
        /// or negative size yields nothing.
        /// </summary>
        public static IEnumerable<Vector2Int> FillRect(RectInt rect)
        {
            for (int y = rect.yMin; y < rect.yMax; y++)
            {
                for (int x = rect.xMin; x < rect.xMax; x++)
                {
                    yield return new Vector2Int(x, y);
                }
            }
        }
    }
}
