using System.Xml.Serialization;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Local.Config
{
  /// <summary>
  /// The category configuration.
  /// </summary>
  public class CategoryConfig : ICategoryConfig
  {
    #region Constructors

    /// <summary>
    /// Creates an instance of the <see cref="CategoryConfig"/> class.
    /// </summary>
    public CategoryConfig()
      : this(string.Empty)
    {
    }

    /// <summary>
    /// Creates an instance of the <see cref="CategoryConfig"/> class.
    /// </summary>
    /// 
    /// <param name="name">The name of the category.</param>
    public CategoryConfig(string name)
      : this(name, 32, true)
    {
    }

    /// <summary>
    /// Creates an instance of the <see cref="CategoryConfig"/> class.
    /// </summary>
    /// 
    /// <param name="name">The name of the category.</param>
    /// <param name="shapeIconSize">The size of shape icons in this category.</param>
    /// <param name="showShapeNames">A value indicating whether to show shape names beneath icons.</param>
    public CategoryConfig(string name, int shapeIconSize, bool showShapeNames)
    {
      // The parameterless constructor ends up here with an empty name, icon size 32 and names
      // shown. XmlSerializer needs a public parameterless constructor, so these values are the
      // defaults for anything missing from the XML.
      Name = name;
      ShapeIconSize = shapeIconSize;
      ShowShapeNames = showShapeNames;

      // Reset online information
      IconHash = null;
      // Like IconHash, set to null explicitly, even though a new field is already null.
      ScreenshotHash = null;

      // UI
      IsExpanded = true;

      // Store the last known to avoid unnecessary item loading
      ShapeCount = -1;

      // Special non-persistent setting because it's unknown right away, value -2 means not read yet
      TrialShapesPerCategory = -2;
    }

    #endregion Constructors

    #region ICategoryConfig Members

    /// <summary>
    /// No constructor assigns Id, so it stays null until set. The same holds for the other string
    /// fields except Name and the two hashes.
    /// </summary>
    private string id;

    /// <summary>
    /// Gets or sets the ID of the category in the portal.
    /// </summary>
    public string Id
    {
      get { return (id); }
      set { id = value; }
    }

    private string lastModifiedBy;

    /// <summary>
    /// Gets or sets the email address of the last person saving the shape library to the portal.
    /// </summary>
    public string LastModifiedBy
    {
      get { return (lastModifiedBy); }
      set { lastModifiedBy = value; }
    }

    private string name;

    /// <summary>
    /// Gets or sets the name of the category.
    /// </summary>
    public string Name
    {
      get { return (name); }
      set { name = value; }
    }

    /// <summary>
    /// The setter does no range check, so zero or negative sizes are stored as given. Only the
    /// name-only and parameterless constructors supply the default of 32.
    /// </summary>
    private int shapeIconSize;

    /// <summary>
    /// Gets or sets the shape icon size (default is 32).
    /// </summary>
    /// 
    /// <remarks>If Height is different from width, the max height is used.</remarks>
    public int ShapeIconSize
    {
      get { return (shapeIconSize); }
      set { shapeIconSize = value; }
    }

    private bool showShapeNames;

    /// <summary>
    /// Gets or sets a value indicating whether to show the names of shapes in the category.
    /// </summary>
    public bool ShowShapeNames
    {
      get { return (showShapeNames); }
      set { showShapeNames = value; }
    }

    private string sortKey;

    /// <summary>
    /// Gets or sets the sort key of the category used to sort them before displaying.
    /// </summary>
    public string SortKey
    {
      get { return (sortKey); }
      set { sortKey = value; }
    }

    private string slug;

    /// <summary>
    /// Gets or sets the URL/cleaned-up name of the category.
    /// </summary>
    /// 
    /// <remarks>Not used currently because we don't have dedicated URLs for categories.</remarks>
    public string Slug
    {
      get { return (slug); }
      set { slug = value; }
    }

    private string author;

    /// <summary>
    /// Gets or sets the author (email) of the category. Will be displayed in category details in portal.
    /// </summary>
    public string Author
    {
      get { return (author); }
      set { author = value; }
    }

    private string authorWebsite;

    /// <summary>
    /// Gets or sets the website of the author.
    /// </summary>
    public string AuthorWebsite
    {
      get { return (authorWebsite); }
      set { authorWebsite = value; }
    }

    private string license;

    /// <summary>
    /// Gets or sets the license of the category.
    /// Popular licenses include: CC0 (public domain),
    /// CC-BY (creative commons), CC-BY-SA (commercial),
    /// GPL (generic public license)
    /// MIT (open source), All rights reserved (private).
    /// </summary>
    public string License
    {
      get { return (license); }
      set { license = value; }
    }

    private string licenseLink;

    /// <summary>
    /// Gets or sets the hyperlink to the text describing
    /// the category's license, if not standard. Will be
    /// displayed in category details in portal.
    /// </summary>
    public string LicenseLink
    {
      get { return (licenseLink); }
      set { licenseLink = value; }
    }

    private string description;

    /// <summary>
    /// Gets or sets the description of the category.
    /// </summary>
    public string Description
    {
      get { return (description); }
      set { description = value; }
    }

    /// <summary>
    /// Held as one raw string. Splitting on spaces, commas or semicolons happens outside this
    /// class.
    /// </summary>
    private string tags;

    /// <summary>
    /// Gets or sets search/filter tags on the category.
    /// These may be suggested by the portal, or simply
    /// entered by the user on their data, and can be
    /// space, comma, or semi-colon delimited.
    /// </summary>
    public string Tags
    {
      get { return (tags); }
      set { tags = value; }
    }

    private bool isPaid;

    /// <summary>
    /// Gets or sets a value indicating whether this category is a paid category.
    /// </summary>
    public bool IsPaid
    {
      get { return (isPaid); }
      set { isPaid = value; }
    }

    /// <summary>
    /// Cost and IsPaid are independent. Neither setter checks the other, so a non-zero cost can be
    /// stored on a category that is not paid.
    /// </summary>
    private decimal cost;

    /// <summary>
    /// Gets or sets the cost of the category, if paid.
    /// </summary>
    public decimal Cost
    {
      get { return (cost); }
      set { cost = value; }
    }

    private string iconHash;

    /// <summary>
    /// Gets or sets the hash of the category icon.
    /// </summary>
    public string IconHash
    {
      get { return (iconHash); }
      set { iconHash = value; }
    }

    private string screenshotHash;

    /// <summary>
    /// Gets or sets the hash of the category screenshot.
    /// </summary>
    public string ScreenshotHash
    {
      get { return (screenshotHash); }
      set { screenshotHash = value; }
    }

    private bool isPublic;
    
    /// <summary>
    /// Gets or sets a value indicating whether this category is public.
    /// </summary>
    public bool IsPublic
    {
      get { return (isPublic); }
      set { isPublic = value; }
    }

    private bool isFeatured;

    /// <summary>
    /// Gets or sets a value indicating whether this category is on the portal's homepage.
    /// </summary>
    public bool IsFeatured
    {
      get { return (isFeatured); }
      set { isFeatured = value; }
    }

    /// <summary>
    /// Marked [XmlIgnore], so XmlSerializer never writes or reads this value. A config rebuilt from
    /// XML always keeps the constructor's -2 until code sets it. Keep -2 apart from real limits,
    /// including 0.
    /// </summary>
    private int trialShapesPerCategory;

    /// <summary>
    /// Gets or sets the maximum number of shapes per category that
    /// can be viewed by a user in trial version, or -2 if unknown.
    /// </summary>
    /// 
    /// <remarks>This is a non-persistent setting only used to display categories in browsing.</remarks>
    [XmlIgnore]
    public int TrialShapesPerCategory
    {
      get { return (trialShapesPerCategory); }
      set { trialShapesPerCategory = value; }
    }

    private bool isExpanded;

    /// <summary>
    /// Gets or sets a value indicating whether this category is expanded in the UI.
    /// </summary>
    public bool IsExpanded
    {
      // Starts true from the constructor. A config read from XML without this element therefore
      // shows expanded.
      get { return (isExpanded); }
      set { isExpanded = value; }
    }

    /// <summary>
    /// The constructor sets -1 to mean no count is known yet. Zero is a real count for an empty
    /// category, so a sentinel of 0 would mix up the two cases.
    /// </summary>
    private int shapeCount;

    /// <summary>
    /// Gets or sets the last known shape count.
    /// </summary>
    public int ShapeCount
    {
      get { return (shapeCount); }
      set { shapeCount = value; }
    }

    #endregion ICategoryConfig Members
  }
}
