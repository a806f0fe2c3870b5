/*
 * Extension methods that build live read-only views over blocking observable collections and take
 * locked array snapshots of them. Copy and CopyTransform hold the collection's lock while they
 * build an array. Unique, Wrap and Flatten each build a derived collection over the source and
 * return it through AsReadOnly. Flatten with a selector chains Wrap into the single-argument
 * Flatten. Hook subscribes callbacks to the source's change events and returns that same source.
 */
namespace GarsaLix.Linq {
using System;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;
using System.Linq;

using GarsaLix.Collections;

[Pure]
public static class NotifyingEnumerable {
  [Pure]
  public static R[] CopyTransform<T, R>(this BlockingReadOnlyObservableCollection<T> list, Func<T, R> transform) {
    Contract.Requires(list != null, "list != null");
    Contract.Requires<ArgumentNullException>(transform != null, "transform");

    R[] copied;
    // Select is lazy, so ToArray must run inside the using block, or the items would be read after
    // the lock is released. The transform runs once per item while the lock is still held.
    using (list.GetLock()) {
      copied = list.Select(transform).ToArray();
    }
    return copied;
  }

  [Pure]
  public static T[] Copy<T>(this BlockingReadOnlyObservableCollection<T> list) {
    Contract.Requires(list != null, "list != null");

    T[] copied;
    // The array is a separate snapshot, so changes made to the collection after the lock is
    // released do not appear in it.
    using (list.GetLock()) {
      copied = list.ToArray();
    }
    return copied;
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<T> Unique<T>(this BlockingObservableCollection<T> list) {
    // Converts to a read-only view first so both overloads build the unique collection the same
    // way.
    return Unique(list.AsReadOnly());
  }
  [Pure]
  public static BlockingReadOnlyObservableCollection<T> Unique<T>(this BlockingReadOnlyObservableCollection<T> list) {
    return new UniqueObservableCollection<T>(list).AsReadOnly();
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<T> AsReadOnly<T>(this BlockingObservableCollection<T> list) {
    Contract.Requires<ArgumentNullException>(list != null, "list");

    var rolist = new BlockingReadOnlyObservableCollection<T>(list);
    return rolist;
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<R> Wrap<T, R>(this BlockingReadOnlyObservableCollection<T> source, Func<T, R> wrapper) {
    Contract.Requires<ArgumentNullException>(source != null, "source");
    Contract.Requires<ArgumentNullException>(wrapper != null, "wrapper");

    var wrapped = new WrappingCollection<T, R>(source, wrapper, null).AsReadOnly();
    return wrapped;
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<R> Wrap<T, R>(this BlockingReadOnlyObservableCollection<T> source, Func<T, R> wrapper, Action<R> detach) {
    Contract.Requires<ArgumentNullException>(source != null, "source");
    Contract.Requires<ArgumentNullException>(wrapper != null, "wrapper");

    var wrapped = new WrappingCollection<T, R>(source, wrapper, detach).AsReadOnly();
    return wrapped;
  }

  [Pure]
  [Obsolete("Not yet implemented", true)]
  public static BlockingReadOnlyObservableCollection<TSource> Filter<TSource>(BlockingReadOnlyObservableCollection<TSource> source, Func<TSource, bool> predicate) {
    return new FilterCollection<TSource>(source, predicate).AsReadOnly();
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<T> Flatten<T>(this BlockingReadOnlyObservableCollection<BlockingReadOnlyObservableCollection<T>> source) {
    Contract.Requires<ArgumentNullException>(source != null, "source");

    var flattened = new FlattenedCollection<T>(source).AsReadOnly();
    return flattened;
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<R> Flatten<T, R>(this BlockingReadOnlyObservableCollection<T> source, Func<T, BlockingReadOnlyObservableCollection<R>> selector) {
    Contract.Requires<ArgumentNullException>(source != null, "source");
    Contract.Requires<ArgumentNullException>(selector != null, "selector");

    // Each source item is mapped to its inner collection. The resulting collection of collections
    // then goes to the single-argument Flatten.
    var wrapped = source.Wrap(selector);
    var flattened = wrapped.Flatten();
    return flattened;
  }

  [Pure]
  public static BlockingReadOnlyObservableCollection<T> Hook<T>(this BlockingReadOnlyObservableCollection<T> source, Action<T> attach, Action<T> detach) {
    Contract.Requires(source != null, "source != null");
    Contract.Requires(attach != null, "attach != null");
    Contract.Requires(detach != null, "detach != null");

    // Items already in source before this call raise no event, so they are never passed to attach.
    // Only items in later change events are.
    INotifyCollectionChanged itemSource = source;
    if (itemSource != null) {
      // The handler is never removed, so attach and detach stay subscribed for as long as the
      // source raises events. In a Replace event, detach runs on the old items before attach runs
      // on the new ones.
      NotifyCollectionChangedEventHandler updateCollection =
        delegate(object s, NotifyCollectionChangedEventArgs e) {
          if (e.OldItems != null && detach != null) {
            foreach (T oldItem in e.OldItems) {
              detach(oldItem);
            }
          }
          if (e.NewItems != null && attach != null) {
            foreach (T newItem in e.NewItems) {
              attach(newItem);
            }
          }
        };
      itemSource.CollectionChanged += updateCollection;
    }
    return source;
  }
}
}
