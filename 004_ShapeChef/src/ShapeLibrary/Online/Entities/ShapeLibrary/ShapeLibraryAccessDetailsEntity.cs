/*
 * Holds the single id of a shape library's access details, null until set.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
    public class ShapeLibraryAccessDetailsEntity
    {
        private string id;

        public ShapeLibraryAccessDetailsEntity()
        {
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }
    }
}
