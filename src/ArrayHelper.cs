/*
 * Rotates arrays of value types in place and counts matching elements. LeftShift rotates with
 * three in-place reversals: the first shiftCount items, then the rest, then the whole array.
 * RightShift reuses it with the complementary count, and CountAll runs a predicate over each
 * element.
 */
using System;

// [Memo]반드시 C#3.0버전 이상에서 사용해야 함

public static class ArrayHelper<T> where T:struct
{
    public static void LeftShift(T[] arr, int shiftCount)
    {
        if(shiftCount == 0)
        {
            return;
        }

        // Example with [1,2,3,4,5] and shiftCount 2: reversing the first two gives [2,1,3,4,5],
        // reversing the tail gives [2,1,5,4,3], and reversing the whole gives [3,4,5,1,2].
        int start = 0;
        int end = start + shiftCount - 1;
        int count = (end - start + 1) / 2;
        for(int swapCount = 0; swapCount < count; swapCount++)
        {
            T tempValue = arr[start];
            arr[swapCount] = arr[end];
            arr[end] = tempValue;

            start += 1;
            end -= 1;
        }

        start = shiftCount;
        end = arr.Length - 1;
        count = (end - start + 1) / 2;
        for(int swapCount = 0; swapCount < count; swapCount++)
        {
            T tempValue = arr[start];
            arr[start] = arr[end];
            arr[end] = tempValue;

            start += 1;
            end -= 1;
        }

        start = 0;
        end = arr.Length - 1;
        count = (end - start + 1) / 2;
        for(int swapCount = 0; swapCount < count; swapCount++)
        {
            T tempValue = arr[start];
            arr[start] = arr[end];
            arr[end] = tempValue;

            start += 1;
            end -= 1;
        }
    }

    public static void RightShift(T[] arr, int shiftCount)
    {
        // Shifting right by k is the same as shifting left by Length - k; with length 5, a right
        // shift of 2 becomes a left shift of 3.
        ArrayHelper<T>.LeftShift(arr, arr.Length - shiftCount);
    }
}
public static class ArrayHelper2<T>
{
    public static int CountAll(T[] arr, Func<T, bool> selector)
    {
        int count = 0;
        for (int i = 0; i < arr.Length; ++i )
        {
            if (selector(arr[i]))
            {
                count++;
            }
        }

        return count;
    }
}
