/*
 * Keeps an ordered list of world-space path nodes that callers build by appending or inserting and
 * then read back one index at a time. Reads and single removals check the index first, while
 * insertion and range removal pass it straight to the list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AiPath
{
	private List<Vector3> nodes = new List<Vector3>();

	public int NodesCount
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return nodes.Count;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Clear()
	{
		nodes.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InsertNode(int index, Vector3 node)
	{
		nodes.Insert(index, node);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RemoveNode(int index)
	{
		// Out-of-range indices, including any index on an empty path, are ignored instead of
		// throwing.
		if (index >= 0 && index <= nodes.Count - 1)
		{
			nodes.RemoveAt(index);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RemoveNodesInRange(int start, int end)
	{
		// end is used as the element count, so RemoveNodesInRange(2, 3) removes indices 2, 3 and
		// 4.
		nodes.RemoveRange(start, end);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddCustomNode(Vector3 worldPosition)
	{
		nodes.Add(worldPosition);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool GetNodePosition(int index, ref Vector2 position)
	{
		// Out-of-range indices return false and leave position untouched.
		if (index < 0 || index > nodes.Count - 1)
		{
			return false;
		}
		// The Vector3 node converts to Vector2, which drops z.
		position = nodes[index];
		return true;
	}
}
