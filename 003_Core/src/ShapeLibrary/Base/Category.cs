/*
 * Abstract base for one node in a tree of shape categories. It keeps the node's metadata, its
 * child categories and shapes in name-ordered collections, and links to its parent category and
 * owning library. The constructors take the lock object from the library or the parent, so a whole
 * tree locks on the same object. Property setters and the deferred property requests all pass
 * through SetPropertyValue, which compares, stores and raises change events. Child-collection
 * events are re-raised as this category's own events. Copy and move are returned as requests:
 * executing one builds a new category under the target, copies a few settings, then recurses into
 * child categories and shapes while reporting progress and honouring abort.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using System.Threading;

using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName;
using Lantevex.QuataTor.Common.Utilities.Collections;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Base
{
	// ReSharper disable EventNeverSubscribedTo.Global
	// ReSharper disable InconsistentlySynchronizedField
	
	abstract class Category:
		ICategory
	{
		#region Events

		public event EventHandler NameChanging;
		public event EventHandler NameChanged;
		public event EventHandler SortKeyChanging;
		public event EventHandler SortKeyChanged;

		public event EventHandler<PropertiesChangedEventArgs<CategoryProperty>> PropertiesChanged;

		public event EventHandler<ItemEventArgs<ICategory>> CategoryAdded;
		public event EventHandler<ItemEventArgs<IShape>> ShapeAdded;
		public event EventHandler<ItemEventArgs<ICategory>> CategoryRemoved;
		public event EventHandler<ItemEventArgs<IShape>> ShapeRemoved;
		public event EventHandler CategoryOrderChanged;
		public event EventHandler ShapeOrderChanged;
		public event EventHandler IsExpandedChanged;
		
		#endregion Events

		/// <summary>
		/// Name starts as the localized default; like every settable property it changes only
		/// through SetPropertyValue, which raises NameChanging/NameChanged around the assignment.
		/// </summary>
		protected string categoryName = Common.Localization.Strings.CategoryDefaultName;
		protected string sortKeyText = string.Empty;
		protected ShapeIconSize iconSizeValue = ShapeIconSize.Size32;
		protected bool showNamesFlag = true;

		protected string slugText = string.Empty;

		protected string authorText = string.Empty;
		protected string authorWebsiteText = string.Empty;
		protected string licenseText = string.Empty;
		protected string licenseLinkText = string.Empty;
		protected string descriptionText = string.Empty;
		protected string tagsText = string.Empty;

		protected bool paidFlag = false;
		protected decimal costValue = 0m;

		/// <summary>
		/// The icon and screenshot are owned by this category: SetPropertyValue disposes the
		/// previous image before storing the result of Utils.CopyImage, and Dispose releases both.
		/// </summary>
		private Image icon = null;
		private Image screenshot = null;

		protected bool publicFlag = false;
		protected bool featuredFlag = false;
		protected int trialShapeLimit = -2;
		protected bool expandedFlag = true;

		protected string lastModifiedText;
		/// <summary>
		/// A negative value means no count is cached, so ShapeCount counts recursively; it is
		/// written through CategoryProperty.ShapeCount.
		/// </summary>
		protected int cachedShapeCount = -1;

		/// <summary>
		/// Both child collections are built over SyncRoot in the private constructor; their
		/// read-only wrappers are created once there and handed out by Categories and Shapes.
		/// </summary>
		protected IOrderedByNameCollection<ICategory> categoryList;
		private ReadOnlyCollection<ICategory> readOnlyCategories;
		protected IOrderedByNameCollection<IShape> shapeList;
		private ReadOnlyCollection<IShape> readOnlyShapes;

		protected IShapeLibrary shapeLibraryRef;
		protected ICategory parentCategoryRef;

		private object syncRoot;

		/// <summary>
		/// Constructor for a top-level category: it shares the library's lock and has no parent.
		/// </summary>
		protected Category(IShapeLibrary shapeLibrary):
			this(shapeLibrary.SyncRoot)
		{
			shapeLibraryRef = shapeLibrary;
			parentCategoryRef = null;
		}

		/// <summary>
		/// Constructor for a subcategory: it shares the parent's lock and inherits the parent's
		/// library, so every node under one root uses one lock.
		/// </summary>
		protected Category(ICategory parentCategory):
			this(parentCategory.SyncRoot)
		{
			shapeLibraryRef = parentCategory.ShapeLibrary;
			parentCategoryRef = parentCategory;
		}

		/// <summary>
		/// SetSyncRoot must run first because both collections are constructed with SyncRoot. The
		/// collection events are then forwarded, so adding or removing a child raises
		/// CategoryAdded, ShapeRemoved and the like on this category.
		/// </summary>
		private Category(object syncRoot)
		{
			SetSyncRoot(syncRoot);

			categoryList = new OrderedByNameCollection<ICategory>(SyncRoot, new CategoryComparer());
			shapeList = new OrderedByNameCollection<IShape>(SyncRoot, new ShapeSortComparer());
			readOnlyShapes = shapeList.AsReadOnly();
			readOnlyCategories = categoryList.AsReadOnly();

			categoryList.Added += (_, e) => RaiseCategoryAdded(e.Item);
			categoryList.Removed += (_, e) => RaiseCategoryRemoved(e.Item);
			categoryList.OrderChanged += (_, __) => RaiseCategoryOrderChanged();

			shapeList.Added += (_, e) => RaiseShapeAdded(e.Item);
			shapeList.Removed += (_, e) => RaiseShapeRemoved(e.Item);
			shapeList.OrderChanged += (_, __) => RaiseShapeOrderChanged();
		}

		public abstract IRequest<ICategory> AddCategory(string name);

		public abstract IRequest<IShape> AddShape(Image image, Image thumbnail, System.IO.Stream reference, 
			string name, string extension, PointF? dimensions, string layoutSVG = null, string coordinateLookup = "");

		public abstract void Export(string path);

		public object SyncRoot
		{
			get { return syncRoot; }
		}

		protected void SetSyncRoot(object syncRoot)
		{
			this.syncRoot = syncRoot;
		}

		public IShapeLibrary ShapeLibrary
		{
			get { return shapeLibraryRef; }
		}

		/// <summary>
		/// Recurses up the parent chain; for a grandchild it returns parent.parent, and a top-level
		/// category returns itself.
		/// </summary>
		public ICategory RootCategory
		{
			get
			{
				lock(SyncRoot)
				{
					return parentCategoryRef == null ? this : parentCategoryRef.RootCategory;
				}
			}
		}

		public ICategory ParentCategory
		{
			get
			{
				lock(SyncRoot)
				{
					return parentCategoryRef;
				}
			}
		}

		public string Name
		{
			get
			{
				lock(SyncRoot)
				{
					return categoryName;
				}
			}
			set { SetPropertyValue(CategoryProperty.Name, value, true); }
		}

		public string SortKey
		{
			get
			{
				lock(SyncRoot)
				{
					return sortKeyText;
				}
			}
			set { SetPropertyValue(CategoryProperty.SortKey, value, true); }
		}

		public ShapeIconSize ShapeIconSize
		{
			get
			{
				lock(SyncRoot)
				{
					return iconSizeValue;
				}
			}
			set { SetPropertyValue(CategoryProperty.ShapeIconSize, value, true); }
		}

		public bool ShowShapeNames
		{
			get
			{
				lock(SyncRoot)
				{
					return showNamesFlag;
				}
			}
			set { SetPropertyValue(CategoryProperty.ShowShapeNames, value, true); }
		}

		public string Slug
		{
			get
			{
				lock(SyncRoot)
				{
					return slugText;
				}
			}
			set { SetPropertyValue(CategoryProperty.Slug, value, true); }
		}

		public string Author
		{
			get
			{
				lock(SyncRoot)
				{
					return authorText;
				}
			}
			set { SetPropertyValue(CategoryProperty.Author, value, true); }
		}

		public string AuthorWebsite
		{
			get
			{
				lock(SyncRoot)
				{
					return authorWebsiteText;
				}
			}
			set { SetPropertyValue(CategoryProperty.AuthorWebsite, value, true); }
		}

		public string License
		{
			get
			{
				lock(SyncRoot)
				{
					return licenseText;
				}
			}
			set { SetPropertyValue(CategoryProperty.License, value, true); }
		}

		public string LicenseLink
		{
			get
			{
				lock(SyncRoot)
				{
					return licenseLinkText;
				}
			}
			set { SetPropertyValue(CategoryProperty.LicenseLink, value, true); }
		}

		public string Description
		{
			get
			{
				lock(SyncRoot)
				{
					return descriptionText;
				}
			}
			set { SetPropertyValue(CategoryProperty.Description, value, true); }
		}

		public string Tags
		{
			get
			{
				lock(SyncRoot)
				{
					return tagsText;
				}
			}
			set { SetPropertyValue(CategoryProperty.Tags, value, true); }
		}

		public bool IsPaid
		{
			get
			{
				lock(SyncRoot)
				{
					return paidFlag;
				}
			}
			set { SetPropertyValue(CategoryProperty.IsPaid, value, true); }
		}

		public decimal Cost
		{
			get
			{
				lock(SyncRoot)
				{
					return costValue;
				}
			}
			set { SetPropertyValue(CategoryProperty.Cost, value, true); }
		}

		/// <summary>
		/// Reading the icon of a subcategory throws; SetPropertyValue applies the same root-only
		/// rule on write.
		/// </summary>
		public virtual Image Icon
		{
			get
			{
				lock(SyncRoot)
				{
					if(parentCategoryRef != null)
						throw new NotSupportedException("Image icons are supported only for root category.");
					return icon;
				}
			}
			set { SetPropertyValue(CategoryProperty.Icon, value, true); }
		}

		public virtual Image Screenshot
		{
			get
			{
				lock(SyncRoot)
				{
					if(parentCategoryRef != null)
						throw new NotSupportedException("Screenshots are supported only for root category.");
					return screenshot;
				}
			}
			set { SetPropertyValue(CategoryProperty.Screenshot, value, true); }
		}

		public bool IsPublic
		{
			get
			{
				lock(SyncRoot)
				{
					return publicFlag;
				}
			}
			set { SetPropertyValue(CategoryProperty.IsPublic, value, true); }
		}

		public bool IsFeatured
		{
			get
			{
				lock(SyncRoot)
				{
					return featuredFlag;
				}
			}
			set { SetPropertyValue(CategoryProperty.IsFeatured, value, true); }
		}

		public int TrialShapesPerCategory
		{
			get
			{
				lock(SyncRoot)
				{
					return trialShapeLimit;
				}
			}
			set { SetPropertyValue(CategoryProperty.TrialShapesPerCategory, value, true); }
		}

		/// <summary>
		/// With no cached value, a category holding 3 shapes and one child holding 2 reports 5. Any
		/// cached value of zero or more is returned unchanged.
		/// </summary>
		public int ShapeCount
		{
			get
			{
				lock(SyncRoot)
				{
					return cachedShapeCount < 0 ? CountShapes() : cachedShapeCount;
				}
			}
		}

		/// <summary>
		/// A category with no library is treated as read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				lock(SyncRoot)
				{
					return shapeLibraryRef != null ? shapeLibraryRef.IsReadOnly : true;
				}
			}
		}

		public bool IsExpanded
		{
			get
			{
				lock(SyncRoot)
				{
					return expandedFlag;
				}
			}
			// The flag is changed under the lock, but IsExpandedChanged is raised after it is
			// released and only when the value actually differs.
			set
			{
				lock(SyncRoot)
				{
					if(value == expandedFlag)
						return;
					expandedFlag = value;
				}
				RaiseIsExpandedChanged();
			}
		}

		public IEnumerable<ICategory> Categories
		{
			get { return readOnlyCategories; }
		}

		public IEnumerable<IShape> Shapes
		{
			get { return readOnlyShapes; }
		}

		/// <summary>
		/// Counts steps up to the top-level category: 0 for a top-level category, 1 for its child.
		/// </summary>
		public int Depth
		{
			get
			{
				var depth = 0;

				lock(SyncRoot)
				{
					ICategory category = this;
					while(category.ParentCategory != null)
					{
						category = category.ParentCategory;
						depth++;
					}
				}

				return depth;
			}
		}

		/// <summary>
		/// Longest downward path of subcategories: 0 for a category with no children, 1 if its
		/// children are all leaves, 2 if some child has its own children.
		/// </summary>
		public int Height
		{
			get
			{
				var height = 0;

				lock(SyncRoot)
				{
					if(categoryList.Count > 0)
					{
						height++;

						var childHeight = 0;
						foreach(var childCategory in categoryList)
							childHeight = Math.Max(childHeight, childCategory.Height);
						height += childHeight;
					}
				}

				return height;
			}
		}

		/// <summary>
		/// Position in the parent's list, otherwise in the library's list, otherwise 0. The casts
		/// require the parent to be a Category and the library a ShapeLibraryBase.
		/// </summary>
		public int Index
		{
			get
			{
				lock(SyncRoot)
				{
					return parentCategoryRef != null ? ((Category)parentCategoryRef).IndexOfCategory(this) :
						shapeLibraryRef != null ? ((ShapeLibraryBase)shapeLibraryRef).IndexOfCategory(this) : 0;
				}
			}
		}

		/// <summary>
		/// A null value is reported as an empty string.
		/// </summary>
		public virtual string LastModifiedBy
		{
			get
			{
				lock(SyncRoot)
				{
					return lastModifiedText ?? string.Empty;
				}
			}
		}

		/// <summary>
		/// Climbs parent categories until it reaches the library and returns that library's
		/// context; returns null when neither link is one of the concrete types.
		/// </summary>
		internal SynchronizationContext GetSynchronizationContext()
		{
			if(parentCategoryRef is Category)
			{
				var parentCategory = (Category)parentCategoryRef;
				return parentCategory.GetSynchronizationContext();
			} else if(shapeLibraryRef is ShapeLibraryBase)
			{
				var shapeLibrary = (ShapeLibraryBase)shapeLibraryRef;
				return shapeLibrary.GetSynchronizationContext();
			}
			return null;
		}

		/// <summary>
		/// Nothing changes until the returned request executes; it then notifies like a direct
		/// property set.
		/// </summary>
		public virtual IRequest SetProperty(CategoryProperty property, object value)
		{
			return new Request(() => SetPropertyValue(property, value, true));
		}

		public virtual IRequest SetProperties(Dictionary<CategoryProperty, object> properties)
		{
			return new Request(() => SetPropertyValues(properties, true));
		}

		/// <summary>
		/// Releases only the two images; child categories and shapes are not disposed here.
		/// </summary>
		public virtual void Dispose()
		{
			lock(SyncRoot)
			{
				if(icon != null)
				{
					icon.Dispose();
					icon = null;
				}
				if(screenshot != null)
				{
					screenshot.Dispose();
					screenshot = null;
				}
			}
		}

		/// <summary>
		/// On execution it picks a name not yet used by a child, delegates to the subclass's
		/// AddCategory(name), and forwards that request's progress. Aborting before the inner
		/// request exists does nothing.
		/// </summary>
		public virtual IRequest<ICategory> AddCategory()
		{
			Request<ICategory> request = null;
			IRequest<ICategory> subRequest = null;
			request = new Request<ICategory>(() =>
			{
				var name = GenerateSubCategoryName(Common.Localization.Strings.SubCategoryDefaultName);
				subRequest = AddCategory(name);
				subRequest.Progress += (_, e) => request.OnProgress(e.Progress);
				return subRequest.Execute();
			}, () => {
				if(subRequest != null)
					subRequest.Abort(false);
			});
			return request;
		}

		/// <summary>
		/// Removal happens when the request executes; the collection's Removed event then runs
		/// RaiseCategoryRemoved, which clears matching clipboard data.
		/// </summary>
		public virtual IRequest<bool> RemoveCategory(ICategory category)
		{
			return new Request<bool>(() =>
				categoryList.Remove(category));
		}

		public virtual IRequest<bool> RemoveShape(IShape shape)
		{
			return new Request<bool>(() => shapeList.Remove(shape));
		}

		/// <summary>
		/// Copies into another category never use overwrite; only the library overload can request
		/// it.
		/// </summary>
		public virtual IRequest<ICategory> CopyTo(ICategory targetCategory,
			Action<ICategory> argsCreated)
		{
			if(targetCategory == null) throw new ArgumentNullException("targetCategory");

			return CopyTo(targetCategory, argsCreated, false);
		}

		public virtual IRequest<ICategory> CopyTo(IShapeLibrary targetShapeLibrary,
			Action<ICategory> argsCreated = null, bool overwrite = false)
		{
			if(targetShapeLibrary == null) throw new ArgumentNullException("targetShapeLibrary");

			return CopyTo((object)targetShapeLibrary, argsCreated, overwrite);
		}

		/// <summary>
		/// Progress is scaled by 2 + all descendant categories + all shapes: the first two units
		/// cover creating the new category and copying its settings, and the rest covers the
		/// children. With 3 own shapes and one child holding 2 shapes, the totals are 1 and 5, so
		/// the divisor is 8. Creating the category reports 0 to 1/8, settings up to about 1.98/8,
		/// and the child copy 2/8 to 4/8.
		/// </summary>
		private IRequest<ICategory> CopyTo(object target, Action<ICategory> argsCreated, bool overwrite)
		{
			Request<ICategory> request = null;
			var syncLock = new object();
			IRequestBase activeRequest = null;

			var targetShapeLibrary = target as IShapeLibrary;
			var targetCategory = target as ICategory;
			if(targetShapeLibrary == null && targetCategory == null)
				throw new ArgumentException("Invalid target type.", "target");

			request = new Request<ICategory>(() =>
			{
				if(targetCategory != null)
				{
					// Checked at execution time; copying into itself or a descendant would recurse
					// into the copy as it grows.
					if(targetCategory == this || targetCategory.IsDescendantOf(this))
						throw new InvalidOperationException("Cannot copy a category into one of its descendants.");
				}

				// Overwrite returns this category unchanged when it already sits directly under
				// the target. Otherwise it first removes a same-named category from the target.
				if(overwrite)
				{
					if(targetShapeLibrary != null && targetShapeLibrary.Categories.Contains(this) ||
						targetCategory != null && targetCategory.Categories.Contains(this))
						return this;
					
					IRequest<bool> removeSameNameRequest = null;
					if(targetShapeLibrary != null)
					{
						var sameNameCategory = targetShapeLibrary.Categories.FirstOrDefault(a => a.Name == Name);
						if(sameNameCategory != null)
						{
							removeSameNameRequest = targetShapeLibrary.RemoveCategory(sameNameCategory);
						}
					} else
					{
						var sameNameCategory = targetCategory.Categories.FirstOrDefault(a => a.Name == Name);
						if(sameNameCategory != null)
						{
							removeSameNameRequest = targetCategory.RemoveCategory(sameNameCategory);
						}
					}
					if(removeSameNameRequest != null)
					{
						// The removal step's progress is reported as 0 whatever the removal itself
						// reports.
						EventHandler<ProgressEventArgs> requestProgress = (__, e) => request.OnProgress(0);
						removeSameNameRequest.Progress += requestProgress;
						// The abort check and the publishing of the running sub-request happen
						// under one lock. The abort callback therefore either sees this
						// sub-request and aborts it, or the abort was already recorded and
						// execution stops here.
						lock(syncLock)
						{
							if(request.IsAborted)
								throw new RequestAbortedException();
							activeRequest = removeSameNameRequest;
						}
						removeSameNameRequest.Execute();
					}
				}

				// Totals are taken before copying starts, so the progress divisor stays fixed for
				// the whole request.
				var categoryCountTotal = CountCategories();
				var shapeCountTotal = ShapeCount;

				// The target generates a unique name from this category's name, so the copy can
				// end up named, for example, "Icons 2" if "Icons" is taken.
				var newParentCategory = targetShapeLibrary != null ? targetShapeLibrary.AddCategory(targetShapeLibrary.GenerateRootCategoryName(Name)) :
					targetCategory.AddCategory(targetCategory.GenerateSubCategoryName(Name));
				newParentCategory.Progress += (__, e) => request.OnProgress(e.Progress / (2f + categoryCountTotal + shapeCountTotal));
				lock(syncLock)
				{
					if(request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = newParentCategory;
				}
				var newCategory = newParentCategory.Execute();

				// Only the sort key, icon size and name display are copied. Author, license,
				// pricing, tags, images and the other metadata are not carried over.
				var propertiesRequest = newCategory.SetProperties(new Dictionary<CategoryProperty, object>
				{
					{CategoryProperty.SortKey, SortKey},
					{CategoryProperty.ShapeIconSize, ShapeIconSize},
					{CategoryProperty.ShowShapeNames, ShowShapeNames}
				});
				propertiesRequest.Progress += (_, e) => request.OnProgress((1 + e.Progress * 0.98f) / (2f + categoryCountTotal + shapeCountTotal));
				lock(syncLock)
				{
					if(request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = propertiesRequest;
				}
				propertiesRequest.Execute();

				// The callback sees the new category after its settings are applied but before any
				// children are copied into it.
				if(argsCreated != null)
				{
					argsCreated(newCategory);
				}

				var completedWork = 0;

				List<ICategory> categories;
				// Children are snapshotted under the lock and copied without holding it, so
				// sub-requests can run while the tree changes.
				lock(SyncRoot)
				{
					categories = new List<ICategory>(categoryList);
				}
				foreach(var category in categories)
				{
					var shapeCount = category.ShapeCount;
					var descendantCount = ((Category)category).CountCategories();
					// Each child is copied recursively into the new category, with no callback and
					// without overwrite. Its slice of progress is weighted by its shapes plus its
					// descendant categories.
					var categoryRequest = category.CopyTo(newCategory, null);
					categoryRequest.Progress += (_, e) => request.OnProgress((2f + completedWork + e.Progress * (shapeCount + descendantCount)) / (2f + categoryCountTotal + shapeCountTotal));
					lock(syncLock)
					{
						if(request.IsAborted)
							throw new RequestAbortedException();
						activeRequest = categoryRequest;
					}
					categoryRequest.Execute();
					// completedWork advances by the same weight that was used to scale this
					// child's progress, so the next child's progress starts where this one ended.
					completedWork += shapeCount + descendantCount;
				}

				List<IShape> shapes;
				lock(SyncRoot)
				{
					shapes = new List<IShape>(shapeList);
				}
				foreach(var shape in shapes)
				{
					var shapeRequest = shape.CopyTo(newCategory);
					shapeRequest.Progress += (_, e) => request.OnProgress((2f + completedWork + e.Progress) / (2f + categoryCountTotal + shapeCountTotal));
					lock(syncLock)
					{
						if(request.IsAborted)
							throw new RequestAbortedException();
						activeRequest = shapeRequest;
					}
					shapeRequest.Execute();
					completedWork++;
				}
				
				return newCategory;
			}, () =>
			{
				lock(syncLock)
				{
					if(activeRequest != null) activeRequest.Abort(false);
				}
			});
			return request;
		}

		public virtual IRequest<ICategory> MoveTo(ICategory targetCategory)
		{
			if(targetCategory == null)
				throw new ArgumentNullException("targetCategory");

			return MoveTo((object)targetCategory);
		}

		public virtual IRequest<ICategory> MoveTo(IShapeLibrary targetShapeLibrary)
		{
			if(targetShapeLibrary == null)
				throw new ArgumentNullException("targetShapeLibrary");

			return MoveTo((object)targetShapeLibrary);
		}

		/// <summary>
		/// A move is a full copy followed by removal from the old parent or library. The request
		/// therefore returns the new copy, not this instance. The copy reports progress 0 to 0.98
		/// and the removal 0.98 to 1.
		/// </summary>
		private IRequest<ICategory> MoveTo(object target)
		{
			Request<ICategory> request = null;
			var syncLock = new object();
			IRequestBase activeRequest = null;

			var targetShapeLibrary = target as IShapeLibrary;
			var targetCategory = target as ICategory;
			if(targetShapeLibrary == null && targetCategory == null)
				throw new ArgumentException("Invalid target type.", "target");

			request = new Request<ICategory>(() =>
			{
				// Already directly under the target: nothing is copied, and this instance is
				// returned.
				if(targetShapeLibrary != null && shapeLibraryRef == targetShapeLibrary && parentCategoryRef == null ||
					targetCategory != null && parentCategoryRef == targetCategory)
					return this;

				if(targetCategory != null)
				{
					if(targetCategory == this || targetCategory.IsDescendantOf(this))
						throw new InvalidOperationException("Cannot move a category into one of its descendants.");
				}

				var copyRequest = targetShapeLibrary != null ? CopyTo(targetShapeLibrary, null) : CopyTo(targetCategory, null);

				ICategory newCategory;
				lock(syncLock)
				{
					if(request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = copyRequest;
				}
				EventHandler<ProgressEventArgs> copyProgress = (_, e) => request.OnProgress(e.Progress * 0.98f);
				copyRequest.Progress += copyProgress;
				newCategory = copyRequest.Execute();

				// A subcategory is removed from its parent; a top-level category is removed from
				// its library.
				var oldParent = parentCategoryRef;
				
				var removeRequest = oldParent != null ? oldParent.RemoveCategory(this) : shapeLibraryRef.RemoveCategory(this);
				lock(syncLock)
				{
					if(request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = removeRequest;
				}
				EventHandler<ProgressEventArgs> removeProgress = (__, e) => request.OnProgress(0.98 + (e.Progress * 0.02));
				removeRequest.Progress += removeProgress;
				removeRequest.Execute();

				return newCategory;
			}, () =>
			{
				lock(syncLock)
				{
					if(activeRequest != null)
					{
						activeRequest.Abort(false);
						activeRequest = null;
					}
				}
			});
			return request;
		}

		/// <summary>
		/// Walks the parent chain without locking. A category is not its own descendant, and a
		/// top-level category is a descendant of nothing.
		/// </summary>
		public bool IsDescendantOf(ICategory category)
		{
			if(parentCategoryRef == null) return false;
			if(parentCategoryRef == category) return true;
			return parentCategoryRef.IsDescendantOf(category);
		}

		public void ExpandAll()
		{
			SetExpandedRecursive(true);
		}

		public void CollapseAll()
		{
			SetExpandedRecursive(false);
		}

		/// <summary>
		/// Sums the shapes of the whole subtree by recursive CountShapes calls, so cached counts
		/// are not used at any level.
		/// </summary>
		public int CountShapes()
		{
			lock(SyncRoot)
			{
				var count = shapeList.Count;
				foreach(var category in categoryList)
					count += category.CountShapes();
				return count;
			}
		}

		/// <summary>
		/// Value must unbox to the property's type, or the cast throws; a null Tags value throws at
		/// Split. Name and SortKey events fire inside the lock. PropertiesChanged fires after the
		/// lock is released, only when notify is set and the stored value actually changed. Returns
		/// whether it changed.
		/// </summary>
		protected virtual bool SetPropertyValue(CategoryProperty property, object value, bool notify)
		{
			var changed = false;

			lock(SyncRoot)
			{
				switch(property)
				{
				case CategoryProperty.Name:
					if((string)value != categoryName)
					{
						RaiseNameChanging();
						categoryName = (string)value;
						RaiseNameChanged();
						changed = true;
					}
					break;
				case CategoryProperty.SortKey:
					if((string)value != sortKeyText)
					{
						RaiseSortKeyChanging();
						sortKeyText = (string)value;
						RaiseSortKeyChanged();
						changed = true;
					}
					break;
				case CategoryProperty.ShapeIconSize:
					if((ShapeIconSize)value != iconSizeValue)
					{
						iconSizeValue = (ShapeIconSize)value;
						changed = true;
					}
					break;
				case CategoryProperty.ShowShapeNames:
					if((bool)value != showNamesFlag)
					{
						showNamesFlag = (bool)value;
						changed = true;
					}
					break;
				case CategoryProperty.Slug:
					if((string)value != slugText)
					{
						slugText = (string)value;
						changed = true;
					}
					break;
				case CategoryProperty.Author:
					if((string)value != authorText)
					{
						authorText = (string)value;
						changed = true;
					}
					break;
				case CategoryProperty.AuthorWebsite:
					if((string)value != authorWebsiteText)
					{
						authorWebsiteText = (string)value;
						changed = true;
					}
					break;
				case CategoryProperty.License:
					if((string)value != licenseText)
					{
						licenseText = (string)value;
						changed = true;
					}
					break;
				case CategoryProperty.LicenseLink:
					if((string)value != licenseLinkText)
					{
						licenseLinkText = (string)value;
						changed = true;
					}
					break;
				case CategoryProperty.Description:
					if((string)value != descriptionText)
					{
						descriptionText = (string)value;
						changed = true;
					}
					break;
				case CategoryProperty.Tags:
					// Tags are split on commas, trimmed, stripped of empties and de-duplicated
					// case-insensitively, keeping the first spelling. For example " red,Blue, red
					// ,,blue" becomes "red, Blue", so inputs that differ only in this way raise no
					// change.
					var tags = string.Join(", ", ((string)value).Split(',').Select(a => a.Trim()).Where(a => !string.IsNullOrEmpty(a)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray());
					if(tags != tagsText)
					{
						tagsText = tags;
						changed = true;
					}
					break;
				case CategoryProperty.IsPaid:
					if((bool)value != paidFlag)
					{
						paidFlag = (bool)value;
						changed = true;
					}
					break;
				case CategoryProperty.Cost:
					if((decimal)value != costValue)
					{
						costValue = (decimal)value;
						changed = true;
					}
					break;
				case CategoryProperty.Icon:
					if(parentCategoryRef != null)
						throw new NotSupportedException("Image icons are supported only for root category.");
					// Images are compared by reference, so passing the same instance again is a
					// no-op. Otherwise the old image is disposed before the new copy is stored.
					if((Image)value != icon)
					{
						if(icon != null)
							icon.Dispose();
						icon = Utils.CopyImage((Image)value);
						changed = true;
					}
					break;
				case CategoryProperty.Screenshot:
					if(parentCategoryRef != null)
						throw new NotSupportedException("Screenshots are supported only for root category.");
					if((Image)value != screenshot)
					{
						if(screenshot != null)
							screenshot.Dispose();
						screenshot = Utils.CopyImage((Image)value);
						changed = true;
					}
					break;
				case CategoryProperty.IsPublic:
					if((bool)value != publicFlag)
					{
						publicFlag = (bool)value;
						changed = true;
					}
					break;
				case CategoryProperty.IsFeatured:
					if((bool)value != featuredFlag)
					{
						featuredFlag = (bool)value;
						changed = true;
					}
					break;
				case CategoryProperty.TrialShapesPerCategory:
					if((int?)value != trialShapeLimit)
					{
						trialShapeLimit = (int)value;
						changed = true;
					}
					break;
				// Setting this stores a cached count, which ShapeCount then returns instead of
				// counting; a negative value restores live counting.
				case CategoryProperty.ShapeCount:
					if((int)value != cachedShapeCount)
					{
						cachedShapeCount = (int)value;
						changed = true;
					}
					break;
				}
			}

			if(notify && changed)
			{
				var category = this;
				category.RaisePropertiesChanged(new List<CategoryProperty> {property});
			}

			return changed;
		}

		/// <summary>
		/// Each value is set without its own notification, and then a single PropertiesChanged
		/// lists all keys that actually changed. Those keys are also returned, so an unchanged
		/// value produces neither an event nor an entry.
		/// </summary>
		protected virtual IEnumerable<CategoryProperty> SetPropertyValues(
			Dictionary<CategoryProperty, object> properties, bool notify)
		{
			var remaining = new List<CategoryProperty>();

			foreach(var pair in properties)
			{
				if(SetPropertyValue(pair.Key, pair.Value, false))
					remaining.Add(pair.Key);
			}
			if(notify && remaining.Count > 0)
			{
				RaisePropertiesChanged(remaining);
			}

			return remaining;
		}

		/// <summary>
		/// Expanding recurses through every descendant and then expands this category. Collapsing
		/// sets IsExpanded to false only on the direct children, leaving this category and deeper
		/// levels unchanged.
		/// </summary>
		protected virtual void SetExpandedRecursive(bool expand)
		{
			lock(SyncRoot)
			{
				foreach(var category in categoryList)
				{
					if(expand)
						category.ExpandAll();
					else
						category.IsExpanded = false;
				}
				if(expand)
					IsExpanded = expand;
			}
		}

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe on another thread between the
		/// null check and the call cannot cause a null invocation.
		/// </summary>
		protected void RaiseNameChanging()
		{
			var handler = NameChanging;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void RaiseNameChanged()
		{
			var handler = NameChanged;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void RaiseSortKeyChanging()
		{
			var handler = SortKeyChanging;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void RaiseSortKeyChanged()
		{
			var handler = SortKeyChanged;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected virtual void RaisePropertiesChanged(IEnumerable<CategoryProperty> properties)
		{
			var handler = PropertiesChanged;
			if(handler != null)
				handler(this, new PropertiesChangedEventArgs<CategoryProperty>(properties));
		}

		protected virtual void RaiseCategoryAdded(ICategory category)
		{
			var handler = CategoryAdded;
			if(handler != null)
				handler(this, new ItemEventArgs<ICategory>(category));
		}

		protected virtual void RaiseShapeAdded(IShape shape)
		{
			var handler = ShapeAdded;
			if(handler != null)
				handler(this, new ItemEventArgs<IShape>(shape));
		}

		/// <summary>
		/// Any clipboard data belonging to the removed category is cleared before listeners are
		/// notified. This requires shapeLibraryRef to be set.
		/// </summary>
		protected virtual void RaiseCategoryRemoved(ICategory category)
		{
			shapeLibraryRef.Clipboard.ClearIfDataBelongsTo(category);
			var handler = CategoryRemoved;
			if(handler != null)
				handler(this, new ItemEventArgs<ICategory>(category));
		}

		protected virtual void RaiseShapeRemoved(IShape shape)
		{
			shapeLibraryRef.Clipboard.ClearIfDataBelongsTo(shape);
			var handler = ShapeRemoved;
			if(handler != null)
				handler(this, new ItemEventArgs<IShape>(shape));
		}

		protected void RaiseCategoryOrderChanged()
		{
			var handler = CategoryOrderChanged;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected  void RaiseShapeOrderChanged()
		{
			var handler = ShapeOrderChanged;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		protected virtual void RaiseIsExpandedChanged()
		{
			var handler = IsExpandedChanged;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Counts all descendant categories, excluding this one: two children that each have one
		/// child give 4. Every child must be a Category for the cast.
		/// </summary>
		private int CountCategories()
		{
			lock(SyncRoot)
			{
				var categoryCount = categoryList.Count;

				foreach(var category in categoryList)
					categoryCount += ((Category)category).CountCategories();

				return categoryCount;
			}
		}

		/// <summary>
		/// Reads the collection without taking the lock.
		/// </summary>
		public int IndexOfCategory(ICategory category)
		{
			return categoryList.IndexOf(category);
		}

		public int IndexOfShape(IShape shape)
		{
			return shapeList.IndexOf(shape);
		}

		/// <summary>
		/// The prefix is used as-is if free. Otherwise numbering starts at 2: with "Icons" and
		/// "Icons 2" taken, the result is "Icons 3". Only direct children are checked.
		/// </summary>
		public string GenerateSubCategoryName(string namePrefix)
		{
			var name = namePrefix;
			var i = 1;
			lock(SyncRoot)
			{
				while(categoryList.FirstOrDefault(a => a.Name == name) != null)
				{
					name = string.Format("{0} {1}", namePrefix, ++i);
				}
			}
			return name;
		}

		/// <summary>
		/// Same numbering as GenerateSubCategoryName, checked against this category's own shapes
		/// only.
		/// </summary>
		public string GenerateShapeName(string namePrefix)
		{
			var name = namePrefix;
			var i = 1;
			lock(SyncRoot)
			{
				while(shapeList.FirstOrDefault(a => a.Name == name) != null)
				{
					name = string.Format("{0} {1}", namePrefix, ++i);
				}
			}
			return name;
		}
	}
}
