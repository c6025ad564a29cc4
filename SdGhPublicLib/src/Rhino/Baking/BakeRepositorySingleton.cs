using System;
using System.Collections.Generic;
using Rhino.DocObjects;

namespace ElviDex.Public.Rhino.Baking
{
    public interface IBakeRepository
    {
        int Count { get; }
        Tuple<object, ObjectAttributes> Pop();
        void Push(object obj, ObjectAttributes attributes);
    }

    /// <summary>
    /// The objects waiting to be baked, with their attributes. The pipeline pushes them and the
    /// bake command pops them in the same order; one queue per container.
    /// </summary>
    public class BakeRepositorySingleton : IBakeRepository
    {
        private readonly Queue<Tuple<object, ObjectAttributes>> Queue = new Queue<Tuple<object, ObjectAttributes>>();

        public int Count => Queue.Count;

        public Tuple<object, ObjectAttributes> Pop()
        {
            return Queue.Dequeue();
        }

        public void Push(object obj, ObjectAttributes attributes)
        {
            Queue.Enqueue(new Tuple<object, ObjectAttributes>(obj, attributes));
        }
    }
}
