/*
 * Runs the plugin through the stub loader once per test and checks what it registers: its Harmony
 * id and config file, the eight config sections, the item stats, the recipes and the name tokens.
 * Each test gets a fresh instance with its own temporary folder and calls Load. Results are read
 * from the static Jotunn managers, which keep growing across tests, so the helpers look only at
 * the last four entries. Dispose removes the folder afterwards.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using Jotunn.Managers;
using Xunit;
using Plugin = BarbarianArmor.BarbarianArmor;

// The plugin's fields and the Jotunn managers are static, so the tests run one after another.
[Collection("Plugin")]
public class PluginTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps each test's config file apart, because xUnit builds a fresh
    /// instance for every test.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "BarbarianArmorTests", Guid.NewGuid().ToString());
    /// <summary>
    /// Matches the path the stub BaseUnityPlugin builds from the plugin GUID plus .cfg inside
    /// Paths.ConfigPath.
    /// </summary>
    string ConfigPath => Path.Combine(folder, "EvveNix_BarbarianArmor.cfg");

    /// <summary>
    /// Loads the plugin as the host does, with a config file of this test's own, written first
    /// when text is given.
    /// </summary>
    Plugin Load(string configText = null)
    {
        Directory.CreateDirectory(folder);
        // Written before the load because the config file is read once, in its constructor, so
        // these values are there when the plugin binds its entries.
        if (configText != null)
            File.WriteAllText(ConfigPath, configText);
        // Must be set before Chainloader.Load, since the plugin's base constructor reads it to
        // place the config file.
        Paths.ConfigPath = folder;
        return (Plugin)Chainloader.Load(typeof(Plugin));
    }

    /// <summary>
    /// Every test calls Load, which creates the folder, because Directory.Delete throws on a folder
    /// that does not exist.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    // What the latest load registered.
    static ItemDrop.ItemData.SharedData Stats(int piece) =>
        ItemManager.Instance.Items[^4..][piece].ItemPrefab.GetComponent<ItemDrop>().m_itemData.m_shared;
    /// <summary>
    /// Indexes 0 to 3 are helmet, chest, legs and cape, in the order the plugin registers them.
    /// </summary>
    static Recipe Recipe(int piece) => ItemManager.Instance.Recipes[^4..][piece].Recipe;

    [Fact]
    public void LoadSetsUpHarmonyAndConfigFile()
    {
        var plugin = Load();

        Assert.Equal("EvveNix_BarbarianArmor", plugin.harmony.Id);
        // The plugin also keeps its Config in a static field, and both must be the same object.
        Assert.Same(plugin.Config, Plugin.configFile);
        Assert.Equal(ConfigPath, plugin.Config.ConfigFilePath);
    }

    [Fact]
    public void ConfigFileHoldsEightAdminOnlySections()
    {
        var plugin = Load();

        var sections = File.ReadAllLines(ConfigPath).Where(line => line.StartsWith("[")).ToArray();
        Assert.Equal(new[] { "[0 Helmet]", "[1 Chest]", "[2 Legs]", "[3 Cape]", "[4 Helmet recipe]", "[5 Chest recipe]", "[6 Legs recipe]", "[7 Cape recipe]" }, sections);
        // Ten entries for each armor section and fifteen for each recipe section, 100 in all.
        Assert.Equal(4 * 10 + 4 * 15, plugin.Config.Entries.Count);
        // Each entry's description must carry exactly one ConfigurationManagerAttributes, and it
        // must mark the entry admin only.
        Assert.All(plugin.Config.Entries, entry =>
            Assert.True(entry.Description.Tags.OfType<ConfigurationManagerAttributes>().Single().IsAdminOnly));
    }

    [Fact]
    public void ValuesInTheFileWinAndMissingOnesAreWrittenWithDefaults()
    {
        // Only two keys are given, so every other entry must fall back to its default.
        Load("[0 Helmet]\nWeight = 9\n[7 Cape recipe]\nRecipe enabled = false\n");

        Assert.Equal(9, Stats(0).m_weight);
        Assert.False(Recipe(3).m_enabled);
        // The legs recipe is not in the text, so it keeps its default and stays enabled.
        Assert.True(Recipe(2).m_enabled);
        var text = File.ReadAllText(ConfigPath);
        Assert.Contains("Weight = 9", text);
        // Defaults that were missing from the text still reach the file, because the stub rewrites
        // it on every bind.
        Assert.Contains("Base Armor = 8", text);
        Assert.Contains("Crafting station = piece_workbench", text);
    }

    [Fact]
    public void ArmourItemsCarryTheConfiguredStats()
    {
        Load();

        Assert.Equal(new[] { "ArmorBarbarianBronzeHelmetJD", "ArmorBarbarianBronzeChestJD", "ArmorBarbarianBronzeLegsJD", "ArmorBarbarianCapeJD" },
            ItemManager.Instance.Items[^4..].Select(item => item.ItemPrefab.name));
        var chest = Stats(1);
        // Chest defaults are weight 5, armor 8 plus 2 per level, and durability 1000 plus 200 per
        // level.
        Assert.Equal((5, 8, 2, 1000, 200), (chest.m_weight, chest.m_armor, chest.m_armorPerLevel, chest.m_maxDurability, chest.m_durabilityPerLevel));
        Assert.Equal(-0.05f, chest.m_movementModifier);
        Assert.Equal(1f, chest.m_equipDuration);
        Assert.Equal(0.5f, Stats(3).m_equipDuration);
        Assert.Equal(5, Stats(3).m_maxQuality);
    }

    [Fact]
    public void RecipesAreRegisteredFromTheConfig()
    {
        Load();

        var custom = ItemManager.Instance.Recipes[^4];
        var helmet = custom.Recipe;
        Assert.True(custom.FixReference && custom.FixRequirementReferences);
        Assert.Equal("ArmorBarbarianBronzeHelmetJD_RECIPE", helmet.name);
        // Same object, since the stub GetComponent returns the ItemDrop already on the prefab.
        Assert.Same(Plugin.helmetObj.GetComponent<ItemDrop>(), helmet.m_item);
        // Stations are placeholders named Mock_ plus the configured name, left for Jotunn to
        // resolve because FixReference is set.
        Assert.Equal("Mock_forge", helmet.m_craftingStation.gameObject.name);
        Assert.Equal("Mock_forge", helmet.m_repairStation.gameObject.name);
        Assert.Equal(1, helmet.m_minStationLevel);
        Assert.True(helmet.m_enabled);
        // Each tuple is item name, amount, extra per level and recover, in requirement slot order.
        Assert.Equal(new[] { ("Mock_Bronze", 5, 3, true), ("Mock_DeerHide", 2, 0, true) },
            helmet.m_resources.Select(r => (r.m_resItem.gameObject.name, r.m_amount, r.m_amountPerLevel, r.m_recover)));
        Assert.Equal("Mock_piece_workbench", Recipe(3).m_craftingStation.gameObject.name);
    }

    [Fact]
    public void RecipeSkipsBlankSlotsTrimsNamesAndKeepsSlotOrder()
    {
        Load();
        var config = Plugin.chestRecipeCfg;
        // The spaces must be trimmed before the Mock_ prefix is added, giving Mock_forge.
        config.station.Value = " forge ";
        // A blank slot must be dropped rather than turned into a requirement.
        config.req1.item.Value = "  ";
        config.req2.item.Value = " DeerHide ";
        config.req3.item.Value = "Flint";
        config.req3.amount.Value = 4;
        config.req3.amountPerLevel.Value = 1;

        // GetRecipe is called directly, so it reads the edited values without a reload.
        var recipe = config.GetRecipe(Plugin.chestObj.GetComponent<ItemDrop>());

        Assert.Equal("Mock_forge", recipe.m_craftingStation.gameObject.name);
        // DeerHide keeps that slot's default amount of 2 and per-level amount of 0, and slot 2
        // stays ahead of slot 3.
        Assert.Equal(new[] { ("Mock_DeerHide", 2, 0), ("Mock_Flint", 4, 1) },
            recipe.m_resources.Select(r => (r.m_resItem.gameObject.name, r.m_amount, r.m_amountPerLevel)));
    }

    [Fact]
    public void NameTokensReplaceExistingOnes()
    {
        // Seeds an existing token so that the plugin has to pass forceReplace, because without it
        // the stub keeps the old text.
        LocalizationManager.Instance.Tokens["$ArmorBarbarianCapeJD"] = "old";

        Load("[3 Cape]\nName = Wolf cape\n");

        var tokens = LocalizationManager.Instance.Tokens;
        Assert.Equal("Wolf cape", tokens["$ArmorBarbarianCapeJD"]);
        Assert.Equal("Thick but short cape made of fur. Covers your back when your drunk raidmates can't.", tokens["$ArmorBarbarianCapeJD_desc"]);
        Assert.Equal("Barbarian's helmet", tokens["$ArmorBarbarianBronzeHelmetJD"]);
        // A name and a description for each of the four pieces. The dictionary keeps one value per
        // key, so loads in earlier tests do not raise the count.
        Assert.Equal(8, tokens.Keys.Count(key => key.StartsWith("$ArmorBarbarian")));
    }
}
