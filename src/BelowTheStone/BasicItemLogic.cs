// Use-on-press logic of a held item: when the use button is pressed and every registered check agrees, it runs the registered use actions, and a consumable item loses one from its stack when one of them reports a use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// Other components add behaviour by registering hooks; they run in the order they were
    /// registered.
    /// </summary>
    public class BasicItemLogic : MonoBehaviour, IEquippedItemControlls
    {
        [SerializeField] private bool consumeOnUse;

        /// <summary>
        /// Each check receives this logic, and any false result vetoes the use.
        /// </summary>
        private readonly List<Func<BasicItemLogic, bool>> canUseItemHooks = new List<Func<BasicItemLogic, bool>>();
        private readonly List<Func<bool>> useItemHooks = new List<Func<bool>>();

        private BTSControlls.BasicItemActions basicControlls;

        public EquippedItem ItemBaseScript { get; private set; }
        public SoundEffectPlayer SoundEffectPlayer { get; private set; }

        private void Awake()
        {
            // Cached once; OnUpdateControlls needs the EquippedItem on the same object.
            ItemBaseScript = GetComponent<EquippedItem>();
            SoundEffectPlayer = GetComponentInChildren<SoundEffectPlayer>();
        }

        public void RegisterCanUseItemHook(Func<BasicItemLogic, bool> hook)
        {
            canUseItemHooks.Add(hook);
        }

        public void RegisterUseItemHook(Func<bool> hook)
        {
            useItemHooks.Add(hook);
        }

        /// <summary>
        /// Must run before OnUpdateControlls or DisableControlls, because basicControlls is unset
        /// until then.
        /// </summary>
        public void InitControlls(BTSControlls btsControlls)
        {
            basicControlls = btsControlls.BasicItem;
            basicControlls.Enable();
        }

        public void DisableControlls()
        {
            basicControlls.Disable();
        }

        public void OnUpdateControlls()
        {
            // Nothing happens unless use was pressed this frame, no HUD interaction or UI mouse
            // interaction is active, and the item allows use.
            if (!basicControlls.UseItem.WasPressedThisFrame() || HudInteractionArea.Interaction
                || InputUtil.IsMouseInteractingWithUI() || !ItemBaseScript.ShouldUseItem)
                return;

            foreach (Func<BasicItemLogic, bool> canUse in canUseItemHooks)
            {
                // The first failing check stops everything, so later checks and all use hooks are
                // skipped.
                if (!canUse(this))
                    return;
            }

            bool used = false;
            foreach (Func<bool> useItem in useItemHooks)
            {
                // The non-short-circuit |= runs every use hook even after one has reported a use.
                // For example, hooks returning false then true give used = true.
                used |= useItem();
            }

            if (used && consumeOnUse)
            {
                // One item is consumed per press, however many hooks reported a use.
                ItemBaseScript.AssociatedItemStack.SubtractItems(1);
            }
        }
    }
}
