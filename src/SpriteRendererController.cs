/*
 * Serializable holder for one SpriteRenderer reference, usable inside serialized fields.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteRendererController
{
    public SpriteRenderer spriteRenderer;
}
