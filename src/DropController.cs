/*
 * Chooses and spawns the item a killed enemy leaves behind. TriggerDrop asks GetItemBySpawnChance
 * for a weapon. That method filters every Weapon enum value through IsDropable and, after the
 * first drop, through an independent percentage roll per item. The chosen item is loaded from
 * Resources under Drops/ and instantiated. The isFirstDrop flag is shared state: until one item
 * has actually spawned, Health and Grenade are excluded, no rolls are made, and any allowed weapon
 * may be picked.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
public class DropController : MonoBehaviourSingleton<DropController>
{
    /// <summary>
    /// Percent chance per item for the per-item roll, also used to rank candidates, where a lower
    /// number counts as rarer and wins. Every enum value other than None and Plank must be a key
    /// here, or the lookup throws.
    /// </summary>
    private Dictionary<Weapon, int> weaponsDropChances = new Dictionary<Weapon, int> { { Weapon.Pipe, 30 }, { Weapon.Gun, 35 },{ Weapon.Revolver, 25 }, { Weapon.Shotgun, 15 }, { Weapon.TacticalShotgun, 15 }, { Weapon.Uzi, 20 }, { Weapon.Rifle, 20 }, { Weapon.Machinegun, 10 }, { Weapon.Health, 10 }, { Weapon.Grenade, 5 } };
    /// <summary>
    /// Weapons each enemy type may drop; Health and Grenade are allowed for all types through
    /// IsDropable. The enemy passed to TriggerDrop must be a key here.
    /// </summary>
    private Dictionary<EnemyType, List<Weapon>> possibleDefaultDrops = new Dictionary<EnemyType, List<Weapon>> { 
        { EnemyType.Bomber, new List<Weapon>{ Weapon.Pipe, Weapon.Revolver} }, { EnemyType.Grenadier, new List<Weapon>{ Weapon.Pipe, Weapon.Gun, Weapon.Revolver} }, 
        { EnemyType.ButtonHusk, new List<Weapon>{ Weapon.Gun, Weapon.Uzi, Weapon.Shotgun, Weapon.Revolver} }, { EnemyType.Cowboy, new List<Weapon>{ Weapon.Gun, Weapon.Uzi, Weapon.TacticalShotgun, Weapon.Rifle} },
        { EnemyType.Marksman, new List<Weapon>{ Weapon.Gun, Weapon.Uzi, Weapon.Rifle, Weapon.Shotgun, Weapon.TacticalShotgun} }, { EnemyType.Runner, new List<Weapon>{ Weapon.Gun, Weapon.Rifle, Weapon.Shotgun, Weapon.TacticalShotgun, Weapon.Machinegun} },
        { EnemyType.Sniper, new List<Weapon>{ Weapon.Rifle, Weapon.Shotgun, Weapon.TacticalShotgun, Weapon.Machinegun} }
    };
    [SerializeField]
    private bool isFirstDrop = true;

    private Weapon GetItemBySpawnChance(EnemyType enemy)
    {
        List<Weapon> possibleDrops = new List<Weapon>();
        foreach (Weapon item in Enum.GetValues(typeof(Weapon)))
        {
            if (item == Weapon.None || item == Weapon.Plank) continue;

            if (isFirstDrop && item == Weapon.Health || isFirstDrop && item == Weapon.Grenade) continue;

            if (!IsDropable(enemy, item)) continue;

            if (isFirstDrop)
            {
                possibleDrops.Add(item);
                continue;
            }
            
            // Range(0, 100) gives 0..99, so a chance of 30 passes on 30 values out of 100.
            int _randomDrop = UnityEngine.Random.Range(0, 100);
            if (_randomDrop < weaponsDropChances[item])
            {
                possibleDrops.Add(item);
            }
        }

        Weapon dropWeapon = Weapon.None;
        if (possibleDrops.Count == 0)
        {
            dropWeapon = Weapon.None;
        }
        else if (possibleDrops.Count == 1)
        {
            dropWeapon = possibleDrops[0];
        }
        else
        {
         
            // With several candidates, find the smallest chance among them. Example: rolls pass
            // Gun (35), Rifle (20) and Health (10), so lowestChance is 10 and Health is returned.
            // Shotgun and TacticalShotgun share 15, so a tie between them is left to PickRandom.
            int lowestChance = weaponsDropChances[possibleDrops[0]];
            for(int i = 0; i < possibleDrops.Count; i++)
            {
                if (weaponsDropChances[possibleDrops[i]] < lowestChance)
                {
                    lowestChance = weaponsDropChances[possibleDrops[i]];
                }
            }
            // The first drop ignores this ranking and picks among all allowed weapons.
            if (isFirstDrop)
            {
                dropWeapon = possibleDrops.PickRandom();
            }
            else
            {
                dropWeapon = possibleDrops.Where(x => weaponsDropChances[x] == lowestChance).PickRandom();
            }
            
        }
        return dropWeapon;
    }

    public void TriggerDrop(Vector3 position, EnemyType enemy)
    {
        Weapon dropWeapon = GetItemBySpawnChance(enemy);
        if (dropWeapon == Weapon.None || dropWeapon == Weapon.Plank) return;
        string resource = "Drops/" + dropWeapon.ToString();
        Instantiate(Resources.Load(resource), position, Quaternion.identity);
        // Cleared only after something was spawned, so enemies that drop nothing keep the
        // first-drop rules in force.
        isFirstDrop = false;
    }

    private bool IsDropable(EnemyType enemy, Weapon weapon)
    {
        if (weapon == Weapon.Health || weapon == Weapon.Grenade) return true;

        return possibleDefaultDrops[enemy].Contains(weapon);
    }

    public void DropKey(Vector3 position)
    {
        Instantiate(Resources.Load("Env/Key"), position, Quaternion.Euler(0, 0, -90));
    }
}
