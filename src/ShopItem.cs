/*
 * Shop entry component holding its ShopItemData; ownership is stored in PlayerPrefs under
 * "ShopItem" plus the icon name.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public ShopItemData Data;

    public bool IsPurshased
    {
        get
        {
            // The starting skin counts as owned without any stored key.
            if (Data.Icon == "_Icons_Skins_01")
            {
                return true;
            }
            else
            {
                return PlayerPrefs.GetInt("ShopItem" + Data.Icon, 0) > 0;
            }
        }
        // Only true is written, and it is saved at once; assigning false changes nothing.
        set
        {
            if (value == true)
            {
                PlayerPrefs.SetInt("ShopItem" + Data.Icon, 1);
                PlayerPrefs.Save();
            }
        }
    }
}
