// Stand-in for the Jotunn modding library: the entities the plugin builds and two managers that
// keep what was registered, so the host and the tests can read it back.
using System.Collections.Generic;
using Jotunn.Entities;
using UnityEngine;

/// <summary>
/// Tags a config entry for the in-game configuration manager.
/// </summary>
public class ConfigurationManagerAttributes
{
    public bool? IsAdminOnly;
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public GameObject ItemPrefab { get; }

        public CustomItem(GameObject itemPrefab, bool fixReference) => ItemPrefab = itemPrefab;
    }

    public class CustomRecipe
    {
        public Recipe Recipe { get; }
        public bool FixReference { get; }
        public bool FixRequirementReferences { get; }

        public CustomRecipe(Recipe recipe, bool fixReference, bool fixRequirementReferences)
        {
            Recipe = recipe;
            FixReference = fixReference;
            FixRequirementReferences = fixRequirementReferences;
        }
    }

    /// <summary>
    /// A placeholder for a game prefab that is not loaded yet: a T on a GameObject named with
    /// this prefix and the prefab's name, for a fix-reference pass to swap for the real one.
    /// </summary>
    public static class Mock<T> where T : Component, new()
    {
        public static T Create(string name) => new GameObject { name = "Mock_" + name }.GetComponent<T>();
    }

    public static class MockRequirement
    {
        public static Piece.Requirement Create(string name, int amount, bool recover) =>
            new Piece.Requirement { m_resItem = Mock<ItemDrop>.Create(name), m_amount = amount, m_recover = recover };
    }
}

namespace Jotunn.Managers
{
    public class ItemManager
    {
        public static ItemManager Instance { get; } = new ItemManager();
        public List<CustomItem> Items { get; } = new List<CustomItem>();
        public List<CustomRecipe> Recipes { get; } = new List<CustomRecipe>();

        public void AddItem(CustomItem item) => Items.Add(item);
        public void AddRecipe(CustomRecipe recipe) => Recipes.Add(recipe);
    }

    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new LocalizationManager();
        public Dictionary<string, string> Tokens { get; } = new Dictionary<string, string>();

        /// <summary>
        /// A token already there keeps its text unless forceReplace is set.
        /// </summary>
        public void AddToken(string token, string value, bool forceReplace)
        {
            if (forceReplace || !Tokens.ContainsKey(token))
                Tokens[token] = value;
        }
    }
}
