using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Helpers
{
    public static T PickRandom<T>(this IEnumerable<T> source)
    {
        List<T> list = source.ToList();
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Count distinct elements in random order, or all of them if the source is smaller.
    /// </summary>
    public static IEnumerable<T> PickRandom<T>(IEnumerable<T> source, int count)
    {
        List<T> list = source.ToList();
        List<T> picked = new List<T>();
        while (picked.Count < count && list.Count > 0)
        {
            int index = Random.Range(0, list.Count);
            picked.Add(list[index]);
            list.RemoveAt(index);
        }
        return picked;
    }

    public static void ChangeSoundButtonState(UIButton button, bool state)
    {
        button.normalSprite = state ? "sound_on" : "sound_off";
    }
}
