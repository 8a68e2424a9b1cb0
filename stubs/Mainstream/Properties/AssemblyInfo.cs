// Stand-in for the host shell assembly's attributes: where WPF finds the look of its controls.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
