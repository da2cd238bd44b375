/*
 * Shows one tutorial segment's goal text and animates its completion. Setup binds the shared
 * SegmentData and must run before the first Update, which polls its finished flag, then shows and
 * blinks the check mark and fills the crossout image.
 */
using BelowTheStone;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialLabel : MonoBehaviour
{
    // References
    public TextMeshProUGUI label;
    public Transform checkMark;
    public Image crossoutImage;

    private Tutorial.SegmentData segmentData;
    private bool finished = false;
    private float crossoutTimer = 0;

    void Start()
    {
        checkMark.gameObject.SetActive(false);
    }

    void Update()
    {
        if(!finished )
        {
            if( segmentData.finished)
            { 
                finished = true;
                checkMark.gameObject.SetActive(true);
                TransformAnimator.PlayBlinkAnimation(checkMark, 3.5f, 0.075f);
            }
        }

        if (finished && crossoutTimer < 1)
        {
            // At 4 per second the crossout fills from 0 to 1 in 0.25 seconds, clamped at 1.
            crossoutTimer += Time.deltaTime * 4.0f;
            if (crossoutTimer >= 1)
                crossoutTimer = 1;

            crossoutImage.fillAmount = crossoutTimer;
        }
    }

    public void Setup(Tutorial.SegmentData data)
    {
        segmentData = data;
        label.text = data.info.goalDescription;
        crossoutImage.fillAmount = 0;
    }
}
