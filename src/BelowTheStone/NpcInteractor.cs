/*
 * Runs an NPC's conversations when a character interacts with it. On the first visit it shows an
 * intro dialog and records the visit in session data. Later visits open the NPC's window, a
 * conditional item-drop dialog or a repeat dialog. Opening a dialog switches 2D physics to script
 * mode so it stops stepping on its own, and OnDialogClosed restores it. Closing a dialog also
 * chains the tutorial dialog once, opens the window, notifies Tutorial and plays the end animation
 * the first time.
 */
using System.Collections.Generic;
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone
{
    public class NpcInteractor : MonoBehaviour
    {
        bool introShown;
        bool tutorialShown;
        bool isFirstTimeTutorial;


        [SerializeField] CharacterInteractTrigger charTrigger;

        [SerializeField] private ConditionalNPCItemDropHandler conditionalItemDrop;

        [SerializeField] DialogData dialogIntro;
        [SerializeField] public DialogData dialogRepeat;
        [SerializeField] DialogData dialogTutorial;
        [SerializeField] List<GameObject> cutoutAnimationData;
        [SerializeField] List<ItemStack> tutorialItems;
        [SerializeField] Window targetWindow;
        [SerializeField] KingdomUIManager kingdomUI;
        [SerializeField] SpriteAnimation spriteAnimation;

        [SerializeField] private SoundEffectGroup worldIdleSound1;
        [SerializeField] public SoundEffectPlayer npcSoundPlayer;

        bool firstDialog = true;

        [SerializeField] string npcId = "";

        /// <summary>
        /// When no id is set, the GameObject's name is used as the key for the visited record.
        /// </summary>
        private string NpcId
        {
            get
            {
                if (!string.IsNullOrEmpty(npcId))
                    return npcId;
                return name;
            }
        }

        [SerializeField] string animationOnDialogEnd = "";

        private void Awake()
        {
            charTrigger.OnCharacterInteract += HandleInteract;
        }

        private void OnValidate()
        {
            // In the editor, pads the cutout list with null entries until it has one slot per
            // tutorial dialog entry.
            if (dialogTutorial && cutoutAnimationData.Count < dialogTutorial.entries.Length)
            {
                for (int i = cutoutAnimationData.Count; i < dialogTutorial.entries.Length; i++)
                {
                    cutoutAnimationData.Add(null);
                }
            }
        }

        void Start()
        {
            introShown = Game.SessionData.NpcVisited(NpcId);
            // Tutorial items are handed out only to players who had not visited this NPC when the
            // scene started.
            isFirstTimeTutorial = !introShown;
        }

        public void PlayTutorial()
        {
            // Clearing the guard lets the tutorial dialog show again on demand.
            tutorialShown = false;
            NPCTutorial();
        }

        void HandleInteract()
        {
            bool showIntro = dialogIntro && !introShown;

            // When no intro is due, an NPC with a window opens it directly and shows no dialog, so
            // physics stays running.
            if (targetWindow && !showIntro)
            {
                kingdomUI.ShowUI(targetWindow);
                return;
            }

            // Each path below opens a dialog whose close callback switches physics back to
            // FixedUpdate. A repeat dialog left unset would leave physics in script mode.
            Physics2D.simulationMode = SimulationMode2D.Script;

            if (showIntro)
            {
                MasterUI.ShowDialog(dialogIntro, transform, () => OnDialogClosed());
                introShown = true;
                Game.SessionData.NPC_SetVisited(NpcId, true);
                return;
            }

            if (conditionalItemDrop && conditionalItemDrop.GetIsConditionalActive()) {
                DialogData dialogToRedir = conditionalItemDrop.ConditionalItemDropCheck(dialogRepeat);
                MasterUI.ShowDialog(dialogToRedir, transform, () => OnDialogClosed());

                // A redirected dialog means the conditional drop was used, so it is turned off;
                // the repeat dialog keeps it active for later interactions.
                if(dialogToRedir != dialogRepeat) {
                    conditionalItemDrop.SetIsConditionalActive(false);
                }

                return;
            }
            

            if (dialogRepeat)
            {
                MasterUI.ShowDialog(dialogRepeat, transform, () => OnDialogClosed());
            }
        }

        void NPCTutorial()
        {
            // The guard stops a loop: closing the tutorial dialog calls OnDialogClosed again,
            // which calls back here, and the second call finds tutorialShown true.
            if (!tutorialShown && dialogTutorial != null)
            {
                tutorialShown = true;
                MasterUI.ShowDialog(dialogTutorial, transform, () => OnDialogClosed(), cutoutAnimationData);
                if (isFirstTimeTutorial && tutorialItems.Count > 0)
                {
                    isFirstTimeTutorial = false;
                    foreach (var itemStack in tutorialItems)
                    {
                        Game.SessionData.PlayerInventory.MainInventory.AddItem(itemStack.Copy());
                    }
                }
            }

            MasterUI.ShowHotbar(true);
        }

        void OnDialogClosed()
        {
            // A zero-length step before returning to FixedUpdate mode restarts automatic physics.
            Physics2D.Simulate(0);
            Physics2D.simulationMode = SimulationMode2D.FixedUpdate;
            BelowTheStoneMainLogic.PlayerActions.Enable(); // in case something else changed

            if(dialogTutorial) {
                NPCTutorial();
            }

            if (kingdomUI && targetWindow)
            {
                kingdomUI.ShowUI(targetWindow);
            }

            Tutorial.OnDialogClosed(this); // dialog closed event
            // The end animation plays only after the first dialog this NPC instance closes.
            if (firstDialog && spriteAnimation && !string.IsNullOrEmpty(animationOnDialogEnd))
            {
                firstDialog = false;
                spriteAnimation.Play(animationOnDialogEnd);
            }
        }

        public void PlayWorldIdleSound1()
        {
            // The sound plays only when a sound player is assigned.
            if (npcSoundPlayer)
            {
                npcSoundPlayer.PlaySoundEffect(worldIdleSound1);
            }
        }
    }
}
