/*
 * Extension methods that find repeated matches, smooth and summarise numeric sequences, pick the
 * element with the largest or smallest key, list k-element subsets and pad a sequence with copies
 * of its ends. Most take a selector that maps each element to a number. Several enumerate the
 * source more than once or index it with ElementAt, so a list or array is the cheapest input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Common;

public static class StringExtensions
{
    public static IEnumerable<int> AllIndexesOf(this string str, string searchstring)
    {
        int minIndex = str.IndexOf(searchstring);
        while (minIndex != -1)
        {
            yield return minIndex;
            // Searching resumes after each match, so matches never overlap: 'aaaa' searched for
            // 'aa' yields 0 and 2.
            minIndex = str.IndexOf(searchstring, minIndex + searchstring.Length);
        }
    }
}

public static class IEnumerableExtensions
{
    public static IEnumerable<float> MovingAverage<TSource>(this IEnumerable<TSource> source,
    Func<TSource, float> selector, int kernelLength)
    {

        // Because this is an iterator, these checks run only when enumeration begins, not at the
        // call.
        if (source == null) throw new ArgumentNullException();
        if (selector == null) throw new ArgumentNullException();

        var N = source.Count();
        int hkernel = kernelLength / 2;
        // The kernel length is forced odd so that each window is centred on its output: 4 becomes
        // 5, with hkernel 2.
        kernelLength = 2 * hkernel + 1;

        float sum = 0;
        // The first window covers elements 0 to kernelLength-1; the source must hold at least
        // kernelLength elements, or ElementAt throws.
        for (int i = 0; i < kernelLength; i++)
            sum += selector(source.ElementAt(i));

        for (int i = 0; i < N; ++i){
            
            // The window slides only while both of its ends stay inside the source; near the edges
            // the average of the first or last full window is repeated. Example: 1..5 with kernel
            // 3 yields 2, 2, 3, 4, 4.
            if(i > hkernel && i < N - hkernel)
            {
                sum -= selector(source.ElementAt(i - hkernel - 1));
                sum += selector(source.ElementAt(i + hkernel));
            }
            yield return sum / kernelLength;

        }
    }

    public static float Median<TSource>(this IEnumerable<TSource> source,
       Func<TSource, float> selector)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        if (selector == null)
        {
            throw new ArgumentNullException();
        }

        // Sorts the selected values; for an even count the two middle values are averaged, so {4,
        // 1, 3, 2} gives 2.5. An empty source gives NaN.
        var myList = source.OrderBy<TSource, float>(selector).Select<TSource, float>(selector).ToList();

        var mid = myList.Count() / 2;


        return  myList.Count() == 0 ? float.NaN : myList.Count() % 2 == 0 ?
            (myList[mid - 1] + myList[mid]) / 2 : myList[mid];
    }

    public static double Median<TSource>(this IEnumerable<TSource> source,
       Func<TSource, double> selector)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        if (selector == null)
        {
            throw new ArgumentNullException();
        }

        var myList = source.OrderBy<TSource,double>(selector).Select<TSource, double>(selector).ToList();

        var mid = myList.Count() / 2;
        // Unlike the float overload, an empty source gives mid 0 and an index of -1, which throws.
        return myList.Count() % 2 == 0 ? (myList[mid - 1] + myList[mid]) / 2 : myList[mid];
    }

    public static double Median<TSource>(this IEnumerable<TSource> source,
   Func<TSource, int> selector)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        if (selector == null)
        {
            throw new ArgumentNullException();
        }

        var myList = source.OrderBy<TSource, int>(selector).Select<TSource, int>(selector).ToList();

        var mid = myList.Count() / 2;
        // Dividing by 2d keeps the half for even counts: {1, 2} gives 1.5.
        return myList.Count() % 2 == 0 ? (myList[mid - 1] + myList[mid]) / 2d : myList[mid];
    }

    public static float RMSE<TSource>(this IEnumerable<TSource> source,
       Func<TSource, float> selector)
    {
        // Takes the root of the mean square; an empty source makes Average throw.
        return (float)Math.Sqrt(source.Select<TSource, float>(selector).Average(s => s * s));
    }

    public static double RMSE<TSource>(this IEnumerable<TSource> source,
       Func<TSource, double> selector)
    {
        return Math.Sqrt(source.Select<TSource, double>(selector).Average(s => s * s));
    }

    public static float StdDev<TSource>(this IEnumerable<TSource> source,
       Func<TSource, float> selector)
    {
        // Population standard deviation as mean square minus squared mean: {1, 3} gives 5 - 4 = 1,
        // so the result is 1. The source is enumerated twice.
        return (float)Math.Sqrt(Math.Pow(RMSE(source,selector), 2) - Math.Pow(source.Average(selector), 2));
    }

    public static double StdDev<TSource>(this IEnumerable<TSource> source,
       Func<TSource, double> selector)
    {
        return Math.Sqrt(Math.Pow(RMSE(source, selector), 2) - Math.Pow(source.Average(selector), 2));
    }

    /// <summary>
    /// Returns all indices of a given element
    /// </summary>
    /// <typeparam name="T"> types that can be evaluatied for equality </typeparam>
    /// <param name="list">Any indexable list</param>
    /// <param name="searchobj">Object to search the list for</param>
    /// <returns>Enumerator of all indices in <paramref name="list" /> that contain the <paramref name="searchobj"/> item</returns>

    // if your class is a class and not a struct, then you need to implement IEquatible in the cast that 
    //the equals is not reference equality (which always fails even if they are identical)
    public static IEnumerable<int> AllIndexesOf<T>(this IEnumerable<T> list, T searchobj)
    {
        var ptr = 0;
        // Count and ElementAt walk a non-list source again on every step; Equals is called on the
        // element, so a null element throws.
        while (ptr < list.Count())
            if (list.ElementAt(ptr).Equals(searchobj))
                yield return ptr++;
            else
                ptr++;
    }

    public static T ArgMax<T, K>(this IEnumerable<T> source,
    Func<T, K> map, IComparer<K> comparer = null)
    {
        // Catch null source
        if (source == null)
            throw new ArgumentNullException("source");
        if (map == null)
            throw new ArgumentNullException("map");

        // Initialize
        T maxkey = default(T);
        K maxval = default(K);
        // hit stays true until the first element is seen, so that element is always taken whatever
        // default(K) is. After that, only a strictly greater key replaces it, so the first of
        // several tied maxima is kept.
        bool hit = true;

        // Choose a comparer
        if (comparer == null)
            comparer = Comparer<K>.Default;

        // Iterate input
        foreach (T key in source)
        {
            K val = map(key);
            if (hit || comparer.Compare(val, maxval) > 0)
            {
                hit = false;
                maxval = val;
                maxkey = key;
            }
        }
        if (!hit)
            return maxkey;
        throw new ArgumentException("Can't compute ArgMax on empty sequence.", "source");
    }

    public static T ArgMin<T, K>(this IEnumerable<T> source,
       Func<T, K> map, IComparer<K> comparer = null)
    {
        // Catch null source
        if (source == null)
            throw new ArgumentNullException("source");
        if (map == null)
            throw new ArgumentNullException("map");

        // Initialize
        T minkey = default(T);
        K minval = default(K);
        // Mirrors ArgMax: the first element seeds the result, and only a strictly smaller key
        // replaces it.
        bool hit = true;

        // Choose a comparer
        if (comparer == null)
            comparer = Comparer<K>.Default;

        // Iterate input
        foreach (T key in source)
        {
            K val = map(key);
            if (hit || comparer.Compare(val, minval) < 0)
            {
                hit = false;
                minval = val;
                minkey = key;
            }
        }
        if (!hit)
            return minkey;
        throw new ArgumentException("Can't compute ArgMin on empty sequence.", "source");
    }

    /// <summary>
    /// An enumerator for generatig all unique subsets of <paramref name="k"/> elements in <paramref name="elements"/>
    /// </summary>
    /// <typeparam name="T">Any type</typeparam>
    /// <param name="elements">An IEnumerable list</param>
    /// <param name="k">The desired length of the subset</param>
    /// <returns><see cref="IEnumerable{IEnumerable{T}}"/></returns>
    public static IEnumerable<IEnumerable<T>> DifferentCombinations<T>(this IEnumerable<T> elements, int k)
    {
        // Each element at index i is joined with every (k-1)-subset of the elements after it, so
        // order is kept and no subset repeats: {a, b, c} with k = 2 gives ab, ac, bc. If k exceeds
        // the count, nothing is produced.
        return k == 0 ? new[] { new T[0] } :
          elements.SelectMany((e, i) =>
            elements.Skip(i + 1).DifferentCombinations(k - 1).Select(c => (new[] { e }).Concat(c)));
    }

    public static IEnumerable<TSource> Pad<TSource>(this IEnumerable<TSource> source, int padding = 1)
    {
        // Repeats the first and last elements padding times: {1, 2, 3} with padding 2 gives 1, 1,
        // 1, 2, 3, 3, 3. An empty source makes First throw once enumeration starts.
        for (int i = 0; i < padding; i++)
            yield return source.First();
        foreach (var item in source)
            yield return item;
        for (int i = 0; i < padding; i++)
            yield return source.Last();
    }
}
