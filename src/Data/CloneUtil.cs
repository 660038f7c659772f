using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ALTENOR.Data
{
    /// <summary>
    /// Deep copies through serialization. Events are not serialized, so edits tried on a copy reach no window.
    /// </summary>
    public static class CloneUtil
    {
        public static T DeepCopy<T>(T source)
        {
            if (source == null)
            {
                return default(T);
            }
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// The bay at the same place in a clone of its building, so a width can be tried with its
        /// neighbours around it.
        /// </summary>
        public static Bay CreateBayClone(Bay bay)
        {
            Wall wall = bay.Wall;
            if (wall == null || wall.Building == null)
            {
                return DeepCopy(bay);
            }
            Building building = wall.Building;
            Building buildingClone = (Building)building.Clone();
            Wall wallClone = buildingClone.Walls[Array.IndexOf<Wall>(building.Walls, wall)];
            return wallClone.Bays[wall.Bays.IndexOf(bay)];
        }
    }
}
