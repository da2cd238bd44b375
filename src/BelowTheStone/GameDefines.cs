/*
 * Asset holding shared game settings: a damage indicator prefab, layer masks, the customization
 * library and starting equipment sets. It also exposes static save paths and bank sizes derived
 * from fixed row, column and page counts.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class GameDefines : ScriptableObject
    {
        public GameObject damageIndicator;

        public Layers layers;

        public CustomizationLibrary customizationLibrary;

        [Header("Starting equipment")]
        public EquipmentInfo freshGameEquipment;
        public EquipmentInfo respawnEquipment;
        public EquipmentInfo debugEquipment;

        [System.Serializable]
        public struct Layers
        {
            public LayerMask walls; // walls, blocking player view etc
            public LayerMask targetCheckMask; // avalible target to attack
        }

        [System.Serializable]
        public class EquipmentInfo
        {
            public ItemType head;
            public ItemType body;
            public ItemType shoulders;
            public ItemType hands;
            public InventorySystem.ItemStack[] inventory;
        }

        public static string PathProfiles
        {
            get 
            {
                // Profiles live in a folder under Unity's persistent data path.
                return Application.persistentDataPath + "/Profiles";
            }
        }

        public static string PathScreenshots
        {
            get 
            {
                return Application.persistentDataPath + "/Screens";
            }
        }

        public static string ProfileName
        {
            get { return "Profile"; }
        }

        static readonly int BankRows = 6;
        static readonly int BankColumns = 12;
        static readonly int BankPages = 4;
        static readonly int BankSlotsPerPage = 8;

        public int[] rankKillRequirements = {10, 75, 200};

        /// <summary>
        /// Static fields initialize in textual order, so the four constants above must stay
        /// declared before this line or it would read zeros; with 4 pages of 8 it is 32.
        /// </summary>
        public static int MaxBankSlots = BankPages * BankSlotsPerPage;
        public static int FullBankSlotSize
        {
            get { return BankRows * BankColumns; }
            // The empty setter discards any assignment, so the value is always 6 × 12 = 72.
            private set { }
        }
        
        /// <summary>
        /// How big is the inventory of a caravan or   the storage unit
        /// at The Kingdom?
        /// </summary>
        public static int BankInvetorySize
        {
            // Evaluates to 6 × 12 × 4 = 288 slots.
            get { return BankRows * BankColumns * BankPages; }
            private set { }
        }
        public static int MaxMissions = 3;
    }
}
