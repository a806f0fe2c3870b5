/*
 * Shuffles sequences by sorting them on random keys, drawn from a per-thread Random unless the
 * caller passes one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;

namespace GarsaLix.Linq
{
  public static class RandomExtensions
  {
    /// <summary>
    /// Each thread gets its own instance, created on first access, because a field initializer
    /// would run only on the first thread.
    /// </summary>
    [ThreadStatic]
    static Random _random;
    public static Random Random
    {
      get
      {
        if (_random == null)
          _random = new Random();
        return _random;
      }
    }

    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
    {
      Contract.Requires<ArgumentNullException>(source != null, "source != null");
      return source.Shuffle<T>(Random);
    }

    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, Random rand)
    {
      Contract.Requires<ArgumentNullException>(source != null, "source != null");
      Contract.Requires<ArgumentNullException>(rand != null, "rand != null");
      // OrderBy is deferred: keys are drawn when the result is enumerated, one per element, so
      // each enumeration gives a new order.
      return source.OrderBy(o => rand.Next());
    }
  }
}
