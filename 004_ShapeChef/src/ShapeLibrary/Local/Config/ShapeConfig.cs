using System.Drawing;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
  /// <summary>
  /// The configuration of a shape.
  /// </summary>
  public class ShapeConfig : IShapeConfig
  {
    #region Constructors

    /// <summary>
    /// Creates an instance of the <see cref="ShapeConfig"/> class.
    /// </summary>
    public ShapeConfig()
    {
    }

    #endregion  Constructors

    #region IShapeConfig Members

    /// <summary>
    /// The constructor assigns nothing. Every string here starts null, so readers must handle null
    /// before using Id, Name or the hashes.
    /// </summary>
    private string id;

    /// <summary>
    /// Gets or sets the ID of the shape. Use *.xml for converted v1.5 shapes
    /// </summary>
    public string Id
    {
      get { return (id); }
      set { id = value; }
    }

    private string name;

    /// <summary>
    /// Gets or sets the name of the shape.
    /// </summary>
    public string Name
    {
      get { return (name); }
      set { name = value; }
    }

    private string sortKey;

    /// <summary>
    /// Gets or sets the sort key of the shape used to sort them at runtime.
    /// </summary>
    public string SortKey
    {
      get { return (sortKey); }
      set { sortKey = value; }
    }

    private string tags;

    /// <summary>
    /// Gets or sets search/filter tags on the shape.
    /// These may be suggested by the portal, or simply
    /// entered by the user on their data, and can be
    /// space, comma, or semi-colon delimited.
    /// </summary>
    public string Tags
    {
      get { return (tags); }
      set { tags = value; }
    }

    /// <summary>
    /// Nullable so that "no position" stays distinct from the point (0, 0). The empty constructor
    /// leaves it null.
    /// </summary>
    private PointF? position;

    /// <summary>
    /// Gets or sets the position of the shape.
    /// </summary>
    public PointF? Position
    {
      get { return (position); }
      set { position = value; }
    }

    /// <summary>
    /// Held as a plain string, with no length or format check. It is set apart from PreviewHash and
    /// DataHash, so each can change on its own.
    /// </summary>
    private string iconHash;

    /// <summary>
    /// Gets or sets the true MD5 value for the Shape Icon on the hosted website.
    /// </summary>
    public string IconHash
    {
      get { return (iconHash); }
      set { iconHash = value; }
    }

    private string previewHash;

    /// <summary>
    /// Gets or sets the true MD5 value for the Shape Preview on the hosted website.
    /// </summary>
    public string PreviewHash
    {
      get { return (previewHash); }
      set { previewHash = value; }
    }

    private string dataHash;

    /// <summary>
    /// Gets or sets the true MD5 value for the Shape Definition on the hosted website.
    /// </summary>
    public string DataHash
    {
      get { return (dataHash); }
      set { dataHash = value; }
    }

    /// <summary>
    /// Stored exactly as given. The setter does no case conversion and no check against any list of
    /// formats.
    /// </summary>
    private string dataFormat;

    /// <summary>
    /// Gets lowercase file format extension of the data file. Example: "*.v### or *.json."
    /// Gets or sets or hardcodes a string value indicating the shape definition file format.
    /// </summary>
    public string DataFormat
    {
      get { return (dataFormat); }
      set { dataFormat = value; }
    }

    private string editShapeName;

    /// <summary>
    /// Gets or sets the edit shape name of a shape.
    /// This is used to get a shape for editing rather than stamping.
    /// </summary>
    public string EditShapeName
    {
      get { return (editShapeName); }
      set { editShapeName = value; }
    }

    #endregion
  }
}
