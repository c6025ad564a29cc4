using System;
using Rhino;
using Rhino.Geometry;
using SdRhinoClient;
using TalviRix.Pipeline;

namespace ElviDex.Examples
{
    /// <summary>
    /// The Rhino plug-in loaded as RhinoHost loads it, then a bake queued through its platform
    /// pipeline, as the panel's geometry parameters queue it: Bake sends ElviDexBake, which adds
    /// the objects to the document. Prints the document's objects.
    /// </summary>
    static class RhinoExample
    {
        public static int Run(string[] args)
        {
            RhinoDoc.ActiveDoc = RhinoDoc.CreateHeadless(null);
            new SdRhinoClientPlugIn();
            new ElviDexCommand();
            new ElviDexBakeCommand();

            var container = DalraDor.SdForRhinoIocContainer.Container;
            var pipeline = container.Resolve<IPlatformPipeline>();
            var factory = container.Resolve<IPlatformPipelineDataFactory>();
            var points = factory.CreatePlatformPipelineDataCollectionGeneric<Point3d>();
            points.Add(new Point3d(0, 0, 0), null);
            points.Add(new Point3d(1, 2, 3), null);
            var boxes = factory.CreatePlatformPipelineDataCollectionGeneric<Box>();
            boxes.Add(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(2, 1, 1))), null);
            var circles = factory.CreatePlatformPipelineDataCollectionGeneric<Circle>();
            circles.Add(new Circle(Plane.WorldXY, 5), null);
            Console.WriteLine($"baked: {pipeline.Bake(points)}, {pipeline.Bake(boxes)}, {pipeline.Bake(circles)}");

            foreach (var obj in RhinoDoc.ActiveDoc.Objects)
            {
                var box = obj.Geometry.GetBoundingBox(true);
                Console.WriteLine($"{obj.ObjectType} {obj.Geometry.GetType().Name} from {box.Min} to {box.Max}");
            }
            return 0;
        }
    }
}
