/*
 * A WPF panel whose view model is created for a single document, chosen by its serial number.
 */
using System.Windows.Controls;

namespace SdRhinoClient.Views
{
  /// <summary>
  /// Interaction logic for ElviDexDocPanel.xaml
  /// </summary>
  public partial class ElviDexDocPanel : UserControl
  {
    public ElviDexDocPanel(uint documentSerialNumber)
    {
      DataContext = new SdDocPanelViewModel(documentSerialNumber);
      InitializeComponent();
    }

  }
}
