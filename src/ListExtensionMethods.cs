/*
 * Helpers to pick a random list element and to remove and return an element by index.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensionMethods 
{
	public static T GetRandom<T>(this List<T> list)
	{
        // The int overload of Range excludes its maximum, so the index falls in 0 to Count-1.
        return list[Random.Range(0, list.Count)];
	}


    public static T GetAndRemove<T>(this IList<T> list, int index)
    {
        T result = list[index];
        list.RemoveAt(index);
        return result;
    }
}
