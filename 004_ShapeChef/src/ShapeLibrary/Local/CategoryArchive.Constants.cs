namespace Lantevex.QuataTor.Data.ShapeLibrary.Local
{
  public partial class CategoryArchive
  {
    // LoadSubCategories cuts 12 characters (DATA_CONFIG_FILENAME) and GetShapes 9 (ZIP_CONFIG_EXTENSION) from the listed paths.
    private const string DATA_CONFIG_FILENAME = "Category.xml";
    private const string ZIP_CONFIG_EXTENSION = StandardFileNames.ShapeConfig;
    private const string DIRECTORY_WILDCARD = "*";
    private const string DATA_CATEGORY_ICON_FILENAME = "CategoryIcon.png";
    private const string DATA_CATEGORY_SCREENSHOT_FILENAME = "CategoryScreenshot.png";
    private const string DATA_SUBCATEGORIES_DIRECTORY = "Categories";
    private const string DATA_SHAPES_DIRECTORY = "Shapes";
  }
}
