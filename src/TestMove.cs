using BelowTheStone;
using UnityEngine;

public class TestMove : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		Vector2 moveVec = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")) * Time.deltaTime * 6;

		Vector2 pos = transform.position;

		transform.position = pos + moveVec;
	}
}
