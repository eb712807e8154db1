/*
 * Describes shop entries and keeps the equipped hat and skin in PlayerPrefs. Two static arrays
 * list every hat and skin, and Menu.SetShopList builds one shop item per entry. It uses Name as
 * the GameObject name, Icon as the sprite name, and Description for the text shown. Icon also
 * forms the ownership key in ShopItem and is the value saved when equipping, so each icon must be
 * unique and stay unchanged for saved data to match.
 */
using UnityEngine;

public class ShopItemData
{
    /// <summary>
    /// Chooses which equipped slot Menu.Equip writes; entries in Skins leave it false.
    /// </summary>
    public bool IsHats;
    public string Name;
    public string Description;
    public string Icon;

    /// <summary>
    /// Icon of the equipped hat, or an empty string when none has been equipped. The setter does
    /// not call PlayerPrefs.Save.
    /// </summary>
    public static string HatsEquiped
    {
        get { return PlayerPrefs.GetString("EquipHats", string.Empty); }
        set { PlayerPrefs.SetString("EquipHats", value); }
    }

    /// <summary>
    /// Icon of the equipped skin; it defaults to the first skin, the same icon ShopItem always
    /// treats as owned.
    /// </summary>
    public static string SkinEquiped
    {
        get { return PlayerPrefs.GetString("EquipSkin", "_Icons_Skins_01"); }
        set { PlayerPrefs.SetString("EquipSkin", value); }
    }

    /// <summary>
    /// Static and shared: the same instances feed every shop list, so changing a field here changes
    /// it for all items built from it. The first entry is the one centered when the tab opens.
    /// </summary>
    public static ShopItemData[] Hats = new[]
    {
        new ShopItemData
        {
            // Every hat sets IsHats to true, so equipping it writes HatsEquiped.
            IsHats = true,
            Icon = "_Icons_Hats_01",
            Name = "Winter hat",
            Description = "Your hero is freezing, give him a warm hat! Make him happy."
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_02",
            Name = "Cowboy hat",
            Description = "Have you ever dreamed to be a real cowboy? Get this hat and feel yourself like a texas guy."
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_03",
            Name = "Baseball cap",
            Description = "have you ever played baseball? Try to play it here! Just get it and feel like playing baseball."
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_04",
            Name = "Pirate hat",
            Description = "fell yourself like a Jack Sparrow, or any other pirate! Get your find your gold chest!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_05",
            Name = "Army hat",
            Description = "Fell yourself like a real army hero. Wear this hat and you will look like Rambo with hat."
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_06",
            Name = "Santa hat",
            Description = "Ho-ho-ho, get this hat and you may get an opportunity to work as Santa. Make children happy!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_07",
            Name = "Rasta hat",
            Description = "Weed? Bob Marley? I know you love it! Get it (the stash of weed is in the hat)"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_08",
            Name = "Nerd hat",
            Description = "You are a real nerd - get this hat and feel extra smart!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_09",
            Name = "Work helmet",
            Description = "Do you like to work in mines? At construction site? Get it and protect your head!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_10",
            Name = "Gentleman's hat",
            Description = "Get this hat and the rest you need is a smoking. Get it and no one will ever know that you've escaped the jail!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_11",
            Name = "Rabbit ears",
            Description = "Have you ever dreamed to be sexy like a playboy girl? Wear this ears  and all the guards are yours!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_12",
            Name = "Cap with bubo",
            Description = "Play snowballs with guards! Make a snowman or whatever you like!"
        },
        new ShopItemData
        {
            IsHats = true,
            Icon = "_Icons_Hats_13",
            Name = "SWAT helmet",
            Description = "Feel yourself like a SWAT hero, no one will even notice the difference. Get this super-duper armor."
        }
    };

    /// <summary>
    /// Six skins; the first is owned from the start and is the default equipped skin.
    /// </summary>
    public static ShopItemData[] Skins = new[]
    {
        new ShopItemData
        {
            // This icon must match the one checked in ShopItem.IsPurshased and the SkinEquiped
            // default.
            Icon = "_Icons_Skins_01",
            Name = "Prisoner skin",
            Description = "Your first suite. It suits you well!"
        },
        new ShopItemData
        {
            Icon = "_Icons_Skins_02",
            Name = "Old prisoner suite",
            Description = "the new old prisoner's suit - old guys will like it!"
        },
        new ShopItemData
        {
            Icon = "_Icons_Skins_03",
            Name = "Military suite",
            Description = "defend you country, be a hero, protect civilians!"
        },
        new ShopItemData
        {
            Icon = "_Icons_Skins_04",
            Name = "White collar",
            Description = "Jail is not yours! You should be in office."
        },
        new ShopItemData
        {
            Icon = "_Icons_Skins_05",
            Name = "Zombie skin",
            Description = "you were bitten by a chief guard! Now you are zombie!"
        },
        new ShopItemData
        {
            Icon = "_Icons_Skins_06",
            Name = "Die hard",
            Description = "feel yourself tough. No one can beat you! You are better than Chuck Norris!"
        },
    };
} 
