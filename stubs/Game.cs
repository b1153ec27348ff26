// Stand-in for the game's own types: only the fields the plugin writes and reads.
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        public class SharedData
        {
            /// <summary>
            /// Weight, armor and durability are whole numbers in this stub, where the game keeps
            /// them as floats.
            /// </summary>
            public int m_weight;
            public int m_armor;
            public int m_armorPerLevel;
            public int m_maxDurability;
            public int m_durabilityPerLevel;
            public float m_movementModifier;
            public float m_equipDuration;
            public int m_maxQuality;
        }
    }
}

public class CraftingStation : MonoBehaviour
{
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public CraftingStation m_craftingStation;
    public CraftingStation m_repairStation;
    public int m_minStationLevel;
    public bool m_enabled;
    public Piece.Requirement[] m_resources;
}

public class Piece : MonoBehaviour
{
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount;
        public int m_amountPerLevel;
        public bool m_recover;
    }
}
