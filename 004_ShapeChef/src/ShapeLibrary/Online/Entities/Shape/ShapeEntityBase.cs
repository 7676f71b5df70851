/*
 * Holds the name, sort key, tags and optional position shared by the add-or-update and read shape
 * entities.
 */
using System.Drawing;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape
{
    public abstract class ShapeEntityBase
    {
        private string name;
        private string sortKey;
        private string tags;
        /// <summary>
        /// Nullable so a missing position stays null instead of becoming (0, 0).
        /// </summary>
        private PointF? position;

        protected ShapeEntityBase()
        {
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string SortKey
        {
            get { return sortKey; }
            set { sortKey = value; }
        }

        public string Tags
        {
            get { return tags; }
            set { tags = value; }
        }

        public PointF? Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}
