/*
 * Start and Update have empty bodies, so the component adds no runtime behaviour.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class HurtArea : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
	}
}
