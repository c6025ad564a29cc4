using TormeTo.ViewModels;

namespace SdRhinoClient.Views
{
  /// <summary>
  /// The panel's view model for one document: the app client, resolved from the plug-in's
  /// container (one instance shared by every panel). The client's close closes the panel.
  /// </summary>
  public class SdDocPanelViewModel
  {
    public SdDocPanelViewModel(uint documentSerialNumber)
    {
      DocumentSerialNumber = documentSerialNumber;
      ClientInstance = DalraDor.SdForRhinoIocContainer.Container.Resolve<ITormeToInstance>();
      ClientInstance.ClosePressed += (s, e) => Rhino.UI.Panels.ClosePanel(typeof(ElviDexPanelHost).GUID);
    }

    public uint DocumentSerialNumber { get; }

    public ITormeToInstance ClientInstance { get; }
  }
}
