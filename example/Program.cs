// Does the host's part: loads the plugin as BepInEx and Unity would, then prints what reached
// the game through Jotunn.
using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using Jotunn.Managers;

// The plugin's base constructor reads this to place its config file, so it is set before Load, and
// the file lands under BepInEx/config in the current folder.
Paths.ConfigPath = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
// Load runs Awake and then Start, where the plugin registers the items, recipes and tokens that
// the managers below report.
var plugin = Chainloader.Load(typeof(BarbarianArmor.BarbarianArmor));
Console.WriteLine("Config file: " + plugin.Config.ConfigFilePath);

Console.WriteLine("Items:");
foreach (var item in ItemManager.Instance.Items)
{
    // GetComponent returns the ItemDrop the plugin already filled, not a new one.
    var stats = item.ItemPrefab.GetComponent<ItemDrop>().m_itemData.m_shared;
    Console.WriteLine($"  {item.ItemPrefab.name}: weight {stats.m_weight}, armor {stats.m_armor} (+{stats.m_armorPerLevel}), " +
        $"durability {stats.m_maxDurability} (+{stats.m_durabilityPerLevel}), movement {stats.m_movementModifier}, " +
        $"equip time {stats.m_equipDuration}, max quality {stats.m_maxQuality}");
}

Console.WriteLine("Recipes:");
foreach (var custom in ItemManager.Instance.Recipes)
{
    var recipe = custom.Recipe;
    // Station names print as Mock_ plus a name, since recipes point at placeholders that the
    // fix-reference flags ask Jotunn to swap.
    Console.WriteLine($"  {recipe.name}: crafted at {recipe.m_craftingStation.gameObject.name}, repaired at {recipe.m_repairStation.gameObject.name}, " +
        $"station level {recipe.m_minStationLevel}, enabled {recipe.m_enabled}, " +
        $"fix reference {custom.FixReference}, fix requirement references {custom.FixRequirementReferences}");
    // Each requirement prints its item, its amount and its extra amount per level.
    foreach (var requirement in recipe.m_resources)
        Console.WriteLine($"    {requirement.m_resItem.gameObject.name} {requirement.m_amount} (+{requirement.m_amountPerLevel})");
}

Console.WriteLine("Tokens:");
foreach (var token in LocalizationManager.Instance.Tokens)
    Console.WriteLine($"  {token.Key} = {token.Value}");
