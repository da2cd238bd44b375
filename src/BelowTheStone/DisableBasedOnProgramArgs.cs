/*
 * Deactivates its GameObject during Awake when any command-line argument exactly matches
 * argToLookFor, compared case-sensitively, so a launch flag can hide a scene object.
 */
using System;
using UnityEngine;

namespace BelowTheStone
{
    public class DisableBasedOnProgramArgs : MonoBehaviour
    {
        [SerializeField] string argToLookFor;

        void Awake()
        {
            var args = Environment.GetCommandLineArgs(); 
            foreach( var arg in args )
            {
                if(arg == argToLookFor)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
            
        }
    }
}
