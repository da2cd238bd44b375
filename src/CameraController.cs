/*
 * Moves the camera toward a followed transform, offset by the mouse or the gamepad aim, and adds
 * the CameraShake value on top. In play mode AlignCamera runs in both Update and FixedUpdate, and
 * does nothing while the kingdom UI is open or the game is paused. In the editor the camera only
 * snaps to the player, and only when followInEditor is set. The camera keeps its own z position in
 * every case.
 */
using BelowTheStone;
using UnityEngine;

/// <summary>
/// ExecuteAlways makes Update run in edit mode too, which the editor follow branch needs.
/// </summary>
[ExecuteAlways]
public class CameraController : MonoBehaviour
{
    public float mouseFollowAmount = 0.25f;

    private bool followMouse = true;
    public bool followInEditor;
    public Transform followTransform;

    private Vector3 mouseShift = Vector3.zero;
    private CameraShake cameraShake;

    private Vector3 lastPos;
    private Vector3 targetPos;

    private void Awake()
    {
        cameraShake = GetComponent<CameraShake>();
    }

    void Update()
    {
        if (Application.isPlaying)
        {
            AlignCamera();
        }
        else
        {
            if (followInEditor)
            {
                if (followTransform == null)
                {
                    followTransform = GameObject.FindGameObjectWithTag("Player").transform;
                }
                CenterCameraOnPlayer();
            }
        }
    }

    void FixedUpdate()
    {
        if (Application.isPlaying)
        {
            AlignCamera();
        }
    }

    void AlignCamera()
    {
        if (KingdomUIManager.UiOpen)
        {
            return;
        }

        if (Game.Paused)
        {
            return;
        }

        // When unset, the first object tagged "Player" is used; if there is none, the .transform
        // access throws.
        if(followTransform == null)
        {
            followTransform = GameObject.FindGameObjectWithTag("Player").transform;
        }

        //the position we want the camera to aim for
        Vector3 followPos = new Vector3(followTransform.position.x, followTransform.position.y, transform.position.z);

        //only calculated if followMouse is true
        //we do this to prevent jerking effects on setting followMouse
        mouseShift = Vector3.zero;

        if (followMouse)
        {
            Vector2 viewportMousePos = CameraUtil.GetMouseInViewport();
            // Maps the mouse from viewport 0..1 to -1..1 and scales x by the aspect ratio.
            // Example: a mouse at (1, 0.5) with aspect 16:9 and mouseFollowAmount 0.25 gives a
            // shift of about (0.444, 0).
            mouseShift = (viewportMousePos * 2 - Vector2.one) * mouseFollowAmount * new Vector2(Camera.main.aspect, 1);

            // With a gamepad, the aim direction replaces the mouse offset and is scaled the same
            // way.
            if (BelowTheStone.PlayerObject.Client.IsGamepad())
            {
                mouseShift = BelowTheStone.PlayerObject.Client.AimDirection * mouseFollowAmount * new Vector2(Camera.main.aspect, 1);
            }
        }

        lastPos = transform.position;
        targetPos = followPos + mouseShift;
        // Keyboard-and-mouse following snaps straight to the target; all other cases ease toward
        // it with a factor of deltaTime*6, so at 60 fps each step covers a tenth of the gap.
        if (followMouse && BelowTheStone.PlayerObject.Client.IsKeyboardAndMouse())
        {
            transform.position = targetPos;
        }
        else
        {
            transform.position = Vector3.Lerp(lastPos, targetPos, Time.deltaTime * 6);
        }
        if (cameraShake)
        {
            // Shake is added after positioning, so it offsets the camera without changing
            // targetPos.
            transform.position += (Vector3)cameraShake.ShakeValue;
        }

    }

    public void MoveCameraToObject(GameObject obj)
    {
        Vector3 followPos = new Vector3(obj.transform.position.x, obj.transform.position.y, transform.position.z);
        transform.position = followPos;
    }

    public void CenterCameraOnPlayer()
    {
        Vector3 followPos = new Vector3(followTransform.position.x, followTransform.position.y, transform.position.z);
        transform.position = followPos;
    }

    public void FollowMouse(bool follow, bool resetMousePosition = false)
    {
        followMouse = follow;
        if (resetMousePosition)
        {
            mouseShift = Vector3.zero;
        }
    }
}
