using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using System.IO;
using System.Drawing.Imaging;


/// <summary>
/// Represents a shape in the local shape library.
/// </summary>
/// <remarks>
/// This class is thread-safe.
/// </remarks>
internal class CachedShape : Lantevex.QuataTor.Core.ShapeLibrary.Base.Shape
{
	protected IShapeArchive archive;
	// Used to prevent asynchronous requests from starting twice
	protected bool loading;
	protected IShapeImageCaches caches;

	internal CachedShape(Lantevex.QuataTor.Common.Model.ShapeLibrary.ICategory category, IShapeArchive shapeArchive, IShapeImageCaches shapeInfoCache)
		: base(category)
	{
		if (shapeArchive == null)
			throw new ArgumentNullException("shapeArchive");

		if (shapeInfoCache == null)
			throw new ArgumentNullException("shapeInfoCache");

		this.archive = shapeArchive;
		this.caches = shapeInfoCache;

		category.ShapeRemoved += this.OnShapeRemovedFromCategory;
	}


	// This overload of GetProperty adds support for asynchronous requests
	public override Lantevex.QuataTor.Common.Utilities.Requests.IRequest<T> GetProperty<T>(Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty name)
	{
		IRequest<T> request;

		if (name == ShapeProperty.Image)
			request = (IRequest<T>)(object)CreatePreviewRequest();
		else
			request = base.GetProperty<T>(name);

		return request;
	}

	internal void Refresh() {
		this.LoadConfig();
	}

	protected override T OnGetProperty<T>(Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty name)
	{
		T value = default(T);

		switch (name)
		{
			case ShapeProperty.Image:
				Image image;
				lock (SyncRoot)
				{
					if (this.caches.GetShapeThumbnailCache().TryGetValue(this, out image)) {
						// Use cache
						value = (T)((object)image);
						break; 
					}
					else if (this.loading)
					{
						// Can't load in.
						// Another thread (the asynchronous request thread) is doing so. Can't load again, since serializing access to the
						// stream doesn't help, if afterwards the image object in the cache would be replaced by a new object.
						value = default(T);

						break;
					}

					// Set the flag and start the asynchronous load after releasing the lock
					this.loading = true;
				}

				// Start asynchronous load
				Action loadAction = null;
				loadAction = new Action(() =>
				{
					// Load image from archive
					bool loaded = true;
					try
					{
						using (Stream inputStream = this.LoadIconStream())
						{
							if (inputStream != null)
								image = Utils.CreateImageFromStream(inputStream);
							else
							{
								image = null;
								Logger.Verbose("Didn't load image of shape '{0}': No image found", this.name);
							}
						}
					}
					catch (Exception exc)
					{
						loaded = false;
						Logger.Verbose("Loading image threw exception: '{0}' of shape '{1}'", exc, this.name);
					}

					// Use loaded image
					lock (SyncRoot)
					{
						if (loaded)
							this.caches.GetShapeThumbnailCache().Add(this, image);

						this.loading = false;
					}

					// Tell others that load operation is available
					if (loaded)
					{
						this.OnPropertiesChanged(new ShapeProperty[] { ShapeProperty.Image });
						this.OnImageLoaded();
					}
				});

				loadAction.BeginInvoke((ar) => loadAction.EndInvoke(ar), null);
				return (T)((object)image);


			case ShapeProperty.PreviewImage:
				Image previewImage;
				lock (caches.GetShapePreviewCache().SyncRoot)
				{
					if (caches.GetShapePreviewCache().TryGetValue(this, out previewImage))
					{
						// Use cache
						value = (T)((object)previewImage);
						break;
					}

					// Load preview image from archive
					bool success = true;
					try
					{
						using (var inputStream = this.LoadPreviewStream())
						{
							if (inputStream != null)
								previewImage = Utils.CreateImageFromStream(inputStream);
							else
							{
								previewImage = null;
								Logger.Verbose("Didn't load preview image of shape '{0}': No image found", this.name);
							}
						}
					}
					catch (Exception exc)
					{
						success = false;
						Logger.Verbose("Loading preview image threw exception: '{0}' of shape '{1}'", exc, this.name);
					}

					// Use loaded preview image
					if (success)
						caches.GetShapePreviewCache().Add(this, previewImage);
				}
				value = (T)((object)previewImage);
				break;


			case ShapeProperty.Data:
				Stream data;
				lock (caches.GetShapeStreamCache().SyncRoot)
				{
					// Cached?
					if (caches.GetShapeStreamCache().TryGetValue(this, out data))
					{
						// Use cache
						value = (T)((object)data);
						break;
					}

					bool success = true;

					// Load data from archive
					try
					{
						data = this.LoadDataStream();
					}
					catch (Exception exc)
					{
						success = false;

						Logger.Verbose("Loading shape data threw exception: '{0}' of shape '{1}'", exc, this.name);
					}
					if (success && data == null)
						Logger.Verbose("Didn't load data of shape '{0}' from cache: No data found", this.name);

					// Use loaded data
					if (success)
						caches.GetShapeStreamCache().Add(this, data);
				}
				value = (T)((object)data);
				break;

			default:
				return base.OnGetProperty<T>(name);
		}

		return value;
	}

	protected virtual void OnImageLoaded()
	{
	}

	// When this function returns true, the value was set.
	protected bool SetPropertyValue(Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty name, object newValue, bool fireEvent, bool savesShapeInfo)
	{
		bool success = false;
		lock (SyncRoot)
		{
			switch (name)
			{
				case ShapeProperty.Image:
					Image img;
					if (newValue == null)
					{
						SaveIconStream(null);
						img = null;
					}
					else if (newValue is Stream)
					{
						SaveIconStream((Stream)newValue);
						img = Utils.CreateImageFromStream((Stream)newValue);
					}
					else if (newValue is Image)
					{
						using (var s = new MemoryStream())
						{
							((Image)newValue).Save(s, ImageFormat.Png);
							SaveIconStream(s);
						}
						img = Utils.CopyImage((Image)newValue);
					}
					else
						throw new ArgumentException("newValue is not a valid type. Need Stream or Image.");

					caches.GetShapeThumbnailCache().Add(this, img);
					success = true;
					break;

				case ShapeProperty.PreviewImage:
					Image previewImage;
					if (newValue == null)
					{
						SavePreviewStream(null);
						previewImage = null;
					}
					else if (newValue is Stream)
					{
						SavePreviewStream((Stream)newValue);
						previewImage = Utils.CreateImageFromStream((Stream)newValue);
					}
					else if (newValue is Image)
					{
						using (var s = new MemoryStream())
						{
							((Image)newValue).Save(s, ImageFormat.Png);
							SavePreviewStream(s);
						}
						previewImage = Utils.CopyImage((Image)newValue);
					}
					else
						throw new ArgumentException("newValue is not a valid type. Need Stream or Image.");

					caches.GetShapePreviewCache().Add(this, previewImage);
					success = true;
					break;

				case ShapeProperty.Data:
					SaveDataStream((Stream)newValue);
					caches.GetShapeStreamCache().Add(this, (Stream)newValue);
					success = true;
					break;
				default:
					success = base.WriteProperty(name, newValue, false);
					break;
			}

			if (success && savesShapeInfo)
				SaveConfig();
		}

		if (success)
		{
			NotifyShapeChanged();

			if (fireEvent)
			{
				List<ShapeProperty> changed = new List<ShapeProperty>();
				changed.Add(name);
				OnPropertiesChanged(changed);
			}
		}

		return success;
	}
	/// <summary>
	/// Set a single property. After successfully setting the value, is raises PropertyChanged if fireEvent is true
	/// Derived classes can override this method.
	/// </summary>

	protected override bool WriteProperty(Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty name, object newValue, bool fireEvent = true)
	{
		return SetPropertyValue(name, newValue, fireEvent, true);
	}

	/// <summary>
	/// Sets multiple values. Only raises PropertyChanged at the end, but not after each property set.
	/// It saves all settings at the end, not after each one.
	/// </summary>
	protected override IEnumerable<Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty> WriteProperties(System.Collections.Generic.Dictionary<Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty, object> newvalues, bool fireEvent = true)
	{
		List<Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty> changed = new List<Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties.ShapeProperty>();
		lock (SyncRoot)
		{
			foreach (var kvp in newvalues)
			{
				if (SetPropertyValue(kvp.Key, kvp.Value, false, false))
					changed.Add(kvp.Key);
			}
			SaveConfig();
		}

		if (fireEvent && changed.Count > 0)
		{
			OnPropertiesChanged(changed);
		}
		return changed;
	}

	/// <summary>
	/// Gets the image as a IRequest object.
	/// The Abort method aborts the request.
	/// </summary>
	/// <returns>A request object</returns>
	protected virtual IRequest<Image> CreatePreviewRequest()
	{
		SynchronizedValue<bool> isAborted = new SynchronizedValue<bool>();

		var getImage = new Func<Image>(() =>
		{
			if (isAborted.Value)
				throw new RequestAbortedException();

			while (true)
			{
				lock (SyncRoot)
				{
					if (!this.loading)
					{
						this.loading = true;
						break;
					}
					else if (isAborted.Value)
						throw new RequestAbortedException();
				}
				
				Thread.Sleep(1);
			}

			Image image = null;
			try
			{
				lock (SyncRoot)
				{
					if (caches.GetShapeThumbnailCache().TryGetValue(this, out image))
					{
						// Cached
						return image;
					}
					if (isAborted.Value)
						throw new RequestAbortedException();


					try
					{
						using (var inputStream = this.LoadIconStream())
						{
							if (inputStream != null)
								image = Utils.CreateImageFromStream(inputStream);
							else
							{
								image = null;
								Logger.Verbose("Didn't load image of shape '{0}': No image found", this.name);
							}
						}
					}
					catch (Exception exc)
					{
						Logger.Verbose("Loading image threw exception: '{0}' of shape '{1}'", exc, this.name);
					}

				}
			}
			finally
			{
				lock (SyncRoot)
				{
					this.loading = false;
				}
			}
			return image;
		});

		var abort = new Action(() =>
		{
			isAborted.Value = true;
		});

		return new Request<Image>(getImage, abort);
	}

	protected void LoadConfig()
	{
		IShapeConfig info = archive.LoadShapeConfig();
		ReadConfig(info);
	}
	
	protected void SaveConfig()
	{
		lock (SyncRoot)
		{
			ShapeConfig info = new ShapeConfig();
			WriteConfig(info);
			archive.SaveShapeConfig(info);
		}
	}

	protected virtual void ReadConfig(IShapeConfig info)
	{
		lock (SyncRoot)
		{
			name = info.Name;
			sortKey = info.SortKey;
			tags = info.Tags;
			position = info.Position;

			dataFormat = info.DataFormat;
			editShapeName = info.EditShapeName;

		}
	}

	protected virtual void WriteConfig(IShapeConfig info)
	{
		lock (SyncRoot)
		{
			info.Name = this.name;
			info.SortKey = this.sortKey;
			info.Tags = this.tags;
			info.Position = this.position;

			info.DataFormat = this.dataFormat;
			info.EditShapeName = this.editShapeName;
		}
	}

	protected virtual Stream LoadIconStream()
	{
		return archive.LoadShapeIcon();
	}
	protected virtual void SaveIconStream(Stream stream)
	{
		archive.SaveShapeIcon(stream);
	}
	protected virtual Stream LoadPreviewStream()
	{
		return archive.LoadShapePreviewImage();
	}
	protected virtual void SavePreviewStream(Stream stream)
	{
		archive.SaveShapePreviewImage(stream);
	}

	protected virtual Stream LoadDataStream()
	{
	
		return archive.LoadShapeData();
		
	}
	protected virtual void SaveDataStream(Stream stream)
	{
		archive.SaveShapeData(stream);
	}

	protected void NotifyShapeChanged()
	{
		var category = Category as LocalCategory;
		if (category != null)
		{
			var library = category.ShapeLibrary as LocalShapeLibrary;
			if (library != null)
			{
				library.ApplyLoader(category);
			}
		}
	}
	
	private void OnShapeRemovedFromCategory(object sender, Lantevex.QuataTor.Common.Utilities.ItemEventArgs<Lantevex.QuataTor.Common.Model.ShapeLibrary.IShape> e)
	{
		if (e.Item == this)
		{
			Category.ShapeRemoved -= new EventHandler<ItemEventArgs<Lantevex.QuataTor.Common.Model.ShapeLibrary.IShape>>(OnShapeRemovedFromCategory);
			archive.Delete();

			NotifyShapeChanged();
		}
	}
}
