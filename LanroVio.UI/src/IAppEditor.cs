/*
 * Gives read-only access to an editor instance.
 */
namespace LanroVio.UI
{
    using LanroVio.ViewModels;

    public interface IAppEditor
    {
        IEditorInstance EditorInstance{ get; }
    }
}
