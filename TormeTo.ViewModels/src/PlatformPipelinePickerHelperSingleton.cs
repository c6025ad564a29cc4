/*
 * Decides at startup whether the user has to choose a platform pipeline. It looks for concrete
 * implementations of the pipeline interface among the container's types. It resolves the picker
 * and wires its close and selection events back to the parent, then checks how many
 * implementations exist. With exactly one it returns true so the caller can carry on; otherwise it
 * fills and shows the picker and returns false.
 */
using System.Linq;
using ElviDex.Common.Container;
using TalviRix.Pipeline;

namespace TormeTo.ViewModels
{
    /// <inheritdoc/>
    public class PlatformPipelinePickerHelperSingleton : IPlatformPipelinePickerHelper
    {
        /// <summary>
        /// Initializes a new <see cref="PlatformPipelinePickerHelperSingleton"/>
        /// </summary>
        public PlatformPipelinePickerHelperSingleton()
        {}

        /// <inheritdoc/>
        public bool PlatformPipelineLoaded(ITormeToInstance parent, IIocContainer container)
        {
            // The picker starts hidden and is only shown again by the zero or many branches.
            parent.ShowPlatformPipelinePicker = false;
            
            // Gather the implementing pipeline types from the container.
            var pipelineTypes = container.AvailableTypes
                .Where(t => typeof(IPlatformPipeline).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract);

            // The handlers are attached on every call, before the count is known, including the
            // single-implementation case where the picker is never shown.
            parent.PlatformPipelinePicker = container.Resolve<IPlatformPipelinePickerViewModel>();
            parent.PlatformPipelinePicker.ClosePressed += (sender, e) => parent.OnClosePressed(e);
            parent.PlatformPipelinePicker.PlatformPipelineSelected += (sender, e) =>
            {
                // Choosing a pipeline makes it the container's preferred implementation before the
                // interface is built, so InitializeUserInterface resolves the chosen type.
                container.SetPreferredImplementation(typeof(IPlatformPipeline), e);
                parent.ShowPlatformPipelinePicker = false;
                parent.InitializeUserInterface(container);
            };

            // pipelineTypes is a deferred query, so each Count() and the later load walk the
            // container's types again; with three implementations, for example, the last branch
            // runs and the picker lists three entries.
            if (pipelineTypes.Count() == 0)
            {
                // An empty sequence makes the picker show its missing-pipeline view instead of a
                // list.
                parent.PlatformPipelinePicker.SetLoadedPlatformPipelineTypes(pipelineTypes);
                parent.ShowPlatformPipelinePicker = true;
                return false;
            }
            else if (pipelineTypes.Count() == 1)
            {
                // Just use the only implementation available.
                parent.ShowPlatformPipelinePicker = false;
                return true;
            }
            else
            {
                parent.PlatformPipelinePicker.SetLoadedPlatformPipelineTypes(pipelineTypes);
                parent.ShowPlatformPipelinePicker = true;
                return false;
            }
        }
    }
}
