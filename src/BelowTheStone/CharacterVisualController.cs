/*
 * Turns a character's visuals toward a target point and keeps a short stun flag. setLookTowards is
 * the entry point for aiming. It ignores points within stopAimingDistance of the character, and
 * otherwise measures two angles: one from the aim pivot and one from the character's own position.
 * It passes them to four helpers, which rotate the aim pivot, slide the hand outward, reorder the
 * child sorting group and mirror the body left or right. A hit through characterHit sets the stun
 * flag for 0.4 seconds; hits during a stun neither restart nor extend it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace BelowTheStone
{
    public class CharacterVisualController : MonoBehaviour
    {
        [SerializeField] Transform characterBodyTransform;
        [SerializeField] Transform aimTransform;
        [SerializeField] Transform handTransform;
        
        /// <summary>
        /// 11/16 is 0.6875 world units and 3.5/16 is 0.21875; the hand's local x ranges from 60% to
        /// 100% of armExtendDistance.
        /// </summary>
        public float stopAimingDistance = 11f / 16;
        public float armExtendDistance = 3.5f / 16;

        SortingGroup sortingGroup;
        bool confused;
        [SerializeField] bool stunned;

        public bool IsStunned => stunned;

        public Transform AimTransform => aimTransform;
        public Vector2 AimDirection => aimTransform.right;

        void Start()
        {
            sortingGroup = GetComponentInChildren<SortingGroup>();
        }

        public void setLookTowards(Vector2 point)
        {
            // A point this close to the character's origin leaves aim, hand, sort order and facing
            // exactly as they were.
            if (Vector2.Distance(transform.position, point) > stopAimingDistance)
            {
                Vector2 aimVector = (point - (Vector2) aimTransform.position).normalized;
                Vector2 characterVector = (point - (Vector2) transform.position).normalized;

                float aimAngle = Vector2.SignedAngle(Vector2.right, aimVector);
                float characterAngle = Vector2.SignedAngle(Vector2.right, characterVector);

                // SignedAngle returns -180..180, so this maps it onto 0..360 with straight down at
                // 270, the reference both helpers below measure from; for example, -100 (down and
                // to the left) becomes 260.
                if (characterAngle < 0) characterAngle += 360;
                const float FLIP_THRESHOLD = 40;
                SetAimDirection(aimAngle, characterAngle, FLIP_THRESHOLD);
                SetItemBodyDistance(characterAngle, FLIP_THRESHOLD);
                TurnAwayCharacter(aimAngle);
                FlipCharacter(characterVector);
            }
        }

        void SetAimDirection(float aimAngle, float characterAngle, float flipThreshold)
        {
            Vector3 angle = new Vector3(0, 0, aimAngle);
            // With threshold 40, angles 90..230 (left side, stopping short of straight down) and
            // 270..310 (just right of straight down) are flipped. Euler(180, 0, -a) leaves the
            // pivot's right vector at angle a but mirrors its local up. For a = 160, rotating z by
            // -160 gives (-0.94, -0.34), and the x flip turns that into (-0.94, 0.34), which is
            // back to 160.
            if ((characterAngle > 90 && characterAngle < 270 - flipThreshold) // left
                || (characterAngle > 270 && characterAngle < 270 + flipThreshold)) // right
            {
                angle.x = 180;
                angle.z *= -1;
            }

            aimTransform.localRotation = Quaternion.Euler(angle);
        }

        void SetItemBodyDistance(float characterAngle, float flipThreshold)
        {
            // diff is how far the character angle is from straight down. For example, at 250° with
            // threshold 40, diff is 20 and percentage is 0.5, so x becomes armExtendDistance *
            // (0.6 + 0.2). Outside the 40° cone the hand keeps its last x.
            float diff = Mathf.Abs(270 - characterAngle);
            if (diff < flipThreshold)
            {
                float percentage = diff / (flipThreshold);
                handTransform.transform.localPosition = new Vector3(
                    armExtendDistance * 0.6f + armExtendDistance * 0.4f * percentage,
                    handTransform.transform.localPosition.y, handTransform.transform.localPosition.z);
            }
        }

        void TurnAwayCharacter(float aimAngle)
        {
            // An aim angle between 45 and 135 points roughly upward; the sorting order drops to -1
            // then, and is 1 in every other direction.
            if (aimAngle > 45 && aimAngle < 135) sortingGroup.sortingOrder = -1;
            else sortingGroup.sortingOrder = 1;
        }

        void FlipCharacter(Vector2 characterDirecion)
        {
            // Facing is a 180° Y rotation whenever the target is left of the character; the body's
            // existing X and Z euler angles are carried over unchanged.
            float angleY = characterDirecion.x < 0 ? 180 : 0;
            characterBodyTransform.rotation = Quaternion.Euler(characterBodyTransform.eulerAngles.x,
                angleY, characterBodyTransform.eulerAngles.z);
        }



        void characterHit()
        {
            if (!stunned)
            {
                stun();
            }
        }

        void stun()
        {
            stunned = true;
            StartCoroutine(StartStunTimer());
        }


        /// <summary>
        /// Clears the flag after 0.4 seconds of scaled game time.
        /// </summary>
        IEnumerator StartStunTimer()
        {
            yield return new WaitForSeconds(0.4f);
            stunned = false;
        }
    }
}
