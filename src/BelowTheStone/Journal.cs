/*
 * Runs the journal window as a book of categories chosen by tabs, blending category pages through
 * four canvas groups while a flip animation plays and switching categories when the flip ends. A
 * static instance, set by the first journal to initialize, lets gameplay code ask whether the
 * journal is shown and report kills. Kills queue notifications in a static list that outlives any
 * one journal. Opening the window fills the mission entries and the bestiary page, sets controller
 * navigation and pauses the game; hiding clears that navigation, and the game unpauses once the
 * window is fully hidden. Bestiary entries clear the notifications they display, and the journal
 * button's badge is cleared once none remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using BelowTheStone.Missions;
using BelowTheStone.UI;

namespace BelowTheStone
{
    public class Journal : Window
    {
        /// <summary>
        /// Filled in Initialize from all children, inactive ones included; tab order is also used
        /// as the category index in OnTabSelected.
        /// </summary>
        private JournalTab[] tabs;
        private JournalMissionEntry[] journalMissionDisplays;
        private Animator bookAnimator;

        private JournalCategory[] categories;
        /// <summary>
        /// Split in half: the first half shows the bestiary's left page and the rest shows its
        /// right page.
        /// </summary>
        private JournalCreatureEntry[] creatureEntries;

        [SerializeField] private HudButton journalButton;
#pragma warning disable CS0649
        /// <summary>
        /// While a flip runs, OnUpdate copies these alphas onto the current category (top groups)
        /// and the next one (under groups); a category flip starts them at 1 and 0.
        /// </summary>
        [SerializeField] private CanvasGroup leftSide, rightSide;
        [SerializeField] private CanvasGroup leftSideUnder, rightSideUnder;

        [SerializeField] private JournalCategory categoryBestiary;
        [SerializeField] private JournalStatistics journalStatisticsVisuals;
#pragma warning restore CS0649

        [SerializeField] private List<UIInputAction> uiInputActions;

        /// <summary>
        /// Set only by the first journal to run Initialize and never reset in this class, so later
        /// Initialize calls return at once.
        /// </summary>
        private static Journal instance = null;
        private JournalCategory currentCategory;
        private JournalCategory nextCategory;

        private FlipType flipType;
        private FlipDirection flipDirection;

        /// <summary>
        /// Static, so notifications raised by kills persist across journal instances until a
        /// displayed bestiary entry clears them.
        /// </summary>
        private static List<JournalNotification> notifications = new List<JournalNotification>();

        private enum FlipDirection
        {
            left,
            right
        }
        private enum FlipType
        {
            none, category, page
        }
        public enum NotificationType
        {
            newEntry,
            rankUp
        }
        private enum BookSide
        {
            left,
            right,
            both
        }

        /// <summary>
        /// A pending badge for one creature id; Clear only marks it, and ClearNotificationsQueue
        /// removes marked entries later.
        /// </summary>
        public class JournalNotification
        {
            public NotificationType type;
            public string target;
            bool clearSignal;

            public bool ReadyToClear { get { return clearSignal; } }

            public JournalNotification(NotificationType type, string targetName)
            {
                this.type = type;
                target = targetName;
            }

            public void Clear()
            {
                clearSignal = true;
            }
        }

        private void Awake()
        {
            Initialize();
        }

        private void Start()
        {
            // Notifications may already be queued from earlier kills, so the badge is restored
            // when this journal starts.
            if (notifications.Count > 0)
            {
                journalButton.ShowNotification();
            }
        }

        /// <summary>
        /// Call this to j u s t setup the journal before it's shown at all.
        /// Game logic uses this for the Journal.IsShown static method during gameplay.
        /// </summary>
        public void Initialize()
        {
            // If the journal has already been initialized through Start(),
            // then a second call through GameLogicMenu's Start() function would re-instantiate the instance.
            // This makes sure that an instance hasn't already been initialized.
            if (instance != null) { return; }

            instance = this;

            // The true argument includes inactive children, because hidden categories and entries
            // must still be found.
            tabs = GetComponentsInChildren<JournalTab>(true);
            journalMissionDisplays = GetComponentsInChildren<JournalMissionEntry>(true);
            categories = GetComponentsInChildren<JournalCategory>(true);
            creatureEntries = GetComponentsInChildren<JournalCreatureEntry>(true);
            bookAnimator = GetComponent<Animator>();

            foreach (var tab in tabs)
            {
                // Each foreach pass gets its own tab variable, so every lambda selects the tab it
                // was made for.
                tab.SetOnSelectAction(() => OnTabSelected(tab));
            }
            // This needs at least one tab and one category; the first category is shown fully
            // opaque as the start page.
            tabs[0].Select();

            currentCategory = categories[0];
            currentCategory.SetAlpha(JournalCategory.CanvasGroupSide.all, 1);
            currentCategory.gameObject.SetActive(true);
        }

        protected override void OnUpdate()
        {
            if (BelowTheStoneMainLogic.UIActions.Dismiss.triggered)
            {
                MasterUI.ShowJournal(false);
            }

            journalStatisticsVisuals.UpdateNumbers();

            // A null categories array means Initialize has not run, so no flips or paging are
            // handled yet.
            if (categories == null) { return; }

            if (flipType == FlipType.category)
            {
                currentCategory.SetAlpha(JournalCategory.CanvasGroupSide.left, leftSide.alpha);
                currentCategory.SetAlpha(JournalCategory.CanvasGroupSide.right, rightSide.alpha);

                // nextCategory is null after a finished category flip, so it is checked before
                // use.
                if (nextCategory)
                    nextCategory.SetAlpha(JournalCategory.CanvasGroupSide.left, leftSideUnder.alpha);
                if (nextCategory)
                    nextCategory.SetAlpha(JournalCategory.CanvasGroupSide.right, rightSideUnder.alpha);
            }

            if (flipType == FlipType.page)
            {
                // A page flip stays within one category, so each side shows the sum of its top and
                // under alphas; e.g. 0.3 + 0.7 keeps that side fully visible.
                currentCategory.SetAlpha(JournalCategory.CanvasGroupSide.left, leftSide.alpha + leftSideUnder.alpha);
                currentCategory.SetAlpha(JournalCategory.CanvasGroupSide.right, rightSide.alpha + rightSideUnder.alpha);
            }

            // The category moves to the new page before the flip animation starts.
            if (BelowTheStoneMainLogic.UIActions.PageLeft.triggered && currentCategory.CanFlipLeft)
            {
                currentCategory.PreviousPage();
                FlipLeft(FlipType.page);
            }

            if (BelowTheStoneMainLogic.UIActions.PageRight.triggered && currentCategory.CanFlipRight)
            {
                currentCategory.NextPage();
                FlipRight(FlipType.page);
            }

            // Tab shortcuts only move between the first two categories, one step each way.
            if (BelowTheStoneMainLogic.UIActions.TabLeft.triggered && currentCategory == categories[1])//just switch the tab
            {
                currentCategory.PreviousPage();
                FlipLeft(FlipType.category);
                tabs[1].Deselect();
                tabs[0].Select();
                nextCategory = categories[0];
                nextCategory.gameObject.SetActive(true);
                nextCategory.SetAlpha(JournalCategory.CanvasGroupSide.all, 0);
                // Resets the blend so the current category starts fully visible over a hidden next
                // one.
                leftSideUnder.alpha = 0;
                rightSideUnder.alpha = 0;
                leftSide.alpha = 1;
                rightSide.alpha = 1;

                // The bestiary is refilled before it fades in, using its current page index.
                if (nextCategory.CategoryType == JournalCategory.Category.bestiary)
                {
                    RefreshCreatures();
                }
            }

            if (BelowTheStoneMainLogic.UIActions.TabRight.triggered && currentCategory == categories[0])//just switch the tab
            {
                currentCategory.NextPage();
                FlipRight(FlipType.category);
                tabs[0].Deselect();
                tabs[1].Select();
                nextCategory = categories[1];
                nextCategory.gameObject.SetActive(true);
                nextCategory.SetAlpha(JournalCategory.CanvasGroupSide.all, 0);
                leftSideUnder.alpha = 0;
                rightSideUnder.alpha = 0;
                leftSide.alpha = 1;
                rightSide.alpha = 1;

                if (nextCategory.CategoryType == JournalCategory.Category.bestiary)
                {
                    RefreshCreatures();
                }
            }
        }

        public void OnTabSelected(JournalTab tab)
        {
            // lastSelected stays -1 when no other tab was selected, e.g. when the clicked tab is
            // already the selected one, and that makes the flip go right.
            int lastSelected = -1;
            int currentSelected = 0;
            for (int i = 0; i < tabs.Length; i++)
            {

                if (tab != tabs[i] && tabs[i].Selected)//they are selected but we clicked something else
                {
                    tabs[i].Deselect();
                    lastSelected = i;
                }
                if (tabs[i] == tab)
                {
                    currentSelected = i;
                    tabs[i].Select();
                }
            }

            // Example: moving from tab 2 to tab 0 tests 2 < 0, which is false, so the book flips
            // left.
            if (lastSelected < currentSelected)//is it further right?
            {
                FlipRight(FlipType.category);
            }
            else
            {
                FlipLeft(FlipType.category);
            }
            // Tabs and categories are matched by index, so both arrays must list them in the same
            // order.
            nextCategory = categories[currentSelected];
            nextCategory.gameObject.SetActive(true);
            nextCategory.SetAlpha(JournalCategory.CanvasGroupSide.all, 0);
            leftSideUnder.alpha = 0;
            rightSideUnder.alpha = 0;
            leftSide.alpha = 1;
            rightSide.alpha = 1;

            if (nextCategory.CategoryType == JournalCategory.Category.bestiary)
            {
                RefreshCreatures();
            }
        }

        protected override void OnStartShowing()
        {
            // Initializes the journal if this instance's arrays were never filled.
            if (tabs == null)
            {
                Initialize();
            }

            // Clear all mission entries prior to attaching new data.
            // This will allow for missions to be tallied up (and displayed)
            // from the current save file.
            foreach (JournalMissionEntry missionDisplay in journalMissionDisplays)
            {
                missionDisplay.gameObject.SetActive(false);
            }

            // Fetch all the missions that are currently active in 
            // the save file, attaching them to the mission displays.
            for (int i = 0; i < Game.SessionData.TotalActiveMissions; i++)
            {
                TrackedMission mission = Game.SessionData.GetActiveMission(i);
                // This assumes there are at least as many mission displays as active missions;
                // more missions than displays would index past the array.
                journalMissionDisplays[i].gameObject.SetActive(true);
                journalMissionDisplays[i].Setup(mission);
            }

            RefreshCreatures();
            SetupNavigation();

            // The game stays paused from the start of showing until OnHidden, which runs once the
            // window is fully hidden.
            Game.Pause(true);
        }

        protected override void OnStartHiding()
        {
            // Drops the input definition installed by SetupNavigation.
            UI.UIInputManager.Current.Clear();
        }

        protected override void OnHidden()
        {
            Game.Pause(false);
        }

        public static bool IsShown()
        {
            // Returns false until some journal has run Initialize.
            if (instance == null) { return false; }
            return instance.Visible;
        }

        public void OnRightPageRefresh()
        {
            if (flipType == FlipType.page)
            {
                // This function intentionally passes the right page
                // to the category entries, even though we are in the
                // middle of a flip.
                currentCategory.OnRightPageRefresh();
            }

            // Only the right half of the creature entries is refilled, and the left page is left
            // as it is.
            if (currentCategory.CategoryType == JournalCategory.Category.bestiary)
            {
                RefreshCreatures(BookSide.right);
            }
        }

        public void OnLeftPageRefresh()
        {
            if (flipType == FlipType.page)
            {
                // This function intentionally passes the left page
                // to the category entries, even though we are in the
                // middle of a flip.
                currentCategory.OnLeftPageRefresh();
            }

            // Refills only the left-half creature entries.
            if (currentCategory.CategoryType == JournalCategory.Category.bestiary)
            {
                RefreshCreatures(BookSide.left);
            }
        }

        /// <summary>
        /// Ends any flip. For a category flip, the animator is stopped, the old category is hidden
        /// and deactivated, and the next one becomes current. A page flip only clears flipType,
        /// which stops the alpha syncing in OnUpdate.
        /// </summary>
        public void OnPageFlip()
        {
            if (flipType == FlipType.category)
            {
                bookAnimator.StopPlayback();
                currentCategory.SetAlpha(JournalCategory.CanvasGroupSide.all, 0);
                currentCategory.gameObject.SetActive(false);
                currentCategory = nextCategory;
                nextCategory = null;
            }
            flipType = FlipType.none;
        }

        /// <summary>
        /// Does nothing, and queues nothing, until a journal has been initialized.
        /// </summary>
        public static void OnEnemyKilled(CreatureEntityType creature, SaveData.CreatureData data)
        {
            if (instance == null) { return; }

            // Creature entry in journal
            if (data.kills == 1)
            {
                // A kill count of exactly 1 marks the creature's first kill, which lights the
                // button badge and adds a new-entry notification.
                instance.journalButton.ShowNotification();
                notifications.Add(new JournalNotification(NotificationType.newEntry, data.id));
            }

            // Creature rank up threshold reached
            for (int r = 0; r <= 2; r++)
            {
                bool rankUp = false;
                // Ranks 0 to 2 are checked in ascending order, and only ranks above data.rank
                // count. One kill that meets two thresholds therefore queues two rank-up
                // notifications and sets the higher rank last; the badge is not shown here for
                // rank-ups.
                if (data.rank < r && data.kills >= creature.GetRankKillRequirements(r))
                {
                    Game.SessionData.SetCreatureBestiaryRank(creature, r);
                    rankUp = true;
                }
                if (rankUp)
                {
                    notifications.Add(new JournalNotification(NotificationType.rankUp, data.id));
                }
            }
        }

        private void FlipRight(FlipType flipType)
        {
            // Moving right plays the animator state named flip-left, and FlipLeft does the mirror.
            bookAnimator.Play("flip-left");
            flipDirection = FlipDirection.right;
            this.flipType = flipType;
            SoundPlayer.PlaySound(SoundBank.GetBank().pageFlip, SoundPlayer.ChannelType.ui);
        }

        private void FlipLeft(FlipType flipType)
        {
            bookAnimator.Play("flip-right");
            flipDirection = FlipDirection.left;
            this.flipType = flipType;
            SoundPlayer.PlaySound(SoundBank.GetBank().pageFlip, SoundPlayer.ChannelType.ui);
        }

        private void RefreshCreatures(BookSide side = BookSide.both)
        {
            // Each page holds creatureEntries.Length creatures, left half first: with 8 entries on
            // page 2, the right side refreshes entries 4 to 7 with creatures 20 to 23. Odd counts
            // give the left side one fewer, e.g. 7 entries split 3 and 4.
            int pageOffset = categoryBestiary.CurrentPageIndex;
            int start = side == BookSide.both || side == BookSide.left ? 0 : creatureEntries.Length / 2;
            int max = side == BookSide.both || side == BookSide.right ? creatureEntries.Length : creatureEntries.Length / 2;
            bool clearQueue = false;
            for (int i = start; i < max; i++)
            {
                int creatureIndex = pageOffset * creatureEntries.Length + i;
                // The compound |= always calls the refresh, whereas || would skip every entry
                // after the first one that had a notification.
                clearQueue |= RefreshCreatureEntryAtIndex(i, creatureIndex);
            }
            if (clearQueue)
            {
                ClearNotificationsQueue();
            }
        }

        // Modifies the state of a journal entry based on whether
        // or not a creature entity has been defined for this index.
        // Returns true if there was a notification associated with this creature entry
        private bool RefreshCreatureEntryAtIndex(int creatureEntryIndex, int creatureIndex)
        {
            SaveData.CreatureData data = Game.SessionData.GetCreatureData(creatureIndex);
            // Indices with no creature data hide their entry; data whose id is not a creature
            // leaves the entry active but not set up.
            creatureEntries[creatureEntryIndex].gameObject.SetActive(data != null);
            bool notificationUpdated = false;
            if (data != null)
            {
                CreatureEntityType creature = null;
                try
                {
                    // Lookup failures are swallowed, so a bad id only leaves creature null.
                    creature = Databases.Entities.GetEntity(data.id) as CreatureEntityType;
                }
                catch (System.Exception) { /* Not a creature type */ }
                if (creature != null)
                {
                    creatureEntries[creatureEntryIndex].Setup(data, creature);

                    // Now clear notifications as they are read
                    foreach (var notification in notifications)
                    {
                        // Every notification for this id is marked, and any match makes the entry
                        // glow this time.
                        if (notification.target == data.id)
                        {
                            notificationUpdated = true;
                            notification.Clear();
                        }
                    }

                    // Update the "GLOW!!!" signal for the creadure entry
                    creatureEntries[creatureEntryIndex].ShowGlow(notificationUpdated);
                }
            }
            return notificationUpdated;
        }

        private void ClearNotificationsQueue()
        {
            // Probably inefficient code for clearing notifications based on
            // which bestiary entries are currently visible, but it's a short list of values, so.
            for (int i = 0; i < notifications.Count; i++)
            {
                if (notifications[i].ReadyToClear)
                {
                    notifications.RemoveAt(i);
                    // Stepping back re-checks the element that shifted into slot i after the
                    // removal.
                    i--;
                }
            }

            // Now if there are no more notifications, clear the "NEWWW!!!" on the journal icon entry
            if (notifications.Count == 0)
            {
                journalButton.ClearNotification();
            }
        }

        private void SetupNavigation()
        {
            // Keyboard and mouse skip this step; other devices get a definition built from the
            // inspector's uiInputActions.
            if (UIInputManager.Current.IsKeyboardAndMouse()) { return; }
            UIInputManager.Current.UseUIInputDefinition(new UIInputDefinition(null, null, uiInputActions));
        }
    }

    // Odds and ends of the journal system that just makes the Journal.cs file a bit easier to work with.
    [System.Serializable]
    public struct JournalStatistics
    {
        [SerializeField] private TMPro.TextMeshProUGUI totalCaveEmbarks;
        [SerializeField] private TMPro.TextMeshProUGUI missionsCompletedNumber;
        [SerializeField] private TMPro.TextMeshProUGUI successfulCaveRunsNumber;
        [SerializeField] private TMPro.TextMeshProUGUI deathsCountNumber;

        /// <summary>
        /// Called from each OnUpdate before the categories null check, so the totals refresh even
        /// before initialization.
        /// </summary>
        public void UpdateNumbers()
        {
            totalCaveEmbarks.text = Game.SessionData.TotalCaveEmbarks.ToString();
            missionsCompletedNumber.text = Game.SessionData.TotalMissionsCompleted.ToString();
            successfulCaveRunsNumber.text = Game.SessionData.TotalSuccessfulEmbarks.ToString();
            deathsCountNumber.text = Game.SessionData.TotalDeaths.ToString();
        }
    }
    public class JournalBestiaryController : MonoBehaviour { }
}
