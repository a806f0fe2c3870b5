/*
 * Attaches one HudLabel per seat of a poker table to the table's window, and keeps the labels
 * attached only while the HUD is both visible and enabled. Labels are created on the dispatcher's
 * thread, and table Handle changes are passed back to that thread. The Handle setter derives
 * IsEnabled from whether the handle is nonzero. The IsVisible and IsEnabled setters call Hook or
 * Unhook only when the other flag is true.
 */
namespace GarsaLix.Wpf
{
  #region Directives (18)

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Threading;
using GarsaLix.Collections;
using GarsaLix.Integration;
using GarsaLix.Linq;
using GarsaLix.Wpf.Configuration;

  #endregion

  public class PokerTableHud : INotifyPropertyChanged
  {
    #region Fields (6)

    private PokerTable _table;
    private bool _isEnabled;
    private bool _isVisible;
    private IntPtr _handle;
    private IEnumerable<HudLabel> _labels;
    private Dispatcher _dispatcher;

    #endregion

    #region Constructors (1)

    public PokerTableHud(PokerTable table, Dispatcher dispatcher)
    {
      Contract.Requires<ArgumentNullException>(table != null, "table");
      Contract.Requires<ArgumentNullException>(dispatcher != null, "dispatcher");

      _table = table;
      _dispatcher = dispatcher;

      // WrapProfile runs synchronously on the dispatcher's thread for each seat. The second lambda
      // passed to Wrap detaches a label.
      _labels = table.Seats.Wrap(
        s => (HudLabel)dispatcher.Invoke(new Func<Seat, PokerTable, HudLabel>(WrapProfile), s, table),
        l => l.Detach());

      // This runs the Handle setter. Because _isVisible is still false, no label attaches yet, but
      // a nonzero table handle sets IsEnabled to true.
      Handle = table.Handle;

      table.PropertyChanged += Table_PropertyChanged;
    }

    #endregion

    #region Properties (3)

    public IntPtr Handle
    {
      get { return _handle; }

      protected set
      {
        if (_handle != value)
        {
          // This is only needed when a shown HUD moves between two live windows. Changes to or
          // from zero are handled by the IsEnabled assignment below.
          if (_handle != IntPtr.Zero && value != IntPtr.Zero && _isVisible)
          {
            Unhook();

            // Labels showing on the previous window move to the new one.
            _handle = value;
            Hook();
          }

          _handle = value;

          // Example with a visible HUD: when the handle goes from 0 to nonzero, _handle is already
          // updated, so IsEnabled=true hooks the labels to the new window. When it goes from
          // nonzero to 0, the labels are unhooked.
          IsEnabled = (value != IntPtr.Zero);

          OnPropertyChanged("Handle");
        }
      }
    }


    public bool IsVisible
    {
      get { return _isVisible; }

      set
      {
        if (_isVisible != value)
        {
          _isVisible = value;

          if (_isEnabled)
          {
            if (_isVisible) Hook();

            else Unhook();
          }

          OnPropertyChanged("IsVisible");
        }
      }
    }


    public bool IsEnabled
    {
      get { return _isEnabled; }

      protected set
      {
        if (_isEnabled != value)
        {
          _isEnabled = value;

          if (_isVisible)
          {
            if (_isEnabled) Hook();

            else Unhook();
          }

          OnPropertyChanged("IsEnabled");
        }
      }
    }

    #endregion

    #region Methods (5)

    // Private Methods (3) 

    private void Hook()
    {
      foreach (var label in _labels)
      {
        label.Attach(_handle);
      }
    }

    private void Table_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Raised on the table's thread; the labels belong to the dispatcher's.
      if (e.PropertyName == "Handle")
      {
        _dispatcher.BeginInvoke(new Action(() => Handle = _table.Handle));
      }
    }

    private HudLabel WrapProfile(Seat seat, PokerTable table)
    {
      Contract.Requires<ArgumentNullException>(seat != null, "seat");
      Contract.Requires<ArgumentNullException>(table != null, "table");

      var label = new HudLabel();

      label.DataContext = seat;

      // Labels created while the HUD is shown attach at once instead of waiting for the next Hook.
      if (IsEnabled && IsVisible) label.Attach(_handle);

      return label;
    }

    private void Unhook()
    {
      foreach (var label in _labels)
      {
        label.Detach();
      }
    }

    // Protected Methods (2) 

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    protected void OnPropertyChanged(string propertyName)
    {
      Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));

      OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
    }

    protected void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      Contract.Requires<ArgumentNullException>(e != null, "e");

      // Copying the handler to a local avoids a null call if the last handler unsubscribes between
      // the check and the invoke.
      var p = PropertyChanged;

      if (p != null)
      {
        p(this, e);
      }
    }

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
