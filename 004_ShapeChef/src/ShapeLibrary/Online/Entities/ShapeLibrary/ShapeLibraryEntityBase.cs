/*
 * Holds the library name shared by the add-or-update and read shape library entities.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
    public abstract class ShapeLibraryEntityBase
    {
        private string name;

        protected ShapeLibraryEntityBase()
        {
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
