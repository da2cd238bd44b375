/*
 * A component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class BackgroundUI : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
