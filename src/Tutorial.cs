/*
 * Drives a chain of tutorial goals defined in the inspector and activated by id, each activation
 * adding a label under labelsPanel and playing a start sound. Update completes active lootItem and
 * reachPlace goals by polling the inventory and the player's distance, while OnDialogClosed
 * completes talkWithNpc goals for the matching NPC. Finishing a segment can activate the next one
 * by id, which chains the tutorial, and each TutorialLabel polls the shared SegmentData to show
 * completion. The static entry points work through the instance set in Awake and cleared in
 * OnDestroy.
 */
using BelowTheStone;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [System.Serializable]
    public class SegmentInfo
    {
        public enum StepType
        {
            none,
            talkWithNpc,
            reachPlace,
            lootItem,
            killEnemy
        }

        public string alias;
        public string id;
        public StepType type;
        public Transform targetTransform;
        public NpcInteractor targetNpc;
        public ItemType targetItem;
        public string goalDescription;
        /// <summary>
        /// Id of the segment to activate when this one finishes; empty ends the chain there.
        /// </summary>
        public string activateTutorialOnCompletition = "";
    }

    public class SegmentData
    {
        public SegmentInfo info;
        /// <summary>
        /// Set once by FinishTutorial and polled by the segment's TutorialLabel.
        /// </summary>
        public bool finished;
    }

    private static Tutorial instance;

    [Header("Step Descriptions")]
    public List<SegmentInfo> segmentsInfo;

    [Header("Rerefences")]
    public RectTransform labelsPanel;
    public GameObject prefabTutorialLabel;

    public AudioClip soundTutorialStarted;
    public AudioClip soundTutorialEnded;


    /// <summary>
    /// Finished segments stay in this list, so ActiveTutorials and IsTaskCompleted can still see
    /// them.
    /// </summary>
    private List<SegmentData> activeSegments = new List<SegmentData>();
    /// <summary>
    /// World distance within which a reachPlace goal counts as reached; also the gizmo radius.
    /// </summary>
    private readonly float triggerRange = 3;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        // Removes labels already under the panel, so only activated segments are shown.
        for ( int i = 0; i < labelsPanel.childCount; i++ )
        {
            Destroy(labelsPanel.GetChild(i).gameObject);
        }

        // Only the tutorial game state starts the chain, from INTRO_DIALOG.
        if ( BelowTheStoneMainLogic.CurrentGameState == GameState.Type.tutorial )
        {
            ActivateTutorial(segmentId: "INTRO_DIALOG");
        }
    }

    void Update()
    {
        // An index loop because FinishTutorial can append the next segment to activeSegments
        // mid-loop, which a foreach would not allow; appended segments are checked in the same
        // pass.
        for ( int i = 0; i < activeSegments.Count; i++ )
        {
            SegmentData data = activeSegments[i];
            if ( data.finished )
                continue;

            if ( data.info.type == SegmentInfo.StepType.lootItem )
            {
                if ( Game.SessionData.PlayerInventory.MainInventory.HasItem(data.info.targetItem) )
                {
                    FinishTutorial(data);
                }
            }
            else if ( data.info.type == SegmentInfo.StepType.reachPlace )
            {
                if ( (PlayerObject.Client.transform.position - data.info.targetTransform.position).magnitude < triggerRange )
                {
                    FinishTutorial(data);
                }
            }
        }
    }

    public static void ActivateTutorial( string segmentId )
    {
        if ( instance == null )
            return;

        if ( string.IsNullOrEmpty(segmentId) )
            return;

        // The first matching id wins and an unknown id does nothing; activating an id twice adds a
        // second segment and label.
        foreach(var info in instance.segmentsInfo )
        {
            if ( info.id == segmentId )
            {
                instance.ActivateSegment(info);
                return;
            }
        }
    }

    private void ActivateSegment(SegmentInfo info)
    {
        SegmentData data = new SegmentData();
        data.info = info;
        instance.activeSegments.Add(data);

        GameObject label = GameObject.Instantiate(prefabTutorialLabel, labelsPanel);
        label.GetComponent<TutorialLabel>().Setup(data);

        SoundPlayer.PlaySound(soundTutorialStarted, SoundPlayer.ChannelType.effect);
    }

    public static void OnDialogClosed(NpcInteractor target)
    {
        if ( instance == null )
            return;

        // Index loop for the same reason as in Update: finishing can append a follow-up segment.
        for (int i = 0; i < instance.activeSegments.Count; i++)
        {
            SegmentData data = instance.activeSegments[i];
            if ( data.finished )
                continue;

            if ( data.info.type == SegmentInfo.StepType.talkWithNpc && data.info.targetNpc == target )
            {
                instance.FinishTutorial(data);
            }
        }
    }

    private void FinishTutorial(SegmentData data)
    {
        data.finished = true;

        // The end sound and the session duration reset happen only when a follow-up segment
        // exists.
        if ( !string.IsNullOrEmpty(data.info.activateTutorialOnCompletition) )
        {
            ActivateTutorial(data.info.activateTutorialOnCompletition);
            SoundPlayer.PlaySound(soundTutorialEnded, SoundPlayer.ChannelType.effect);

            Game.SessionData.ResetSessionDuration();
        }
    }

    /// <summary>
    /// Counts active segments that are not yet finished.
    /// </summary>
    public static int ActiveTutorials()
    {
        int num = 0;
        foreach ( var task in instance.activeSegments )
        {
            if ( !task.finished )
                num++;
        }

        return num;

    }

    /// <summary>
    /// Only the first segment with this id is checked; an id never activated counts as not
    /// completed.
    /// </summary>
    public static bool IsTaskCompleted( string taskID )
    {
        SegmentData foundTask = null;
        foreach (var task in instance.activeSegments)
        {
            if(task.info.id == taskID )
            {
                foundTask = task;
                break;
            }
        }

        if(foundTask!=null && foundTask.finished)
            return true;

        return false;
    }

    private void OnDrawGizmosSelected()
    {
        foreach (var step in segmentsInfo)
        {
            if(step.targetTransform == null)
                continue;

            Gizmos.color = new Color(1, 1, 1, 0.25f);
            Gizmos.DrawSphere(step.targetTransform.position, triggerRange);
        }
    }
}
