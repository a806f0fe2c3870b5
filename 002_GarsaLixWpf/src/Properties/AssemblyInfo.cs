using System.Windows;

// Generic.xaml (Themes/Generic.xaml) holds the default templates of this assembly's controls.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The tests reach FeedbackReport's constructor and the HUD's PercentageFormatter.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GarsaLix.Tests")]
