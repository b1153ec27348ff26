/*
 * Registers four armor pieces as a BepInEx plugin built on Jotunn. Awake creates an ArmorConfig
 * and a RecipeConfig for each piece with its defaults and binds them all to the plugin's config
 * file. It then calls AddArmor, which loads the prefabs from an embedded asset bundle, applies the
 * configured stats, registers items and recipes with Jotunn's ItemManager, and adds name and
 * description tokens. The static fields let the config classes reach the config file and keep the
 * loaded prefabs reachable. Harmony patches from this assembly are applied in Start, which Unity
 * calls after Awake.
 */
using System.Linq;
using BepInEx;
using BepInEx.Logging;
using BepInEx.Configuration;
using HarmonyLib;
using System.IO;
using System.Reflection;
using Jotunn.Entities;
using Jotunn.Managers;
using System.Runtime.CompilerServices;
using BepInEx.Bootstrap;
using UnityEngine;
using BarbarianArmor.Properties;

namespace BarbarianArmor
{
    /// <summary>
    /// The GUID joins the two constants with an underscore.
    /// </summary>
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class BarbarianArmor : BaseUnityPlugin
    {
        public const string MODNAME = "BarbarianArmor";
        public const string AUTHOR = "EvveNix";
        public const string GUID = AUTHOR + "_" + MODNAME;
        public const string VERSION = "2.0.1";

        internal readonly ManualLogSource log;
        internal readonly Harmony harmony;
        public static Assembly assembly;
        public readonly string modFolder;

        /// <summary>
        /// Set in the constructor from this plugin's Config. ArmorConfig and RecipeConfig bind
        /// through it, so it must be set before any BindValues call.
        /// </summary>
        public static ConfigFile configFile;

        public static ArmorConfig helmetConfig;        
        public static ArmorConfig chestConfig;       
        public static ArmorConfig legsConfig;
        public static ArmorConfig capeConfig;

        public static RecipeConfig helmetRecipeCfg;
        public static RecipeConfig chestRecipeCfg;
        public static RecipeConfig legsRecipeCfg;
        public static RecipeConfig capeRecipeCfg;

        /// <summary>
        /// Filled in AddArmor from the asset bundle, and null until it runs.
        /// </summary>
        public static GameObject helmetObj;
        public static GameObject chestObj;
        public static GameObject legsObj;
        public static GameObject capeObj;

        public static Recipe helmetRecipe;
        public static Recipe chestRecipe;
        public static Recipe legsRecipe;
        public static Recipe capeRecipe;

        /// <summary>
        /// Runs before Awake, so configFile and assembly are ready when Awake binds values and
        /// loads the bundle.
        /// </summary>
        public BarbarianArmor()
        {
            log = Logger;
            harmony = new Harmony(GUID);
            assembly = Assembly.GetExecutingAssembly();
            modFolder = Path.GetDirectoryName(assembly.Location);
            configFile = this.Config;
        }
        /// <summary>
        /// Because Start follows Awake, the patches are applied only after the items and recipes
        /// are registered.
        /// </summary>
        public void Start()
        {
            harmony.PatchAll(assembly);
        }
        /// <summary>
        /// Order matters here. The config objects must exist and be bound before AddArmor, because
        /// ApplyStats and GetRecipe read entry Values that are null until BindValues runs.
        /// </summary>
        public void Awake()
        {
            // Headers start with a different digit from 0 to 7, so each section name is distinct.
            // Helmet defaults: weight 3, armor 8 (+2 per level), durability 1000 (+200 per level),
            // no speed change, equip time 1, max level 5.
            helmetConfig = new ArmorConfig("0 Helmet", "Barbarian's helmet", "A helmet made from a bronze alloy.", 3, 8, 2, 1000, 200, 0, 1, 5);
            chestConfig = new ArmorConfig("1 Chest", "Barbarian's bronze armor", "A simple piece of metal attached to leather straps, leaves some things to be desired.", 5, 8, 2, 1000, 200, -5, 1, 5);
            legsConfig = new ArmorConfig("2 Legs", "Barbarian's pants", "Fabric pants and leather boots with a fashionable bronze belt.", 5, 8, 2, 1000, 200, -5, 1, 5);
            capeConfig = new ArmorConfig("3 Cape", "Barbarian's fur cape", "Thick but short cape made of fur. Covers your back when your drunk raidmates can't.", 4, 1, 1, 400, 50, 0, 0.5f, 5);

            // Each recipe gets four requirement slots. Slots with an empty item name are still
            // bound to the config, so a user can fill them in, but GetRecipe skips them. Bronze
            // costs 5 for the first craft and 3 more per upgrade level.
            helmetRecipeCfg = new RecipeConfig("4 Helmet recipe", "forge", 1, 
                new RecipeConfig.RequirementConfig(1, "Bronze", 5, 3),
                new RecipeConfig.RequirementConfig(2, "DeerHide", 2, 0),
                new RecipeConfig.RequirementConfig(3, "", 0, 0),
                new RecipeConfig.RequirementConfig(4, "", 0, 0));

            chestRecipeCfg = new RecipeConfig("5 Chest recipe", "forge", 1,
                new RecipeConfig.RequirementConfig(1, "Bronze", 5, 3),
                new RecipeConfig.RequirementConfig(2, "DeerHide", 2, 0),
                new RecipeConfig.RequirementConfig(3, "", 0, 0),
                new RecipeConfig.RequirementConfig(4, "", 0, 0));

            legsRecipeCfg = new RecipeConfig("6 Legs recipe", "forge", 1,
                new RecipeConfig.RequirementConfig(1, "Bronze", 5, 3),
                new RecipeConfig.RequirementConfig(2, "DeerHide", 2, 0),
                new RecipeConfig.RequirementConfig(3, "", 0, 0),
                new RecipeConfig.RequirementConfig(4, "", 0, 0));

            // The cape uses a different station name string, which GetRecipe passes on as the
            // station to look up.
            capeRecipeCfg = new RecipeConfig("7 Cape recipe", "piece_workbench", 1,
                new RecipeConfig.RequirementConfig(1, "BoneFragments", 5, 3),
                new RecipeConfig.RequirementConfig(2, "DeerHide", 4, 4),
                new RecipeConfig.RequirementConfig(3, "", 0, 0),
                new RecipeConfig.RequirementConfig(4, "", 0, 0));

            helmetConfig.BindValues();
            chestConfig.BindValues();
            legsConfig.BindValues();
            capeConfig.BindValues();

            helmetRecipeCfg.BindValues();
            chestRecipeCfg.BindValues();
            legsRecipeCfg.BindValues();
            capeRecipeCfg.BindValues();

            AddArmor();

        }
        public void AddArmor()
        {
            // Loads the bundle from the resource embedded in this assembly, named after the
            // assembly plus the .Resources.barbarianarmor suffix. Each prefab is then looked up by
            // asset name.
            var bundle = AssetBundle.LoadFromStream(assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources.barbarianarmor"));
            helmetObj = bundle.LoadAsset<GameObject>("ArmorBarbarianBronzeHelmetJD");
            chestObj = bundle.LoadAsset<GameObject>("ArmorBarbarianBronzeChestJD");
            legsObj = bundle.LoadAsset<GameObject>("ArmorBarbarianBronzeLegsJD");
            capeObj = bundle.LoadAsset<GameObject>("ArmorBarbarianCapeJD");

            // Stats are applied to each prefab before it is wrapped and registered, so the
            // registered item carries the configured values.
            helmetConfig.ApplyStats(helmetObj.GetComponent<ItemDrop>());
            chestConfig.ApplyStats(chestObj.GetComponent<ItemDrop>());
            legsConfig.ApplyStats(legsObj.GetComponent<ItemDrop>());
            capeConfig.ApplyStats(capeObj.GetComponent<ItemDrop>());

            // The false argument tells Jotunn not to resolve mock references inside the prefab.
            var helmetItem = new CustomItem(helmetObj, false);
            var chestItem = new CustomItem(chestObj, false);
            var legsItem = new CustomItem(legsObj, false);
            var capeItem = new CustomItem(capeObj, false);
            ItemManager.Instance.AddItem(helmetItem);
            ItemManager.Instance.AddItem(chestItem);
            ItemManager.Instance.AddItem(legsItem);
            ItemManager.Instance.AddItem(capeItem);
            // GetRecipe builds a recipe whose stations and requirement items are Jotunn mocks
            // named by config strings. The two true arguments ask Jotunn to resolve both the
            // recipe's references and its requirement references to real prefabs.
            ItemManager.Instance.AddRecipe(new CustomRecipe(helmetRecipeCfg.GetRecipe(helmetObj.GetComponent<ItemDrop>()), true, true));
            ItemManager.Instance.AddRecipe(new CustomRecipe(chestRecipeCfg.GetRecipe(chestObj.GetComponent<ItemDrop>()), true, true));
            ItemManager.Instance.AddRecipe(new CustomRecipe(legsRecipeCfg.GetRecipe(legsObj.GetComponent<ItemDrop>()), true, true));
            ItemManager.Instance.AddRecipe(new CustomRecipe(capeRecipeCfg.GetRecipe(capeObj.GetComponent<ItemDrop>()), true, true));

            // Token keys are the prefab names with a $ prefix, plus _desc for descriptions. The
            // values come from the bound name and description entries, so the config decides the
            // displayed text. The final true lets a token replace an existing one.
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeHelmetJD", helmetConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeHelmetJD_desc", helmetConfig.description.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeChestJD", chestConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeChestJD_desc", chestConfig.description.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeLegsJD", legsConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeLegsJD_desc", legsConfig.description.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianCapeJD", capeConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianCapeJD_desc", capeConfig.description.Value, true);
        }
    }
}
