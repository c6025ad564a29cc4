/*
 * Tags renderable bundles and geometry calls as input or output; Input is default.
 */
namespace TalviRix {

public enum IoType {
    Input, Output
}

}
