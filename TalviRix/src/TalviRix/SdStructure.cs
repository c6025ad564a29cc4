/*
 * Shape of pipeline data collections and contexts: item, list or tree; Item defaults.
 */
namespace TalviRix {

public enum SdStructure {
    Item,
    List,
    Tree
}

}
