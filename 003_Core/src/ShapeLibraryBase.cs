using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Local;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName;
using Lantevex.QuataTor.Common.Utilities.Collections;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Common.Utilities.Collections.Observable;


internal abstract class ShapeLibraryBase : IShapeLibrary
{
    #region IShapeLibrary members

    /// <summary>
    /// Raised if the shape library is about to change its name
    /// </summary>
    public event EventHandler NameChanging;


    /// <summary>
    /// Raised when the shape library name has changed
    /// </summary>
    public event EventHandler NameChanged;


    /// <summary>
    /// Raised if the shape library is about to change its sort key
    /// </summary>
    public event EventHandler SortKeyChanging;


    /// <summary>
    /// Raised when the shape library sort key has changed
    /// </summary>
    public event EventHandler SortKeyChanged;


    /// <summary>
    /// Raised when any property has changed
    /// </summary>
    public event EventHandler<PropertiesChangedEventArgs<ShapeLibraryProperty>> PropertiesChanged;


    /// <summary>
    /// Raised when a category was added
    /// </summary>
    public event EventHandler<ItemEventArgs<ICategory>> CategoryAdded;


    /// <summary>
    /// Raised when a category was removed
    /// </summary>
    public event EventHandler<ItemEventArgs<ICategory>> CategoryRemoved;


    /// <summary>
    /// Raised when the order of the categories has changed
    /// </summary>
    public event EventHandler CategoryOrderChanged;


    /// <summary>
    /// Raised when the library starts importing categories
    /// </summary>
    public event EventHandler ImportStart;
    

    /// <summary>
    /// Raised when the library has finished importing categories
    /// </summary>
    public event EventHandler ImportEnd;


    /// <summary>
    /// Raised when the shape library is initialized and requires an <see cref="System.Threading.SynchronizationContext"/>
    /// for event invocation
    /// </summary>
    public event EventHandler<ItemRequestedEventArgs<SynchronizationContext>> SynchronizationContextRequest;


    /// <summary>
    /// Gets the lock token for the shape library
    /// </summary>
    public object SyncRoot { get { return LibraryCollection.Clipboard; } }


    /// <summary>
    /// Gets the shape library clipboard
    /// </summary>
    public IShapeLibraryClipboard Clipboard { get { return LibraryCollection.Clipboard; } }


    /// <summary>
    /// Gets the (internal) name of the shape library
    /// </summary>
    public string Name
    {
        get { lock (SyncRoot) { return LibraryName; } }
        set { SetPropertyValue(ShapeLibraryProperty.Name, value, true); }
    }


    /// <summary>
    /// Gets the text used to sort the shape library in a container, empty if not specified
    /// </summary>
    public string SortKey
    {
        get { lock (SyncRoot) { return SortKeyValue; } }
        set { SetPropertyValue(ShapeLibraryProperty.SortKey, value, true); }
    }


    /// <summary>
    /// Gets whether this shape library is currently loading
    /// </summary>
    public bool IsLoading { get { return LoadingState.Value; } }


    /// <summary>
    /// Gets whether this shape library is loaded
    /// </summary>
    public bool IsLoaded { get { return LoadedState.Value; } }


    /// <summary>
    /// Gets the categories from this shape library
    /// </summary>
    public IEnumerable<ICategory> Categories { get { return categories; } }


    /// <summary>
    /// Gets the access rights of the shape library
    /// </summary>
    public ShapeLibraryAccessRights AccessRights
    {
        get { lock (SyncRoot) { return AccessRightsValue; } }
    }


    /// <summary>
    /// Sets the access rights of the shape library
    /// </summary>
    protected void SetAccessRights(ShapeLibraryAccessRights accessRights)
    {
        SetPropertyValue(ShapeLibraryProperty.AccessRights, accessRights, true);
    }


    /// <summary>
    /// Gets whether the shape library is read only, shorthand for <see cref="AccessRights"/> == <see cref="ShapeLibraryAccessRights.Read"/>
    /// </summary>
    public bool IsReadOnly { get { lock (SyncRoot) { return AccessRightsValue == ShapeLibraryAccessRights.Read; } } }


    /// <summary>
    /// Gets the total number of shapes available in a trial version
    /// </summary>
    public int TrialShapesTotal { get { return trialShapesTotal; } }


    /// <summary>
    /// Gets the number of shapes per category available in a trial version
    /// </summary>
    public int TrialShapesPerCategory { get { return trialShapesPerCategory; } }


    /// <summary>
    /// Provides a <see cref="SynchronizationContext"/> for event raising
    /// </summary>
    internal SynchronizationContext GetSynchronizationContext()
    {
        lock (synchronizationContextRequested.LockToken)
        {
            if (!synchronizationContextRequested.Value)
            {
                synchronizationContext = RequestSynchronizationContext();
                synchronizationContextRequested.Value = true;
            }

            return synchronizationContext;
        }
    }


    /// <summary>
    /// Sets the value of a single shape library property
    /// </summary>
    public virtual IRequest SetProperty(ShapeLibraryProperty property, object value)
    {
        return new Request(() => SetPropertyValue(property, value, true));
    }


    /// <summary>
    /// Sets the values of multiple shape library properties
    /// </summary>
    public virtual IRequest SetProperties(Dictionary<ShapeLibraryProperty, object> properties)
    {
        Dictionary<ShapeLibraryProperty, object> changedProperties = properties;
        return new Request(() => SetPropertyValues(changedProperties, true));
    }


    /// <summary>
    /// Disposes the shape library data
    /// </summary>
    public virtual void Dispose() { }


    /// <summary>
    /// Loads the shape library asynchronously
    /// </summary>
    public abstract IRequest Load();


    /// <summary>
    /// Adds a category with a default name
    /// </summary>
    public virtual IRequest<ICategory> AddCategory()
    {
        Request<ICategory> request = null;
        IRequest<ICategory> addRequest = null;

        request = new Request<ICategory>(() =>
        {
            // Generate a valid category name
            string categoryName = GenerateRootCategoryName(Strings.CategoryDefaultName);

            // Create the category request
            addRequest = AddCategory(categoryName);
            addRequest.Progress += (sender, e) => (request as RequestBase<ICategory>).OnProgress(e.Progress);
            return addRequest.Execute();
        }, () =>
        {
            if (addRequest != null) { addRequest.Abort(false); }
        });

        return request;
    }


    /// <summary>
    /// Adds a new category asynchronously
    /// </summary>
    public abstract IRequest<ICategory> AddCategory(string name);

    public abstract IRequest<ICategory> ImportShapesFile(System.IO.Stream stream, string name = null, Action<ICategory> categoryCreatedHandler = null, bool copyFiles = false);
    public abstract IRequest<ICategory> ImportPmstFile(System.IO.Stream stream);
    public abstract IRequest<ICategory> ImportSbsxFile(System.IO.Stream stream, Func<string, Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import.IImportReader> streamCreatedHandler);
    public abstract IRequest<ICategory> ImportImageFiles(Lantevex.QuataTor.Common.Model.ShapeLibrary.Local.Import.IImportReader imageReader);


    /// <summary>
    /// Removes a root category from this shape library asynchronously
    /// </summary>
    public virtual IRequest<bool> RemoveCategory(ICategory category)
    {
        return new Request<bool>(() => OrderedCategories.Remove(category));
    }


    /// <summary>
    /// Gets the index of a root category in the shape library
    /// </summary>
    public int IndexOfCategory(ICategory category)
    {
        return (OrderedCategories.IndexOf(category));
    }


    /// <summary>
    /// Generates a valid name for a new root category
    /// </summary>
    public string GenerateRootCategoryName(string baseName)
    {
        string name = baseName;
        int i = 1;

        lock (SyncRoot) { while (OrderedCategories.FirstOrDefault(category => category.Name == name) != null) { name = string.Format(StringTable.od(-260423947), baseName, ++i); } }

        return name;
    }


    /// <summary>
    /// Expands all categories
    /// </summary>
    public void ExpandAll()
    {
        SetAllExpanded(true);
    }


    /// <summary>
    /// Collapses all categories
    /// </summary>
    public void CollapseAll()
    {
        SetAllExpanded(false);
    }


    /// <summary>
    /// Adds a new root category
    /// </summary>
    internal void AddCategory(ICategory category) { AddCategoryToCollection(category); }

    internal virtual void AddCategoryToCollection(ICategory category)
    {
        OrderedCategories.Add(category);
    }


    /// <summary>
    /// Sets the value of a single shape library property
    /// </summary>
    protected virtual bool SetPropertyValue(ShapeLibraryProperty property, object value, bool invokeEvent)
    {
        var changed = false;

        lock (SyncRoot)
        {
            switch (property)
            {
                // Name
                case (ShapeLibraryProperty.Name):
                    if ((string)value != LibraryName)
                    {
                        RaiseNameChanging();
                        LibraryName = (string)value;
                        RaiseNameChanged();
                        changed = true;
                    }
                    break;

                // SortKey
                case (ShapeLibraryProperty.SortKey):
                    if ((string)value != SortKeyValue)
                    {
                        RaiseSortKeyChanging();
                        SortKeyValue = (string)value;
                        RaiseSortKeyChanged();
                        changed = true;
                    }
                    break;

                // AccessRights
                case (ShapeLibraryProperty.AccessRights):
                    if ((ShapeLibraryAccessRights)value != AccessRightsValue)
                    {
                        AccessRightsValue = (ShapeLibraryAccessRights)value;
                        changed = true;
                    }
                    break;

                default:
                    break;
            }
        }

        // Raise changed event for any changed property
        if (invokeEvent & changed) { RaisePropertiesChanged(new ShapeLibraryProperty[] { property }); }

        return changed;
    }


    /// <summary>
    /// Sets the values of multiple shape library properties
    /// </summary>
    protected virtual IEnumerable<ShapeLibraryProperty> SetPropertyValues(Dictionary<ShapeLibraryProperty, object> properties,  bool invokeEvent)
    {
        // List of changed properties
        var changedProperties = new List<ShapeLibraryProperty>();

        foreach (var property in properties)
        {
            // Set each property and add it to the changed property list if it changed
            if (SetPropertyValue(property.Key, property.Value, false))
            {
                changedProperties.Add(property.Key);
            }
        }

        if (invokeEvent & changedProperties.Count > 0) { RaisePropertiesChanged(changedProperties); }

        return changedProperties;
    }


    /// <summary>
    /// Sets the IsExpanded state of all categories
    /// </summary>
    protected virtual void SetAllExpanded(bool expanded)
    {
        lock (SyncRoot) { foreach (ICategory category in OrderedCategories) { if (expanded) { category.ExpandAll(); } else { category.IsExpanded = false; } } }
    }


    #endregion


    #region Event invocation

    /// <summary>
    /// Notifies that the shape library is about to change its name
    /// </summary>
    protected void RaiseNameChanging() { if (NameChanging != null) { NameChanging(this, EventArgs.Empty); } }


    /// <summary>
    /// Notifies that the shape library name has changed
    /// </summary>
    protected void RaiseNameChanged() { if (NameChanged != null) { NameChanged(this, EventArgs.Empty); } }


    /// <summary>
    /// Notifies that the shape library is about to change its sort key
    /// </summary>
    protected void RaiseSortKeyChanging() { if (SortKeyChanging != null) { SortKeyChanging(this, EventArgs.Empty); } }


    /// <summary>
    /// Notifies that the shape library sort key has changed
    /// </summary>
    protected void RaiseSortKeyChanged() { if (SortKeyChanged != null) { SortKeyChanged(this, EventArgs.Empty); } }


    /// <summary>
    /// Notifies that a shape library property has changed
    /// </summary>
    protected virtual void RaisePropertiesChanged(IEnumerable<ShapeLibraryProperty> properties)
    {
        var evt = PropertiesChanged;

        if (evt != null) { evt(this, new PropertiesChangedEventArgs<ShapeLibraryProperty>(properties)); }
    }


    /// <summary>
    /// Notifies that a root category was added
    /// </summary>
    protected virtual void RaiseCategoryAdded(ICategory category)
    {
        var evt = CategoryAdded;

        if (evt != null) { evt(this, new ItemEventArgs<ICategory>(category)); }
    }


    /// <summary>
    /// Notifies that a root category was removed
    /// </summary>
    protected virtual void RaiseCategoryRemoved(ICategory category)
    {
        // Clear the shape library clipboard if it referenced the to be deleted category
        Clipboard.ClearIfDataBelongsTo(category);

        // Raise event
        var evt = CategoryRemoved;
        if (evt != null) { evt(this, new ItemEventArgs<ICategory>(category)); }
    }


    /// <summary>
    /// Notifies that the order of categories has changed
    /// </summary>
    protected void RaiseCategoryOrderChanged()
    {
        if (CategoryOrderChanged != null) { CategoryOrderChanged(this, EventArgs.Empty); }
    }


    /// <summary>
    /// Notifies that the shape library is about to import categories
    /// </summary>
    protected void RaiseImportStart() { if (ImportStart != null) { ImportStart(this, EventArgs.Empty); } }
    

    /// <summary>
    /// Notifies that the shape library has finished importing categories
    /// </summary>
    protected void RaiseImportEnd() { if (ImportEnd != null) { ImportEnd(this, EventArgs.Empty); } }


    /// <summary>
    /// Requests a <see cref="SynchronizationContext"/> for event raising
    /// </summary>
    protected SynchronizationContext RequestSynchronizationContext()
    {
        var e = new ItemRequestedEventArgs<SynchronizationContext>();

        var evt = SynchronizationContextRequest;
        if (evt != null) { evt(this, e); }

        return e.RequestedItem;
    }

    #endregion


    #region Private members

    // Trial version settings
    private int trialShapesTotal;
    private int trialShapesPerCategory;

    private SynchronizationContext synchronizationContext;


    // Categories
    protected IOrderedByNameCollection<ICategory> OrderedCategories;
    protected IShapeLibraryCollection LibraryCollection;
    private readonly ReadOnlyCollection<ICategory> categories;


    // Properties
    protected SynchronizedValue<bool> LoadingState = new SynchronizedValue<bool>(false);
    protected SynchronizedValue<bool> LoadedState = new SynchronizedValue<bool>(false);
    private SynchronizedValue<bool> synchronizationContextRequested = new SynchronizedValue<bool>(false);

    protected ShapeLibraryAccessRights AccessRightsValue = ShapeLibraryAccessRights.Admin;
    protected string LibraryName = Strings.ShapeLibraryDefaultName;
    protected string SortKeyValue = string.Empty;


    /// <summary>
    /// Handles the Added event of the <see cref="OrderedCategories"/> collection
    /// </summary>
    private void OnCategoryAdded(object sender, ItemEventArgs<ICategory> e)
    {
        RaiseCategoryAdded(e.Item);
    }


    /// <summary>
    /// Handles the OrderChanged event of the <see cref="OrderedCategories"/> collection
    /// </summary>
    private void OnCategoryOrderChanged(object sender, EventArgs e)
    {
        RaiseCategoryOrderChanged();
    }


    /// <summary>
    /// Constructor
    /// </summary>
    public ShapeLibraryBase(IShapeLibraryCollection library, int trialShapesTotal, int trialShapesPerCategory)
    {
        if (library == null) { throw new ArgumentNullException(StringTable.od(-260424181)); }

        LibraryCollection = library;

        // Create the ordered categories collection and its read-only wrapper
        OrderedCategories = new OrderedByNameCollection<ICategory>(SyncRoot, new CategoryComparer());
        categories = OrderedCategories.AsReadOnly();

        // Listen for changes
        OrderedCategories.Added += OnCategoryAdded;
        OrderedCategories.Removed += OnCategoryRemoved;
        OrderedCategories.OrderChanged += OnCategoryOrderChanged;

        // Set trial version settings
        this.trialShapesTotal = trialShapesTotal;
        this.trialShapesPerCategory = trialShapesPerCategory;
    }


    /// <summary>
    /// Handles the Removed event of the <see cref="OrderedCategories"/> collection
    /// </summary>
    private void OnCategoryRemoved(object sender, ItemEventArgs<ICategory> e)
    {
        RaiseCategoryRemoved(e.Item);
    }


    #endregion
}
