// Stand-in for Optimized ScrollView Adapter (Com.TheFallenGames.OSA.DataHelpers): a list of models
// that tells its adapter of each change, so the adapter's item count follows the list.
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.DataHelpers
{
    public class SimpleDataHelper<T>
    {
        private readonly IOSA m_Adapter;
        private readonly bool m_KeepVelocityOnCountChange;

        public SimpleDataHelper(IOSA iAdapter, bool keepVelocityOnCountChange = true)
        {
            m_Adapter = iAdapter;
            m_KeepVelocityOnCountChange = keepVelocityOnCountChange;
        }

        public List<T> List { get; } = new List<T>();

        public int Count => List.Count;

        public T this[int index] => List[index];

        public void InsertOne(int index, T model, bool freezeEndEdge = false) => InsertItems(index, new[] { model }, freezeEndEdge);

        public void InsertItems(int index, IList<T> models, bool freezeEndEdge = false)
        {
            List.InsertRange(index, models);
            m_Adapter.InsertItems(index, models.Count, freezeEndEdge, m_KeepVelocityOnCountChange);
        }

        public void InsertItemsAtEnd(IList<T> models, bool freezeEndEdge = false) => InsertItems(Count, models, freezeEndEdge);

        public void RemoveOne(int index, bool freezeEndEdge = false) => RemoveItems(index, 1, freezeEndEdge);

        public void RemoveItems(int index, int count, bool freezeEndEdge = false)
        {
            List.RemoveRange(index, count);
            m_Adapter.RemoveItems(index, count, freezeEndEdge, m_KeepVelocityOnCountChange);
        }

        /// <summary>Replaces every model with these.</summary>
        public void ResetItems(IList<T> models, bool freezeEndEdge = false)
        {
            List.Clear();
            List.AddRange(models);
            m_Adapter.ResetItems(Count, freezeEndEdge, m_KeepVelocityOnCountChange);
        }
    }
}
