/*
 * Describes one configurable crafting recipe and turns it into a game Recipe. The constructor
 * stores the defaults and four RequirementConfig slots. BindValues binds the station, the minimum
 * station level and an enabled flag, then each slot's entries, all under the same section header.
 * GetRecipe needs BindValues to have run; it reads those entries and builds a Recipe for the given
 * item. Slots whose item name is empty or only whitespace are left out, so a recipe ends up with
 * zero to four requirements.
 */
using System;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Entities;
using UnityEngine;

namespace BarbarianArmor
{
    public class RecipeConfig
    {
        string configHeader;

        public ConfigEntry<string> station;
        public ConfigEntry<int> minStationLvl;
        public ConfigEntry<bool> enabled;

        string defStation;
        int defMinStationLvl;

        public RequirementConfig req1;
        public RequirementConfig req2;
        public RequirementConfig req3;
        public RequirementConfig req4;
        /// <summary>
        /// The slots are held as given. Their reqNo values become part of their key names, so slots
        /// sharing one header need different numbers.
        /// </summary>
        public RecipeConfig(string _configHeader, string _defStation, int _defMinStationLvl, RequirementConfig _req1, RequirementConfig _req2, RequirementConfig _req3, RequirementConfig _req4)
        {
            configHeader = _configHeader;
            defStation = _defStation;
            defMinStationLvl = _defMinStationLvl;
            req1 = _req1;
            req2 = _req2;
            req3 = _req3;
            req4 = _req4;
        }
        public void BindValues() {
            var cfgFile = BarbarianArmor.configFile;
            station = cfgFile.Bind(configHeader, "Crafting station", defStation, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            minStationLvl = cfgFile.Bind(configHeader, "Minimum crafting station lvl", defMinStationLvl, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
            // Defaults to true and has no constructor parameter.
            enabled = cfgFile.Bind(configHeader, "Recipe enabled", true, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));

            req1.BindValues(configHeader);
            req2.BindValues(configHeader);
            req3.BindValues(configHeader);
            req4.BindValues(configHeader);
        }
        /// <summary>
        /// Creates a fresh Recipe on each call, named after the item's GameObject plus _RECIPE. The
        /// station is a mock named by the trimmed config string, for Jotunn to replace with the
        /// real prefab.
        /// </summary>
        public Recipe GetRecipe(ItemDrop item) {
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = item.gameObject.name + "_RECIPE";
            recipe.m_item = item;
            recipe.m_craftingStation = Mock<CraftingStation>.Create(station.Value.Trim());
            // The same station string is used for repairs, so the item is repaired where it is
            // crafted.
            recipe.m_repairStation = Mock<CraftingStation>.Create(station.Value.Trim());
            recipe.m_minStationLevel = minStationLvl.Value;
            recipe.m_enabled = enabled.Value;

            // Requirements are added in slot order, and an empty slot is skipped rather than added
            // with a zero amount. With the helmet defaults this gives two entries: Bronze 5 (+3
            // per level) and DeerHide 2 (+0).
            var reqList = new System.Collections.Generic.List<Piece.Requirement>();
            // Trim makes a whitespace-only name count as empty, and a padded name such as " Bronze
            // " is used as "Bronze".
            if (req1.item.Value.Trim() != "" && !string.IsNullOrEmpty(req1.item.Value.Trim())) {       
                var requirement = MockRequirement.Create(req1.item.Value.Trim(), req1.amount.Value, true);
                requirement.m_amountPerLevel = req1.amountPerLevel.Value;
                reqList.Add(requirement);
            }
            if (req2.item.Value.Trim() != "" && !string.IsNullOrEmpty(req2.item.Value.Trim())) {       
                var requirement = MockRequirement.Create(req2.item.Value.Trim(), req2.amount.Value, true);
                requirement.m_amountPerLevel = req2.amountPerLevel.Value;
                reqList.Add(requirement);
            }
            if (req3.item.Value.Trim() != "" && !string.IsNullOrEmpty(req3.item.Value.Trim())) {       
                var requirement = MockRequirement.Create(req3.item.Value.Trim(), req3.amount.Value, true);
                requirement.m_amountPerLevel = req3.amountPerLevel.Value;
                reqList.Add(requirement);
            }
            if (req4.item.Value.Trim() != "" && !string.IsNullOrEmpty(req4.item.Value.Trim())) {       
                var requirement = MockRequirement.Create(req4.item.Value.Trim(), req4.amount.Value, true);
                requirement.m_amountPerLevel = req4.amountPerLevel.Value;
                reqList.Add(requirement);
            }
            // If every slot is empty, the recipe gets an empty requirements array.
            recipe.m_resources = reqList.ToArray();

            return recipe;
        }
        /// <summary>
        /// One requirement slot: the item name, the base amount and the amount per level, each
        /// bound under a key that includes the slot number.
        /// </summary>
        public class RequirementConfig {
            int reqNo;

            public ConfigEntry<string> item;
            public ConfigEntry<int> amount;
            public ConfigEntry<int> amountPerLevel;
            string defItem;
            int defAmount;
            int defAmountPerLevel;
            public RequirementConfig(int _reqNo, string _defItem, int _defAmount, int _defAmPerLvl) {
                reqNo = _reqNo;
                defItem = _defItem;
                defAmount = _defAmount;
                defAmountPerLevel = _defAmPerLvl;
            }
            public void BindValues(string configHeader) {
                var cfgFile = BarbarianArmor.configFile;
                // For slot 1 the keys read "Recipe item 1", "Recipe item 1 amount" and "Recipe
                // item 1 amount per level".
                item = cfgFile.Bind(configHeader, "Recipe item " + reqNo, defItem, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
                amount = cfgFile.Bind(configHeader, "Recipe item " + reqNo + " amount", defAmount, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));
                amountPerLevel = cfgFile.Bind(configHeader, "Recipe item " + reqNo + " amount per level", defAmountPerLevel, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true }));

            }
        }
    }
}
