/*
 * Unity component that holds the references for one checklist row: its text, background, item
 * display and check mark. It also holds free, finished and taken colors, which default to white.
 */
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone.Missions
{
    public class MissionChecklistElement : MonoBehaviour
    {
        public TextMeshProUGUI missionTextRenderer;
        public Image background;
        public ItemStackDisplay stackDisplay;
        public Image checkMarkIcon;

        [Header("Colors")]
        public Color colorFree = Color.white;
        public Color colorFinished = Color.white;
        public Color colorTaken = Color.white;

        private TrackedMission thisMission;
    }
}
