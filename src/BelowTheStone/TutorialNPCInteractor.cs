/*
 * Polls the tutorial each frame until the task named by taskAlias completes, then replaces the
 * NPC's repeat dialog once; ChangeRepeatDialog can also be called directly.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class TutorialNPCInteractor : NpcInteractor
    {
        [SerializeField] DialogData newRepeatDialog;
        [SerializeField] string taskAlias = "";
        bool isDialogChangedByObjective = true;

        void Update()
        {
            if (isDialogChangedByObjective && Tutorial.IsTaskCompleted(taskAlias))
            {
                ChangeRepeatDialog();
                isDialogChangedByObjective = false;
            }
        }

        public void ChangeRepeatDialog()
        {
            dialogRepeat = newRepeatDialog;
        }
    }
}
