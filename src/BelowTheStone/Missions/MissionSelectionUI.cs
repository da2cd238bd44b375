/*
 * One selectable mission row in the foreman list. SetMission fills the icon, count, text and gold
 * slot from a MissionInfo, and pointer or navigation input drives Select, Deselect and Click.
 * Click toggles assignment, which sends AssignMission or UnAssignMission with missionListIndex up
 * the hierarchy and stores the state in assigned. The background color follows from two flags: an
 * assigned row shows colorSelected, a hovered unassigned row shows colorHover, and any other row
 * shows colorNormal. The overlay images are on only while the row is assigned.
 */
using System;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BelowTheStone.UI;

namespace BelowTheStone.Missions
{
    public class MissionSelectionUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IUIInputNavigable, IUIInputClickable
    {

        public TextMeshProUGUI textRenderer;
        public ItemStackDisplay stackDisplay;
        public RewardSlot[] rewardSlots;
        public RewardSlot goldSlot;
        /// <summary>
        /// Index passed to the parent's assign handlers to identify this row.
        /// </summary>
        public int missionListIndex;
        public bool assigned;

        public Sprite coinIcon;

        private MissionInfo thisMission;

        public Image[] backgrounds;
        public Image[] backgroundsOver;

        [Header("Styling")]
        public Color colorNormal;
        public Color colorSelected;
        public Color colorHover;


        [Serializable]
        public struct RewardSlot
        {
            public Transform transform;
            public ItemStackDisplay stackDisplay;
        }

        private void Start()
        {
            SetBackgorundColor(colorNormal);

            // Overlays start hidden until the row is assigned.
            foreach (var bg in backgroundsOver)
            {
                bg.enabled = false;
            }
        }

        public void SetMission(MissionInfo mission)
        {
            thisMission = mission;

            // A null mission blanks the row, and Click then does nothing for it.
            if (mission == null)
            {
                stackDisplay.ShowItem(false);
                textRenderer.text = "";
            }
            else
            {
                (Sprite img, int val, string txt) displayData = MissionFactory.GenerateDisplayDataForForemanUI(mission);
                stackDisplay.SetImage(displayData.img);
                stackDisplay.SetStackSizeText(displayData.val);
                textRenderer.text = displayData.txt;
            }

            // Item reward slots are always hidden here; only the gold slot can be shown again
            // below.
            foreach (var slot in rewardSlots)
            {
                slot.stackDisplay.ShowItem(false);
            }

            goldSlot.stackDisplay.ShowItem(false);

            if (mission != null && mission.GoldReward > 0)
            {
                goldSlot.stackDisplay.ShowItem(true);
                goldSlot.stackDisplay.SetImage(coinIcon);
                goldSlot.stackDisplay.SetStackSizeText(mission.GoldReward);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }

        void Assign(bool assign)
        {
            // SendMessageUpwards calls the named method on this GameObject and on each of its
            // ancestors.
            SendMessageUpwards(assign ? "AssignMission" : "UnAssignMission", missionListIndex);

            // Unassigning while the pointer is still over the row falls back to the hover color.
            SetBackgorundColor((assign) ? colorSelected : (selected ? colorHover : colorNormal));

            assigned = assign;

            foreach (var bg in backgroundsOver)
            {
                bg.enabled = assign;
            }
        }

        void SetBackgorundColor(Color color)
        {
            foreach (var bg in backgrounds)
            {
                bg.color = color;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Select();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Deselect();
        }

        /// <summary>
        /// True while the pointer or navigation cursor is on the row; Assign reads it to pick the
        /// color for an unassigned row.
        /// </summary>
        bool selected;

        public void Select()
        {
            selected = true;
            SetBackgorundColor(colorHover);
            SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonHover, SoundPlayer.ChannelType.ui);
        }

        public void Deselect()
        {
            selected = false;
            // Leaving the row keeps the selected color if it is assigned.
            SetBackgorundColor((assigned) ? colorSelected : colorNormal);
        }

        public void Click()
        {
            if (thisMission != null)
            {
                if (!assigned)
                {
                    // The cap blocks only new assignments; unassigning is always allowed.
                    if (!ForemanMissionsUI.Current.MaxForemanMissionsReached)
                    {
                        Assign(true);
                    }
                    else
                    {
                        MessageBox.ShowMessage("Max quests reached",
                            "You can't accept more quests. Please unassign one ore more quests before accepting this one.",
                            null, true);
                    }
                }
                else
                {
                    Assign(false);
                }
            }
        }
    }
}
