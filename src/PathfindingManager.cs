/*
 * Runs A* over a grid of walkable flags built by Setup and returns routes as world positions in an
 * AiPath. The static FindPath first raycasts straight to the target against level colliders and
 * returns a one-node path if nothing is hit. Otherwise it turns world tiles into grid indices by
 * adding halfMapWidth and runs the instance search, using open and closed lists kept on the
 * instance last set in Awake. A successful search walks parent links back into a path, trims it
 * where a node can see the target, and swaps the end nodes for the exact world start and target.
 */
using BelowTheStone.LevelSystem;
using System.Collections.Generic;
using UnityEngine;

public class PathfindingManager : MonoBehaviour
{
    /// <summary>
    /// One grid cell built by Setup: its grid index, the world position of its lower-left corner,
    /// and whether the search may enter it.
    /// </summary>
    public class AiNode
    {
        public Vector3 position;
        public Vector2Int gridPosition;
        public bool walkable;
        public int info;
    }

    /// <summary>
    /// Per-search A* record for one cell, created fresh for each search and linked to its parent so
    /// the route can be rebuilt backwards from the goal.
    /// </summary>
    public class AiNodeData
    {
        public int f;
        public int g;
        public int h;
        public AiNodeData parent;
        public AiNode node;
        public Vector2Int position;
        public bool finalCell;
        private Vector3 worldPosition;
        public Vector3 WorldPosition {
            get {
                return worldPosition;
            }
        }
        
        /// <summary>
        /// Manhattan distance scaled by 10 to match the cost of 10 per straight step; for position
        /// (3,4) and target (6,2), h is (3+2)*10 = 50.
        /// </summary>
        public void CalculateHeuristic(Vector2Int target)
        {
            int dx = Mathf.Abs(target.x - position.x);
            int dy = Mathf.Abs(target.y - position.y);
            h = dx + dy;
            h *= 10;
            RecalculateF();
        }

        public void SetGCost(int gCost)
        {
            g = gCost;
            RecalculateF();
        }

        public void RecalculateF()
        {
            f = h + g;
        }

        /// <summary>
        /// Shifts the given tile corner by half a tile so WorldPosition is the tile centre; with
        /// halfMapWidth 128, grid (130,120) gives corner (2,-8) and centre (2.5,-7.5). The
        /// heuristic and then g are set, each refreshing f.
        /// </summary>
        public void Initialize(AiNode targetNode, AiNodeData parentNodeData, Vector2Int targetLocation, Vector3 worldPosition, int gCost)
        {
            node = targetNode;
            parent = parentNodeData;
            position = targetNode.gridPosition;
            this.worldPosition = worldPosition + new Vector3(0.5f, 0.5f, 0f);
            CalculateHeuristic(targetLocation);
            SetGCost(gCost);
        }

        public void SetWorldPosition(Vector3 checkPosition)
        {
            this.worldPosition = checkPosition;
        }
    }

    public enum Result
    {
        success,
        targetNotInRange,
        noPath
    }

    /// <summary>
    /// The static API works through this instance; FindPath returns noPath while it is null, and
    /// Setup needs it set.
    /// </summary>
    private static PathfindingManager instance;

    /// <summary>
    /// Both lists are reused between searches and cleared at the start of each; membership tests on
    /// them are linear scans.
    /// </summary>
    List<AiNodeData> open = new List<AiNodeData>();
    List<AiNodeData> close = new List<AiNodeData>();

    /// <summary>
    /// Indexed [gridX, gridY], where a grid index is the world tile coordinate plus halfMapWidth.
    /// </summary>
    static AiNode[,] nodes;
    /// <summary>
    /// Replaced in Setup; mapWidth bounds both axes in ValidGridPosition.
    /// </summary>
    int mapWidth = 256;
    int halfMapWidth = 128;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The first array dimension becomes mapWidth and the grid x axis: the loop variable y walks
    /// dimension 0 and is stored as gridPosition.x, so node (i,j) has its corner at world (i -
    /// half, j - half). With 256 as the first dimension, half is 128 and grid index 0 maps to world
    /// -128.
    /// </summary>
    public static void Setup( ref bool[,] walkableList )
    {
        nodes = new AiNode[walkableList.GetLength(0), walkableList.GetLength(1)];
        instance.mapWidth = walkableList.GetLength(0);
        instance.halfMapWidth = instance.mapWidth / 2;

        for ( int y = 0; y < walkableList.GetLength(0); y++ )
        {
            for ( int x = 0; x < walkableList.GetLength(1); x++ )
            {
                nodes[y, x] = new AiNode();
                nodes[y, x].walkable = walkableList[y, x];
                nodes[y, x].gridPosition = new Vector2Int(y, x);
                nodes[y, x].position = new Vector3(y - instance.halfMapWidth, x - instance.halfMapWidth, 0f);
                
            }
        }

    }

    /// <summary>
    /// Takes grid indices, not world tiles; only nodes changes, while the diagonal checks in
    /// ProcessMasterCell ask LevelManager instead.
    /// </summary>
    public static void SetNodeWalkable(bool walkable, int x, int y)
    {
        nodes[x, y].walkable = walkable;
    }


    void Update()
    {

    }

    /// <summary>
    /// Draws a sphere at each tile centre, green for walkable and red for blocked.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if ( LevelManager.CurrentLevel != null )
        {
            Gizmos.color = Color.magenta;

            for ( int y = 0; y < mapWidth; y++ )
            {
                for ( int x = 0; x < mapWidth; x++ )
                {
                    if ( nodes[y, x].walkable )
                        Gizmos.color = Color.green;
                    else
                        Gizmos.color = Color.red;

                    Gizmos.DrawSphere(nodes[y, x].position + Vector3.one * 0.5f, 0.25f);
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        if ( LevelManager.CurrentLevel == null )
            return;

        Gizmos.color = Color.magenta;

        // Draws the last path's segments: the first in yellow, the rest alternating cyan and
        // magenta.
        if ( lastPath != null && lastPath.NodesCount > 0 )
        {
            for ( int i = 1; i < lastPath.NodesCount; i++ )
            {
                Gizmos.color = i % 2 == 0 ? Color.magenta : Color.cyan;
                if ( i == 1 )
                    Gizmos.color = Color.yellow;
                Vector2 pos0 = Vector2.zero;
                Vector2 pos1 = Vector2.zero;
                lastPath.GetNodePosition(i-1, ref pos0);
                lastPath.GetNodePosition(i, ref pos1);


                Gizmos.DrawLine(pos0, pos1);
            }
        }

        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(mt, 0.25f);
    }

    private AiPath tempPath = new AiPath();



    /// <summary>
    /// Returns success with a single target node when the straight line is clear; otherwise returns
    /// noPath for a blocked target tile or the result of the grid search.
    /// </summary>
    public static Result FindPath(Vector3 position, Vector3 target, ref AiPath path)
    {
        // Z is zeroed so the 2D raycast and the flooring to tiles work in the level plane.
        position.z = 0;
        target.z = 0;

        if ( instance == null )
            return Result.noPath;

        instance.fp1 = position;
        instance.fp2 = target;

        Vector3 diff = target - position; // Vector to the target
        float magnitude = diff.magnitude; // Magnitude of the vector
        Vector3 direction = diff.normalized; // Direction of the vector
        RaycastHit2D hit = Physics2D.Raycast(position, direction, magnitude, PhysUtil.levelColliderFilter.layerMask);
        if ( hit.collider == null ) // Target reachable in straight line
        {
            path.Clear();
            path.AddCustomNode(target);
            return Result.success;
        }

        // Example with halfMapWidth 128: position (-3.2, 5.7) floors to (-4, 5) and becomes grid
        // (124, 133).
        Vector3Int startGridPos = Vector3Int.FloorToInt(position);
        Vector2Int start = new Vector2Int(startGridPos.x + instance.halfMapWidth, startGridPos.y + instance.halfMapWidth);
        Vector3Int targetGridPos = Vector3Int.FloorToInt(target);
        Vector2Int end = new Vector2Int(targetGridPos.x + instance.halfMapWidth, targetGridPos.y + instance.halfMapWidth);

        // Early return with no path if the target is a non-walkable tile
        if ( !LevelManager.CurrentLevel.IsTileWalkable(targetGridPos.x, targetGridPos.y) )
            return Result.noPath;

        return instance.FindPath(start, end, position, target, ref path);
    }

    /// <summary>
    /// The start is expanded first, then each loop pass expands the open record with the lowest f
    /// until the goal enters open, open empties or the counter runs out.
    /// </summary>
    private Result FindPath(Vector2Int startPosition, Vector2Int endPosition, Vector3 worldStart, Vector3 worldTarget, ref AiPath path)
    {
        Result result = Result.noPath;

        open.Clear();
        close.Clear();
        path.Clear();

        AiNodeData master = new AiNodeData();

        // Only the start is bounds-checked here; neighbours are checked in CheckNeighbour.
        if ( startPosition.x < 0 || startPosition.x >= nodes.GetLength(0) || startPosition.y < 0 || startPosition.y >= nodes.GetLength(1) )
        {
            Debug.LogError($"Pathfinding start position at invalid location: {startPosition}");
            return Result.noPath;
        }

        // Converts the start grid index back to its world tile corner, with g 0 and no parent.
        master.Initialize(nodes[startPosition.x, startPosition.y], null, endPosition, (Vector3Int)startPosition - (Vector3)Vector2.one * halfMapWidth, 0);
        open.Add(master);

        // Expanding the start before the loop means the loop begins with its neighbours already in
        // open.
        ProcessMasterCell(open[0], endPosition);

        // The loop runs at most 51 passes, from 50 down to 0 inclusive; running out gives
        // targetNotInRange, and an empty open list leaves noPath.
        int safetyCounter = 50;
        do
        {
            AiNodeData bestNode = null;
            // Linear scan for the lowest f; on ties the earliest added record wins because the
            // comparison is strict.
            foreach ( var n in open )
            {
                if ( bestNode == null || bestNode.f > n.f )
                    bestNode = n;
            }

            if ( bestNode == null )
                break;

            if ( ProcessMasterCell(bestNode, endPosition) )
            {
                result = Result.success;
                break;
            }

            safetyCounter--;
        }
        while ( safetyCounter >= 0 );

        // The counter only drops below zero when the loop never broke, so neither success nor an
        // empty open list ended it.
        if ( safetyCounter < 0 )
            result = Result.targetNotInRange;

        if ( result == Result.success )
        {
            //  Compile the path
            int compileSafetyContrer = 1000;
            // On success ProcessMasterCell closes the goal record last, so the end of close is
            // where the walk back starts.
            AiNodeData node = close[close.Count - 1];
            do
            {
                // Inserting at the front while following parents puts the nodes in start-to-goal
                // order.
                path.InsertNode(0, node.WorldPosition);
                if ( node.parent == null )
                    break;

                node = node.parent;

                compileSafetyContrer--;
            }
            while ( compileSafetyContrer >= 0 );

            // Clean up the path
            if ( path.NodesCount > 2 )
            {
                // Finds the earliest node with a clear line to the target and replaces everything
                // after it with the target; if node 0 already sees it, the path becomes start
                // centre then target.
                for ( int i = 0; i < path.NodesCount; i++ )
                {
                    Vector2 nodePos = Vector2.zero;
                    path.GetNodePosition(i, ref nodePos);

                    if ( CanReachGoalFromPosition(nodePos, worldTarget) )
                    {
                        path.RemoveNodesInRange(i + 1, path.NodesCount - (i + 1));
                        path.AddCustomNode(worldTarget);
                        break;
                    }
                }
            }

            // Kept so OnDrawGizmos can draw the most recent path.
            lastPath = path;

            // Swaps the tile-centre endpoints for the exact world target and start, so the route
            // begins where the caller stands and ends on the requested point.
            path.RemoveNode(path.NodesCount - 1);
            path.AddCustomNode(worldTarget);
            path.RemoveNode(0);
            path.InsertNode(0, worldStart);
        }

        return result;
    }

    /// <summary>
    /// True when a ray over the exact distance to the goal hits no level collider.
    /// </summary>
    private bool CanReachGoalFromPosition(Vector3 position, Vector3 goal)
    {
        // Shoot a ray
        Vector3 diff = goal - position; // Vector to the target
        float magnitude = diff.magnitude; // Magnitude of the vector
        Vector3 direction = diff.normalized; // Direction of the vector
        RaycastHit2D hit = Physics2D.Raycast(position, direction, magnitude, PhysUtil.levelColliderFilter.layerMask);
        if ( hit.collider == null ) // Target reachable in straight line
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Once a record is closed, CheckNeighbour skips its cell for the rest of the search.
    /// </summary>
    void AddToClosedList(AiNodeData node)
    {
        open.Remove(node);
        close.Add(node);
    }

    /// <summary>
    /// Returns true as soon as the goal cell enters open, not when it is expanded; that goal record
    /// is then closed last so path compilation can start from it.
    /// </summary>
    private bool ProcessMasterCell(AiNodeData master, Vector2Int endPosition)
    {
        AddToClosedList(master);

        if ( !ValidGridPosition(ref master.position) )
            return false;

        // Grid y plus one is up in the world, because world y is grid y minus halfMapWidth.
        Vector2Int up = master.position + new Vector2Int(0, 1);
        Vector2Int down = master.position + new Vector2Int(0, -1);
        Vector2Int right = master.position + new Vector2Int(1, 0);
        Vector2Int left = master.position + new Vector2Int(-1, 0);

        // Straight steps cost 10 and diagonals 14, about 10 times 1 and 10 times the square root
        // of 2.
        CheckNeighbour(master, right, endPosition, 10);
        CheckNeighbour(master, left, endPosition, 10);
        CheckNeighbour(master, up, endPosition, 10);
        CheckNeighbour(master, down, endPosition, 10);
        // IsTileWalkable takes world tile coordinates: take the grid offset off again
        int h = halfMapWidth;
        // A diagonal is tried only when both orthogonal cells beside it are walkable, so the path
        // never cuts across a blocked corner.
        if ( LevelManager.CurrentLevel.IsTileWalkable(right.x - h, right.y - h) && LevelManager.CurrentLevel.IsTileWalkable(up.x - h, up.y - h) )
            CheckNeighbour(master, master.position + new Vector2Int(1, 1), endPosition, 14);
        if ( LevelManager.CurrentLevel.IsTileWalkable(right.x - h, right.y - h) && LevelManager.CurrentLevel.IsTileWalkable(down.x - h, down.y - h) )
            CheckNeighbour(master, master.position + new Vector2Int(1, -1), endPosition, 14);
        if ( LevelManager.CurrentLevel.IsTileWalkable(left.x - h, left.y - h) && LevelManager.CurrentLevel.IsTileWalkable(down.x - h, down.y - h) )
            CheckNeighbour(master, master.position + new Vector2Int(-1, -1), endPosition, 14);
        if ( LevelManager.CurrentLevel.IsTileWalkable(left.x - h, left.y - h) && LevelManager.CurrentLevel.IsTileWalkable(up.x - h, up.y - h) )
            CheckNeighbour(master, master.position + new Vector2Int(-1, 1), endPosition, 14);

        // Scans all of open for the record CheckNeighbour marked as the goal.
        foreach ( var item in open )
        {
            if ( item.finalCell )
            {
                AddToClosedList(item);
                return true;
            }
        }

        return false;
    }

    bool IsOnClosedList( AiNode node )
    {
        foreach ( var n in close )
        {
            if ( n.node == node )
                return true;
        }

        return false;
    }

    AiNodeData GetFromOpenList( AiNode node )
    {
        foreach ( var n in open )
        {
            if ( n.node == node )
                return n;
        }

        return null;
    }

    /// <summary>
    /// Skips cells out of bounds, already closed or not walkable in nodes; otherwise adds a new
    /// open record or improves an existing one.
    /// </summary>
    private void CheckNeighbour(AiNodeData master, Vector2Int location, Vector2Int endPosition, int gCostToThisNode)
    {
        if ( !ValidGridPosition(ref location) )
            return;

        AiNode node = nodes[location.x, location.y];
        if ( IsOnClosedList(node) )
            return;

        if ( !node.walkable )
            return;

        AiNodeData data = GetFromOpenList(node);

        // Relaxation: a cheaper route through master re-parents the existing record; for example,
        // g 40 via the old parent loses to master g 20 plus 14, giving 34.
        if ( data != null )
        {
            // Check if this new node is better
            int gCost = master.g + gCostToThisNode;

            if ( data.g > gCost )
            {
                data.SetGCost(gCost);
                data.RecalculateF();
                data.parent = master;
            }
        }
        else
        {
            data = new AiNodeData();
            // Grid index back to the world tile corner; Initialize adds the half-tile offset.
            Vector3 worldPosition = (Vector2)location - Vector2.one * halfMapWidth;
            data.Initialize(node, master, endPosition, worldPosition, gCostToThisNode + master.g);
            open.Add(data);
        }

        // Marked even when the record already existed, so ProcessMasterCell finds it in open.
        if ( location == endPosition )
        {
            data.finalCell = true;
        }
    }

    /// <summary>
    /// Bounds both axes by mapWidth; the ref parameter is only read.
    /// </summary>
    private bool ValidGridPosition(ref Vector2Int checkPosition)
    {
        if ( checkPosition.x < 0 || checkPosition.y < 0 )
            return false;

        if ( checkPosition.x >= mapWidth || checkPosition.y >= mapWidth)
            return false;

        return true;
    }

    /// <summary>
    /// fp1 and fp2 hold the world endpoints of the last static FindPath call.
    /// </summary>
    Vector3 fp1 = Vector3.zero;
    Vector3 fp2 = Vector3.zero;

    /// <summary>
    /// Drawn as a cyan sphere in OnDrawGizmos.
    /// </summary>
    Vector3 mt = Vector3.zero;

    private AiPath lastPath;
}
