/*
 * Keeps one shared license holder, created and loaded from LicenseKey.xml in the application data
 * folder when the class is first used, and announces license changes through PropertyChanged.
 */
using System.IO;
using System.ComponentModel;


namespace GarsaLix.Licensing
{
  public class LicenseManager : INotifyPropertyChanged
  {
    private static LicenseManager _manager;

    static LicenseManager()
    {
      _manager = new LicenseManager();

      _manager.License = License.FromFile(Path.Combine(PokerCalculator.AppDataPath, "LicenseKey.xml"));
    }

    public static LicenseManager DefaultManager
    {
      get { return _manager; }
    }

    private License _license = License.Unregistered;
    public License License
    {
      get 
      { 
        return _license; 
      }
      set
      {
        // License never becomes null because null stands for Unregistered, and a change fires only
        // when a different instance is set; for example, setting null while Unregistered fires
        // nothing.
        License newValue = value ?? License.Unregistered;
        if (!ReferenceEquals(newValue, _license))
        {
          _license = newValue;
          OnPropertyChanged("License");
        }
      }
    }

    #region INotifyPropertyChanged Members

    private void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
