/*
 * An empty MonoBehaviour with no fields or methods.
 */
using BelowTheStone;
using UnityEngine;

namespace BelowTheStone
{
    public class KrozNPC : MonoBehaviour
    {

    }
}
