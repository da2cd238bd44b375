/*
 * Death overlay kept as a static single instance: Awake registers it, the static Show starts it,
 * and Update then keeps the spotlight on the player and waits for a confirm press to return to the
 * kingdom.
 */
namespace BelowTheStone
{
	using UnityEngine;
	using TMPro;

	public class DeathScreen : MonoBehaviour
	{
		[SerializeField]
		Animator animator;

		[SerializeField]
		Transform spotLightAnchor;

		[SerializeField]
		Canvas parentCanvas;

		[SerializeField]
		Transform cameraFocus;

		[SerializeField]
		private string[] deathMessages;

		[SerializeField]
		TextMeshProUGUI labelEndMessage;

		private static DeathScreen instance;

		private bool activated;
		
		void Awake ()
		{
			instance = this; 
		}
		
		void Update ()
		{
			if (activated) {
				var player = PlayerObject.Client;

				// Moves the spotlight only while the player's body is moving faster than 0.01
				// units per second.
				if (player.GetComponent<Rigidbody2D> ().velocity.magnitude > 0.01f)
					instance.spotLightAnchor.transform.position = player.transform.position;

				if (BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame ())
					player.ReturnToKingdom ();
			}
		}

		public static void Show ()
		{
			instance.activated = true;
			// Detaching makes the spotlight a root object, so it stays where it is placed rather
			// than following its former parent.
			instance.spotLightAnchor.parent = null;
			instance.spotLightAnchor.localScale = Vector3.one;
			instance.spotLightAnchor.transform.position = PlayerObject.Client.transform.position;

			instance.animator.Play ("show");
			MasterUI.HideAll ();
			MasterUI.OnLeaveForTheCave ();

			Camera.main.GetComponent<CameraController> ().followTransform = instance.cameraFocus;
			Camera.main.GetComponent<CameraController> ().FollowMouse (false, true);

            instance.labelEndMessage.text = instance.deathMessages[Random.Range(0, instance.deathMessages.Length)];
		}
	}
}
