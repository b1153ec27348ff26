/*
 * Holds the configurable stats of one armor piece. The constructor keeps the defaults, and
 * BindValues creates config entries seeded with them under one section header. ApplyStats then
 * copies the entries' current values onto an item's shared data. BindValues must run before
 * ApplyStats, because the entry fields stay null until it does. Every entry is flagged admin-only
 * for the configuration manager.
 */
using BepInEx.Configuration;
using HarmonyLib;

namespace BarbarianArmor
{
    public class ArmorConfig {
        /// <summary>
        /// Section name that all of this piece's entries are bound under. Each piece needs its own
        /// header, or the shared key names such as "Weight" would collide.
        /// </summary>
        string configHeader;
        public ConfigEntry<string> name;
        public ConfigEntry<string> description;
        public ConfigEntry<int> weight;
        public ConfigEntry<int> armor;
        public ConfigEntry<int> armorPerLevel;
        public ConfigEntry<int> baseDurability;
        public ConfigEntry<int> durabilityPerLevel;
        public ConfigEntry<int> movementSpeedModifier;
        public ConfigEntry<int> maxUpgradeLvl;
        public ConfigEntry<float> equipTime;

        /// <summary>
        /// Used only by BindValues, as the value an entry starts with when the config file has no
        /// setting for that key yet.
        /// </summary>
        string defName;
        string defDescription;
        int defWeight;
        int defArmor;
        int defArmorPerLevel;
        int defBaseDurability;
        int defDurabilityPerLevel;
        int defMovementSpeedModifier;
        int defMaxUpgradeLvl;
        float defEquipTime;
        /// <summary>
        /// Argument order differs from field order: the movement speed modifier comes before the
        /// equip time, and the maximum upgrade level is last. So the cape's trailing (0, 0.5f, 5)
        /// gives modifier 0, equip time 0.5 and max level 5.
        /// </summary>
        public ArmorConfig(string _configHeader, string _defName, string _defDescription, int _defWeight, int _defArmor, int _defArmorPerLevel, int _defBaseDurability, int _defDurabilityPerLevel, int _defMovSpMod, float _defEquipTime, int _defMaxUpgradeLvl) {
            configHeader = _configHeader;
            defName = _defName;
            defDescription = _defDescription;
            defWeight = _defWeight;
            defArmor = _defArmor;
            defArmorPerLevel = _defArmorPerLevel;
            defBaseDurability = _defBaseDurability;
            defDurabilityPerLevel = _defDurabilityPerLevel;
            defMovementSpeedModifier = _defMovSpMod;
            defEquipTime = _defEquipTime;
            defMaxUpgradeLvl = _defMaxUpgradeLvl;
        }
        public void BindValues() {
            var cfgFile = BarbarianArmor.configFile;
            // Each Bind returns the entry for this header and key, with an empty description and
            // the admin-only flag.
            name = cfgFile.Bind(configHeader, "Name", defName, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            description = cfgFile.Bind(configHeader, "Description", defDescription, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            weight = cfgFile.Bind(configHeader, "Weight", defWeight, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            maxUpgradeLvl = cfgFile.Bind(configHeader, "Maximum upgrade level", defMaxUpgradeLvl, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            armor = cfgFile.Bind(configHeader, "Base Armor", defArmor, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            armorPerLevel = cfgFile.Bind(configHeader, "Armor per level", defArmorPerLevel, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            baseDurability = cfgFile.Bind(configHeader, "Base durability", defBaseDurability, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            durabilityPerLevel = cfgFile.Bind(configHeader, "Durability per level", defDurabilityPerLevel, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            movementSpeedModifier = cfgFile.Bind(configHeader, "Movement speed modifier", defMovementSpeedModifier, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            equipTime = cfgFile.Bind(configHeader, "Equip time", defEquipTime, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));     
        }
        /// <summary>
        /// Writes into the shared data of the given ItemDrop, reading each entry's Value once at
        /// call time. Calling it before BindValues dereferences null entries.
        /// </summary>
        public void ApplyStats(ItemDrop item) {
            var shared = item.m_itemData.m_shared;
            shared.m_weight = weight.Value;
            shared.m_armor = armor.Value;
            shared.m_armorPerLevel = armorPerLevel.Value;
            shared.m_maxDurability = baseDurability.Value;
            shared.m_durabilityPerLevel = durabilityPerLevel.Value;
            // The config holds a whole percentage and the field gets the fraction, so the chest
            // default of -5 becomes -0.05.
            shared.m_movementModifier = movementSpeedModifier.Value / 100.0f;
            shared.m_equipDuration = equipTime.Value;
            // The maximum upgrade level is stored as the item's maximum quality, so the default of
            // 5 allows quality levels up to 5.
            shared.m_maxQuality = maxUpgradeLvl.Value;
        }
    }
}
