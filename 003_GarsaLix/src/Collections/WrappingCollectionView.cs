/*
 * Presents an existing collection view as a separate object by forwarding every property and
 * method to the wrapped view and re-raising its three events with this wrapper as sender. The
 * constructor subscribes to the source's CollectionChanged, CurrentChanged and CurrentChanging,
 * and each handler calls the matching protected On method, which invokes this class's own event.
 * Current position, filter, sorting, grouping and culture all live in the source, so a change made
 * through the wrapper or directly on the source is seen by both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.ComponentModel;

namespace GarsaLix.Collections
{
  public class WrappingCollectionView: ICollectionView
  {
    /// <summary>
    /// The wrapped view; this class keeps none of the view state itself, so every getter reads the
    /// source at the moment it is called.
    /// </summary>
    private ICollectionView _source;
    private IEnumerable _sourceCollection;
    public WrappingCollectionView(ICollectionView source, IEnumerable sourceCollection)
    {
      _source = source;
      _sourceCollection = sourceCollection;
      // Only the sender is replaced; the same event args object is passed on, so a listener that
      // sets Cancel on CurrentChanging sets it on the args the source raised.
      _source.CollectionChanged += (s, e) => OnCollectionChanged(e);
      _source.CurrentChanged += (s, e) => OnCurrentChanged(e);
      _source.CurrentChanging += (s, e) => OnCurrentChanging(e);
    }

    protected void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Copying the delegate to a local before the null check keeps a handler removed on another
      // thread between the check and the call from causing a NullReferenceException.
      var cc = this.CollectionChanged;
      if (cc != null)
        cc(this, e);
    }

    protected void OnCurrentChanging(CurrentChangingEventArgs e)
    {
      // Same local-copy pattern as OnCollectionChanged, for the cancellable change notification.
      var cessifying = this.CurrentChanging;
      if (cessifying != null)
        cessifying(this, e);
    }

    protected void OnCurrentChanged(EventArgs e)
    {
      var cessified = this.CurrentChanged;
      if (cessified != null)
        cessified(this, e);
    }

    #region ICollectionView Members

    public bool CanFilter
    {
      get { return _source.CanFilter; }
    }

    public bool CanGroup
    {
      get { return _source.CanGroup; }
    }

    public bool CanSort
    {
      get { return _source.CanSort; }
    }

    public bool Contains(object item)
    {
      return _source.Contains(item);
    }

    /// <summary>
    /// Reads and writes go straight to the source, so setting the culture here changes it for every
    /// user of that view.
    /// </summary>
    public System.Globalization.CultureInfo Culture
    {
      get
      {
        return _source.Culture
          ;
      }
      set
      {
        _source.Culture = value;
      }
    }

    public event EventHandler CurrentChanged;

    public event CurrentChangingEventHandler CurrentChanging;

    public object CurrentItem
    {
      get { return _source.CurrentItem; }
    }

    public int CurrentPosition
    {
      get { return _source.CurrentPosition; }
    }

    /// <summary>
    /// Disposing the returned object ends the deferral on the source; the refresh it triggers
    /// raises events on the source, which reach this wrapper's listeners through the constructor's
    /// handlers.
    /// </summary>
    public IDisposable DeferRefresh()
    {
      return _source.DeferRefresh();
    }

    /// <summary>
    /// Assigning a filter changes the source view; its resulting CollectionChanged is re-raised
    /// here.
    /// </summary>
    public Predicate<object> Filter
    {
      get
      {
        return _source.Filter;
      }
      set
      {
        _source.Filter = value;
      }
    }

    public System.Collections.ObjectModel.ObservableCollection<GroupDescription> GroupDescriptions
    {
      get { return _source.GroupDescriptions; }
    }

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<object> Groups
    {
      get { return _source.Groups; }
    }

    public bool IsCurrentAfterLast
    {
      get { return _source.IsCurrentAfterLast; }
    }

    public bool IsCurrentBeforeFirst
    {
      get { return _source.IsCurrentBeforeFirst; }
    }

    public bool IsEmpty
    {
      get { return _source.IsEmpty; }
    }

    public bool MoveCurrentTo(object item)
    {
      return _source.MoveCurrentTo(item);
    }

    public bool MoveCurrentToFirst()
    {
      return _source.MoveCurrentToFirst();
    }

    public bool MoveCurrentToLast()
    {
      return _source.MoveCurrentToLast();
    }

    public bool MoveCurrentToNext()
    {
      return _source.MoveCurrentToNext();
    }

    public bool MoveCurrentToPosition(int position)
    {
      return _source.MoveCurrentToPosition(position);
    }

    public bool MoveCurrentToPrevious()
    {
      return _source.MoveCurrentToPrevious();
    }

    public void Refresh()
    {
      _source.Refresh();
    }

    public SortDescriptionCollection SortDescriptions
    {
      get { return _source.SortDescriptions; }
    }

    public IEnumerable SourceCollection
    {
      get { return _source.SourceCollection; }
    }

    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Yields items in whatever order and filtering the source view currently enumerates.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
      return _source.GetEnumerator();
    }

    #endregion

    #region INotifyCollectionChanged Members

    /// <summary>
    /// Raised from OnCollectionChanged, which runs each time the source raises its own
    /// CollectionChanged.
    /// </summary>
    public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

    #endregion
  }
}
