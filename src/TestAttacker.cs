using UnityEngine;
using BelowTheStone;
using BelowTheStone.Databases;

public class TestAttacker : MonoBehaviour
{
    public BehaviorDesigner.Runtime.BehaviorTree behaviorTree;

    public GameObject testPrefab;

    public bool run;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PlayerObject.Client.PlayerInventory.MainInventory.AddNewItem(ItemDB.GetItem("crossbow"),1);
        }
    }
}
