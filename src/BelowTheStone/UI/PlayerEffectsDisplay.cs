/*
 * Keeps one PlayerEffectIcon for each effect applied to the client player's EffectHandler, pooling
 * the icon objects. Each Update first sets up icons for effects that are not yet tracked. It then
 * drops every tracked effect whose Active flag is false and deactivates its icon. GetFreeIcon
 * reuses deactivated icons before instantiating a new copy of the prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.EntityEffects;
using System.Linq;

namespace BelowTheStone.UI
{
    public class PlayerEffectsDisplay : MonoBehaviour
    {
        [SerializeField] private GameObject iconPrefab;
        [SerializeField] private RectTransform iconContainer;

        private EffectHandler playerEffectHandler;

        /// <summary>
        /// Keys are the effect objects themselves, so matching uses the dictionary's default key
        /// equality for AppliedEffect.
        /// </summary>
        private Dictionary<AppliedEffect, PlayerEffectIcon> trackedEffectIcons;
        private List<PlayerEffectIcon> icons = new List<PlayerEffectIcon>();

        private static PlayerEffectsDisplay current;

        private void Awake()
        {
            trackedEffectIcons = new Dictionary<AppliedEffect, PlayerEffectIcon>();
            current = this;
        }

        private void Start()
        {
            playerEffectHandler = PlayerObject.Client.GetComponent<EffectHandler>();
            if (playerEffectHandler == null)
                Debug.LogError("Uhoh! We coudn't find the EffectHandler on the player!");
        }

        private void Update()
        {
            for (int i = 0; i < playerEffectHandler.AppliedEffects.Count; i++)
            {
                var effect = playerEffectHandler.AppliedEffects[i];
                if (!trackedEffectIcons.ContainsKey(effect))
                {
                    var icon = GetFreeIcon();
                    Debug.Log($"adding effect icon");
                    icon.Setup(effect);
                    trackedEffectIcons.Add(effect, icon);
                }
            }

            // Check for outdated effects on the handler
            while (true)
            {
                // Each pass removes one inactive entry and searches again, because the dictionary
                // cannot be changed while it is enumerated. When none remain, FirstOrDefault
                // returns a default pair whose key is null, which ends the loop.
                var outdatedEffect = trackedEffectIcons.FirstOrDefault(kv => !kv.Key.Active);
                if (outdatedEffect.Key == null)
                    break;

                DisableAndReturnIcon(outdatedEffect.Value);
                Debug.Log($"removing effect icon");
                trackedEffectIcons.Remove(outdatedEffect.Key);
            }
        }

        private PlayerEffectIcon GetFreeIcon()
        {
            foreach (var icon in icons)
            {
                // Inactive icons are reused in list order. Reactivating one runs its OnEnable,
                // which clears the old effect before Setup assigns the new one.
                if (!icon.gameObject.activeSelf)
                {
                    icon.gameObject.SetActive(true);
                    return icon;
                }
            }

            // The pool grows only when every existing icon is active, and new icons are parented
            // under iconContainer.
            var newIcon = Instantiate(iconPrefab, iconContainer).GetComponent<PlayerEffectIcon>();
            icons.Add(newIcon);
            return newIcon;
        }

        private void DisableAndReturnIcon(PlayerEffectIcon icon)
        {
            icon.gameObject.SetActive(false);
        }
    }
}
