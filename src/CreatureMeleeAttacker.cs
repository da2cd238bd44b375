/*
 * Offers a SendAttack method with an empty body, so calls to it do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class CreatureMeleeAttacker : MonoBehaviour
{
    public void SendAttack()
    {

    }
}
