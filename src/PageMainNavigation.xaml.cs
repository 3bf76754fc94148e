using System;
using System.Windows;
using System.Windows.Controls;
using sldtoolboxdata;

namespace ToolboxConfiguration
{  
  /// <summary>
  /// This is the main Navigation page.
  /// </summary>

  public partial class PageMainNavigation : Page
	{
		/// <summary>
		/// InitializeComponent builds the controls declared in this page's XAML, so it must run
		/// before any named element is used.
		/// </summary>
		public PageMainNavigation()
		{
			this.InitializeComponent();
		}

    // These handle the click events for the six pages.

    void Page1_Click(object sender, RoutedEventArgs e)
    {
      // Records the chosen page number; the link's NavigateUri shows the page.
      App.CurrentPage = 1;
    }
    /// <summary>
    /// Each remaining handler only stores its own number, 2 through 6, in App.CurrentPage.
    /// </summary>
    void Page2_Click(object sender, RoutedEventArgs e)
    {
      App.CurrentPage = 2;
    }
    void Page3_Click(object sender, RoutedEventArgs e)
    {
      App.CurrentPage = 3;
    }
    void Page4_Click(object sender, RoutedEventArgs e)
    {
      App.CurrentPage = 4;
    }
    void Page5_Click(object sender, RoutedEventArgs e)
    {
      App.CurrentPage = 5;
    }
    void Page6_Click(object sender, RoutedEventArgs e)
    {
      App.CurrentPage = 6;
    }

    /// <summary>
    /// The as-cast gives null when the running application is not a tbConfigureApp, and setting
    /// CurrentPage would then throw NullReferenceException.
    /// </summary>
    private tbConfigureApp App
    {
      get { return (Application.Current as tbConfigureApp); }
    }

  }

  // This class is used to display the appropriate template in the Wizard

  public class DisplayConfigurableItemSelector : DataTemplateSelector
  {
    /// <summary>
    /// Tests the item's type in a fixed order and returns the template with the first matching key.
    /// FindResource looks the key up through the container's resources and the application
    /// resources, and throws if the key is missing. An unknown item returns null, which leaves the
    /// choice to WPF's default.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      FrameworkElement elmnt = container as FrameworkElement;

      if (item is CfgItemDirectoryProperties)
        return elmnt.FindResource("ConfigureDirectoryProperties") as DataTemplate;
      
      if (item is CfgItemFastenerProperties)
        return elmnt.FindResource("ConfigureFastenerProperties") as DataTemplate;

      if (item is CfgItemDataTable)
        return elmnt.FindResource("ConfigureDataGrid") as DataTemplate;
      
      if (item is CustomPropertyApplication)
      {
        CustomPropertyApplication p = item as CustomPropertyApplication;
        // A cpNote property gets the free-text input template, and every other property type gets
        // the list template.
        if (p.Definition.Type == CustomPropertyType.cpNote)
          return elmnt.FindResource("ConfigureCustomPropertiesInput") as DataTemplate;
        return elmnt.FindResource("ConfigureCustomPropertiesList") as DataTemplate;
      }
            
      if (item is CfgItemColor)
        return elmnt.FindResource("ConfigureColor") as DataTemplate;

      if (item is CfgItemGraphicDataset)
        return elmnt.FindResource("ConfigureGraphicDataset") as DataTemplate;
      
      // Description, part number and comment items share one generic property template.
      if (item is CfgItemDescription || item is CfgItemPartNumber || item is CfgItemComment)
        return elmnt.FindResource("ConfigureProperty") as DataTemplate;

      return null;
    }
  }
}
