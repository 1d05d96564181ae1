/*
 * Array helpers: random pick, index wrapping and fill.
 */
using UnityEngine;

public static class ArrayExtensions
{
    public static T RandomPick<T>(this T[] aArray)
    {
        return aArray[Random.Range(0, aArray.Length)];
    }

    public static int RepeatIndex<T>(this T[] aArray, int aIndex)
    {
        int arrayLength = aArray.Length;
        // C# % keeps the dividend's sign, so index -1 on length 5 gives -1, and adding the length
        // yields 4.
        int result = aIndex % arrayLength;

        if (result < 0)
        {
            result += arrayLength;
        }

        return result;
    }

    public static void Fill<T>(this T[] aArray, T aValue)
    {
        for (int i = 0, count = aArray.Length; i < count; i++)
        {
            aArray[i] = aValue;
        }
    }
}
