/*
 * Scene controller for a cave run. On start it counts the embark in session data and, on the first
 * embark, shows a welcome message box 8 seconds in. It listens for the mission quota event until
 * destroyed.
 */
using BelowTheStone.Missions;
using static Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CaveSceneManager : Singleton<CaveSceneManager>
{
    [Multiline]
    public string firstCaveEmbarkMessage;

    [Multiline]
    public string firstEscapePodMessage;


    private IEnumerator Start()
    {
        SessionData.TotalCaveEmbarks++;
        // The handler is subscribed here and removed in OnDestroy so a reloaded scene doesn't
        // leave it attached to a destroyed manager.
        QuestTracker.OnMissionQuotaReached += QuestTracker_OnMissionQuotaReached;

        if (SessionData.TotalCaveEmbarks == 1)
        {
            yield return new WaitForSeconds(8f);
            MessageBox.ShowMessage("Welcome To The Caves!", firstCaveEmbarkMessage);
        }
    }

    private void OnDestroy()
    {
        QuestTracker.OnMissionQuotaReached -= QuestTracker_OnMissionQuotaReached;
    }

    public void OnEscapedCave()
    {
        // Adds the missions completed this run to the running total; calling it twice would count
        // them twice.
        SessionData.TotalMissionsCompleted += SessionData.CompletedMissions;
    }

    private void QuestTracker_OnMissionQuotaReached()
    {
        StartCoroutine(DisplayEscapePodMessage());
    }

    private IEnumerator DisplayEscapePodMessage()
    {
        if (SessionData.TotalSuccessfulEmbarks == 0)
        {
            yield return new WaitForSeconds(1f);
        }
    }

    private void TestMissionsSystem()
    {
        //Test Missions
        if (SessionData.activeMissions.Count == 0)
        {
            // With no active missions, three random missions are added and then made active;
            // otherwise the first and third active missions are marked complete, which needs at
            // least three.
            SessionData.AddNewMission(MissionFactory.GenerateRandomMission(new List<MissionInfo>()));
            SessionData.AddNewMission(MissionFactory.GenerateRandomMission(new List<MissionInfo>()));
            SessionData.AddNewMission(MissionFactory.GenerateRandomMission(new List<MissionInfo>()));
            SessionData.GenerateActiveMissions();
        }
        else
        {
            SessionData.activeMissions[0].SetComplete();
            SessionData.activeMissions[2].SetComplete();
        }
    }
}
