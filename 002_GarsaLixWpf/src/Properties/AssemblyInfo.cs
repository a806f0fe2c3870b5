using System.Windows;

// Generic.xaml (Themes/Generic.xaml) holds the default templates of this assembly's controls.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

