// An asset holding a list of sprites read by index, such as the 47 tile variants of a tile set.
using UnityEngine;

public class SpriteList : ScriptableObject
{
    [SerializeField] private Sprite[] sprites;

    public Sprite this[int index] => sprites[index];
}
