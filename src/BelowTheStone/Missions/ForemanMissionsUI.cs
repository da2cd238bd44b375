/*
 * Runs the foreman's mission board. On Awake it generates five offered missions and binds them to
 * selector widgets found under two containers. Every frame it rebinds the offered and assigned
 * selectors from its two mission lists. Assigning or removing a mission updates session data, the
 * assigned list, the counter label, a reward icon, a sound and a random dialog line, with three
 * treated as full. OnShow and OnHide switch the inventory display, and OnShow sets up up/down
 * navigation across the offered selectors for non-keyboard input.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BelowTheStone.UI;

namespace BelowTheStone.Missions
{
    /// <summary>
    /// This UI controls selecting and assigning missions. 
    /// The UI is responsible for handling generating missions and manages the number of missions assigned.
    /// The UI interfaces with the mission data managed by the game with helper classes.
    /// </summary>
    public class ForemanMissionsUI : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened board.
        /// </summary>
        public static ForemanMissionsUI Current { get; private set; }

        public int MissionsAssigned { get { return this.missionsAssigned; } }
        /// <summary>
        /// True at three or more assigned missions, the same count RefreshUI shows as full.
        /// </summary>
        public bool MaxForemanMissionsReached { get { return this.missionsAssigned >= 3; } }

		private List<MissionInfo> foremanMissions = new List<MissionInfo>();
		private List<MissionInfo> assignedMissions = new List<MissionInfo>();

        private List<MissionSelectionUI> missionSelectors = new List<MissionSelectionUI>();
        private List<MissionSelectionUI> assignedMissionSelectors = new List<MissionSelectionUI>();

        public Window window;

        public GameObject missionSelectorsContainer;
        public GameObject assignedMissionsSelectorsContainer;

        public TextMeshProUGUI labelMissionsAccepted;

        public TextMeshProUGUI labelDialog;

		[Header("Styling")]
		public Color missionsLabelColorNone = Color.white;
		public Color missionsLabelColorNormal = Color.white;
		public Color missionsLabelColorMax = Color.white;

		public SoundEffectGroup assignMissionSound;
		public SoundEffectGroup removeMissionSound;
		public SoundEffectPlayer uiSoundPlayer;

		[Header("Dialogs")]
        public string[] commentMissionAssigned;
		public string[] commentMissionUnassigned;

        [SerializeField]
        ForemanRewardIcon[] rewardIcons;

        [SerializeField]
        List<UIInputAction> uiInputActions;

        int missionsAssigned = 0;

        private void Awake()
        {
            Current = this;

            // Five missions are generated. The loop below indexes foremanMissions by selector
            // position, so there must be no more than five offered selectors.
            MissionFactory.PopulateMissionInfoList(this.foremanMissions, 5);
            RefreshUI();

            // Passing true includes inactive children. Selector order follows the hierarchy and
            // decides which mission each selector shows.
            this.missionSelectorsContainer.GetComponentsInChildren( true, this.missionSelectors );
            this.assignedMissionsSelectorsContainer.GetComponentsInChildren( true, this.assignedMissionSelectors);

            for (int i = 0; i < this.missionSelectors.Count; i++)
            {
                this.missionSelectors[i].SetMission(this.foremanMissions[i]);
                this.missionSelectors[i].missionListIndex = i;
            }
            for (int i = 0; i < this.assignedMissionSelectors.Count; i++)
            {

                // Assigned selectors are fixed slots, and all of them are flagged as assigned from
                // the start.
                this.assignedMissionSelectors[i].missionListIndex = i;
                this.assignedMissionSelectors[i].assigned = true;

            }

            KingdomManager.Current.OnLeaveKingdomToCave += OnLeaveKingdomToCave;

        }

        void Update()
        {
            int index = 0;
            foreach(MissionSelectionUI selector in this.missionSelectors)
            {

                // Selectors past the end of the list receive null.
                MissionInfo mInfo = (index < this.foremanMissions.Count) ? this.foremanMissions[index] : null;
                selector.SetMission(mInfo);

                index++;
            }

            index = 0;

            foreach(MissionSelectionUI assignedSelector in this.assignedMissionSelectors)
            {
                // An empty slot binds null, and IndexOf then gives -1, as it also does for a
                // mission not among the offered ones.
                MissionInfo mInfo = (index < this.assignedMissions.Count) ? this.assignedMissions[index] : null;
                assignedSelector.SetMission(mInfo);
                // assigned selectors send the offered mission's index, and stay assigned
                assignedSelector.missionListIndex = this.foremanMissions.IndexOf(mInfo);
                assignedSelector.assigned = true;
                index++;
            }


        }

        public void OnShow()
        {
            this.RefreshUI();

            // The inventory is hidden while the board is open; OnHide restores it.
            MasterUI.ShowInventory(false, false);
            SetupNavigation();
        }

        public void OnHide()
        {
            // The full inventory returns only if it was toggled on; otherwise just the bag button
            // is shown.
            if (Game.InventoryToggled)
            {
                MasterUI.ShowInventory(true);
            }
            else
            {
                MasterUI.ShowBagButton(true);
            }
        }

        private void OnLeaveKingdomToCave()
        {
        }

        // update the visual display of missions and stats (missions accepted and so on)
        private void RefreshUI()
        {
            // The label shows the count against the fixed cap, for example "2/3".
            this.labelMissionsAccepted.SetText(this.missionsAssigned.ToString() + "/" + 3.ToString());

            if (this.missionsAssigned == 0)
            {
                this.labelMissionsAccepted.color = this.missionsLabelColorNone;
            }
            else
            {
                // Colour bands: 0 uses the none colour, 1 to 2 the normal colour, and 3 or more
                // the max colour.
                this.labelMissionsAccepted.color = (this.missionsAssigned < 3) ? this.missionsLabelColorNormal : this.missionsLabelColorMax;
            }
        }

        // add mission to assigned missions
        private void AssignMission(int missionListIndex)
        {
            // The index refers to the offered list, matching the missionListIndex the selectors
            // carry.
            MissionInfo mInfo = this.foremanMissions[missionListIndex];
            Game.SessionData.AddNewMission(mInfo);
            this.assignedMissions.Add(mInfo);

            this.uiSoundPlayer.PlaySoundEffect(assignMissionSound);

            this.missionsAssigned++;
            RefreshUI();
            RandomizeDialog(true);
            // The icon index is the new count minus one, so the first assignment selects icon 0
            // and the third selects icon 2. rewardIcons needs at least as many entries as there
            // are assignments.
            this.rewardIcons[this.missionsAssigned - 1].Select(true);
        }

        //unassign mission
        private void UnAssignMission(int missionListIndex)
        {
            MissionInfo mInfo = this.foremanMissions[missionListIndex];
            Game.SessionData.RemoveNewMission(mInfo);
            this.assignedMissions.Remove(mInfo);

            // Guards against indices with no matching offered selector.
            if (missionListIndex < this.missionSelectors.Count)
            {
                this.missionSelectors[missionListIndex].assigned = false;
                this.missionSelectors[missionListIndex].Deselect();
            }

            this.uiSoundPlayer.PlaySoundEffect(removeMissionSound);
            // The icon is cleared before the count drops, mirroring AssignMission: going from 2
            // assigned to 1 deselects icon 1.
            this.rewardIcons[this.missionsAssigned - 1].Select(false);
            this.missionsAssigned--;
            RefreshUI();
            RandomizeDialog(false);
        }

        private void RandomizeDialog(bool missionAssigned)
        {
            if (missionAssigned)
            {
                // Random.Range with integer bounds excludes the upper bound, so every entry can be
                // picked; each dialog array needs at least one line.
                labelDialog.text = this.commentMissionAssigned[UnityEngine.Random.Range(0, this.commentMissionAssigned.Length)];
            }
            else
            {
				labelDialog.text = this.commentMissionUnassigned[UnityEngine.Random.Range(0, this.commentMissionUnassigned.Length)];
			}
        }

        void SetupNavigation()
        {
            // don't highlight mission selectors for keyboard users, it's
            // obvious how to use them
            if (Singleton<UIInputManager>.Current.IsKeyboardAndMouse())
            {

                return;
            }
            // set up the mission selectors for navigation
            Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigations =
                new Dictionary<IUIInputNavigable, List<UIInputNavigation>>();

            
            for(int i = 0; i < this.missionSelectors.Count; i++)
            {
                var navForThis = new List<UIInputNavigation>();
                
                // this navigation is for the selectors themselves, it indicates
                // the previous and next selector, till the end of the list. 
                if (i > 0)
                {
                    // The first selector has no up link and the last has no down link; navigation
                    // does not wrap around.
                    navForThis.Add(new UIInputNavigation(UIInputNavigation.Direction.up, missionSelectors[i - 1]));
                }
                if (i < this.missionSelectors.Count -1)
                {
                    navForThis.Add(new UIInputNavigation(UIInputNavigation.Direction.down, missionSelectors[i+1]));
                }
                navigations.Add(missionSelectors[i], navForThis);
            }

            // Focus starts on the first offered selector, so the list must not be empty here.
            Singleton<UIInputManager>.Current.UseUIInputDefinition(
                new UIInputDefinition(navigations, missionSelectors[0], uiInputActions));

        }

    }
}
