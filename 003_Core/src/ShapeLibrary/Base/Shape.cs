using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.PropertyEvents;
using Lantevex.QuataTor.Common.Utilities.Requests;
using System.IO;
using System.Threading;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Base
{
	using System.Drawing;

	internal abstract class Shape : IDisposable, IShape, INamed
	{
		#region Protected Fields

		protected PointF? position;

		protected string name = Strings.ShapeDefaultName;

		protected string sortKey = string.Empty;

		protected string tags = string.Empty;

		protected string dataFormat = string.Empty;

		protected string editShapeName = string.Empty;

		#endregion

		#region Private Fields

		private ICategory category;

		private Image icon;

		private Image previewImage;

		private Stream data;

		#endregion

		#region Constructors

		protected internal Shape(ICategory category)
		{
			if (category == null)
				throw new ArgumentNullException("category");
			SetSyncRoot(category.SyncRoot);
			this.category = category;
		}

		#endregion

		#region IShape Members

		#region Events

		public event EventHandler NameChanging;

		public event EventHandler NameChanged;

		public event EventHandler SortKeyChanging;

		public event EventHandler SortKeyChanged;

		public event EventHandler<PropertiesChangedEventArgs<ShapeProperty>> PropertiesChanged;

		#endregion

		private object syncRoot;

		public object SyncRoot
		{
			get { return syncRoot; }
		}

		private void SetSyncRoot(object syncRoot)
		{
			this.syncRoot = syncRoot;
		}

		public ICategory Category
		{
			get
			{
				lock (SyncRoot) return category;
			}
		}

		public string Name
		{
			get
			{
				return Get<string>(ShapeProperty.Name);
			}
			set
			{
				WriteProperty(ShapeProperty.Name, value, true);
			}
		}

		public string SortKey
		{
			get
			{
				return Get<string>(ShapeProperty.SortKey);
			}
			set
			{
				WriteProperty(ShapeProperty.SortKey, value, true);
			}
		}

		public Image Icon
		{
			get
			{
				return Get<Image>(ShapeProperty.Icon);
			}
			set
			{
				WriteProperty(ShapeProperty.Icon, value, true);
			}
		}

		public Image PreviewImage
		{
			get
			{
				return Get<Image>(ShapeProperty.PreviewImage);
			}
			set
			{
				WriteProperty(ShapeProperty.PreviewImage, value, true);
			}
		}

		public string Tags
		{
			get
			{
				return Get<string>(ShapeProperty.Tags);
			}
			set
			{
				WriteProperty(ShapeProperty.Tags, value, true);
			}
		}
		
		public PointF? Position
		{
			get
			{
				return Get<PointF?>(ShapeProperty.Position);
			}
			set
			{
				WriteProperty(ShapeProperty.Position, value, true);
			}
		}

		public ShapeIconSize IconSize
		{
			get
			{
				lock (SyncRoot)
					return category.ShapeIconSize;
			}
		}

		public bool ShowName
		{
			get
			{
				lock (SyncRoot)
					return category.ShowShapeNames;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				lock (SyncRoot)
					return category.IsReadOnly;
			}
		}

		public Stream Data
		{
			get
			{
				return Get<Stream>(ShapeProperty.Data);
			}
			set
			{
				WriteProperty(ShapeProperty.Data, value, true);
			}
		}

		public string DataFormat
		{
			get
			{
				return Get<string>(ShapeProperty.DataFormat);
			}
			set
			{
				WriteProperty(ShapeProperty.DataFormat, value, true);
			}
		}

		public string EditShapeName
		{
			get
			{
				return Get<string>(ShapeProperty.EditShapeName);
			}
			set
			{
				WriteProperty(ShapeProperty.EditShapeName, value, true);
			}
		}

		public int Index { get { return ((Category)category).IndexOfShape(this); } }

		protected SynchronizationContext GetSyncContext()
		{
			return category is Category ? ((Category)category).GetSynchronizationContext() : null;
		}

		public virtual IRequest<T> GetProperty<T>(ShapeProperty property)
		{
			var prop = property;
			return new Request<T>(() => Get<T>(prop));
		}

		public virtual IRequest SetProperties(
			Dictionary<ShapeProperty, object> properties)
		{
			var props = properties;
			return new Request(() => WriteProperties(props, true));
		}

		public virtual IRequest SetProperty(ShapeProperty property, object value)
		{
			var prop = property;
			var val = value;
			return new Request(() => WriteProperty(prop, val, true));
		}

		public virtual IRequest<IShape> CopyTo(ICategory destCategory)
		{
			if (destCategory == null)
				throw new ArgumentNullException("category");
			Request<IShape> request = null;
			var asyncLock = new object();
			IRequestBase activeRequest = null;
			request = new Request<IShape>(() =>
			{
				var icon = GetProperty<Image>(ShapeProperty.Icon);
				var previewImage = GetProperty<Image>(ShapeProperty.PreviewImage);
				var data = GetProperty<Stream>(ShapeProperty.Data);
				var parallelRequests = new ParallelRequests(new IRequestBase[] { icon, previewImage, data });
				parallelRequests.Progress += (sender, e) =>
				{
					request.OnProgress(e.Progress * 0.2f);
				};
				lock (asyncLock)
				{
					if (request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = parallelRequests;
				}
				var result = parallelRequests.Execute();
				var iconImage = (Image)result[icon];
				var previewImageImage = (Image)result[previewImage];
				var memoryStream = new MemoryStream();
				Utils.CopyStream((Stream)result[data], memoryStream, 32768);
				var newShapeRequest = destCategory.AddShape(iconImage,
					previewImageImage, memoryStream, DataFormat, EditShapeName, Position, destCategory.GenerateShapeName(Name), Tags);
				newShapeRequest.Progress += (sender, e) =>
					request.OnProgress(0.2f + e.Progress * 0.79f);
				lock (asyncLock)
				{
					if (request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = newShapeRequest;
				}
				return newShapeRequest.Execute();
			}, () =>
			{
				lock (asyncLock)
				{
					if (activeRequest != null)
						activeRequest.Abort(false);
				}
			});
			return request;
		}

		public virtual IRequest<IShape> MoveTo(ICategory destCategory)
		{
			if (destCategory == null)
				throw new ArgumentNullException("category");
			Request<IShape> request = null;
			var asyncLock = new object();
			IRequestBase activeRequest = null;
			request = new Request<IShape>(() =>
			{
				var copyRequest = CopyTo(destCategory);
				lock (asyncLock)
				{
					if (request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = copyRequest;
				}
				copyRequest.Progress += (sender, e) => request.OnProgress(e.Progress * 0.98f);
				var result = copyRequest.Execute();
				var removeRequest = category.RemoveShape(this);
				lock (asyncLock)
				{
					if (request.IsAborted)
						throw new RequestAbortedException();
					activeRequest = removeRequest;
				}
				removeRequest.Progress += (sender, e) => request.OnProgress(0.98f + (e.Progress * 0.02f));
				removeRequest.Execute();
				return result;
			}, () =>
			{
				lock (asyncLock)
				{
					if (activeRequest != null)
						activeRequest.Abort(false);
				}
			});
			return request;
		}

		public bool IsDescendantOf(ICategory ancestor)
		{
			if (ancestor == null)
				return false;
			if (category == ancestor)
				return true;
			var parent = category.ParentCategory;
			if (parent == null)
				return false;
			if (parent == ancestor)
				return true;
			return parent.IsDescendantOf(ancestor);
		}

		public virtual void Dispose()
		{
			lock (SyncRoot)
			{
				if (icon != null)
				{
					icon.Dispose();
					icon = null;
				}
				if (previewImage != null)
				{
					previewImage.Dispose();
					previewImage = null;
				}
				if (data != null)
				{
					data.Dispose();
					data = null;
				}
			}
		}

		#endregion

		#region Internal and Protected Methods

		protected T Get<T>(ShapeProperty property) { return OnGetProperty<T>(property); }

		protected virtual T OnGetProperty<T>(ShapeProperty property)
		{
			lock (SyncRoot) switch (property)
			{
				case ShapeProperty.Name:
					return (T)(object)name;
				case ShapeProperty.SortKey:
					return (T)(object)sortKey;
				case ShapeProperty.Icon:
					return (T)(object)icon;
				case ShapeProperty.PreviewImage:
					return (T)(object)previewImage;
				case ShapeProperty.Data:
					return (T)(object)data;
				case ShapeProperty.DataFormat:
					return (T)(object)dataFormat;
				case ShapeProperty.EditShapeName:
					return (T)(object)editShapeName;
				case ShapeProperty.Tags:
					return (T)(object)tags;
				case ShapeProperty.Position:
					return (T)(object)position;
			}
			throw new ArgumentException();
		}

		protected virtual bool WriteProperty(ShapeProperty property, object value, bool notify)
		{
			var changed = false;
			lock (SyncRoot) switch (property)
				{
					case ShapeProperty.Name:
						if ((string)value != name)
						{
							RaiseNameChanging();
							name = (string)value;
							RaiseNameChanged();
							changed = true;
						}
						break;
					case ShapeProperty.SortKey:
						if ((string)value != sortKey)
						{
							RaiseSortKeyChanging();
							sortKey = (string)value;
							RaiseSortKeyChanged();
							changed = true;
						}
						break;
					case ShapeProperty.Icon:
						if ((Image)value != icon)
						{
							if (icon != null)
								icon.Dispose();
							icon = Utils.CopyImage((Image)value);
							changed = true;
						}
						break;
					case ShapeProperty.PreviewImage:
						if ((Image)value != previewImage)
						{
							if (previewImage != null)
								previewImage.Dispose();
							previewImage = Utils.CopyImage((Image)value);
							changed = true;
						}
						break;
					case ShapeProperty.Data:
						if ((Stream)value != data)
						{
							if (data != null)
								data.Dispose();
							data = (Stream)value;
							changed = true;
						}
						break;
					case ShapeProperty.DataFormat:
						if ((string)value != dataFormat)
						{
							dataFormat = (string)value;
							changed = true;
						}
						break;
					case ShapeProperty.EditShapeName:
						if ((string)value != editShapeName)
						{
							editShapeName = (string)value;
							changed = true;
						}
						break;
					case ShapeProperty.Tags:
						string tagsString = value != null
							? String.Join(CultureInfo.InvariantCulture.TextInfo.ListSeparator,
								((string)value)
									.Split(',')
									.Select((p) => p.Trim())
									.Where((p) => !string.IsNullOrEmpty(p))
									.Distinct(
										StringComparer.OrdinalIgnoreCase)
									.ToArray())
							: string.Empty;
						if (tagsString != tags)
						{
							tags = tagsString;
							changed = true;
						}
						break;
					case ShapeProperty.Position:
						var position = (PointF?)value;
						if (position.HasValue != this.position.HasValue ||
							(position.HasValue && position.GetValueOrDefault() != this.position.GetValueOrDefault()))
						{
							this.position = (PointF?)value;
							changed = true;
						}
						break;
				}
			if (notify && changed)
				OnPropertiesChanged(new List<ShapeProperty> { property });
			return changed;
		}

		protected virtual IEnumerable<ShapeProperty> WriteProperties(
			Dictionary<ShapeProperty, object> properties, bool notify)
		{
			var changedProperties = new List<ShapeProperty>();
			foreach (var pair in properties)
				if (WriteProperty(pair.Key, pair.Value, false))
					changedProperties.Add(pair.Key);
			if (notify && changedProperties.Count > 0)
				OnPropertiesChanged(changedProperties);
			return changedProperties;
		}

		#endregion

		#region Event Raisers

		protected void RaiseNameChanging()
		{
			var handler = NameChanging;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void RaiseNameChanged()
		{
			var handler = NameChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void RaiseSortKeyChanging()
		{
			var handler = SortKeyChanging;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		protected void RaiseSortKeyChanged()
		{
			var handler = SortKeyChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		protected virtual void OnPropertiesChanged(IEnumerable<ShapeProperty> properties)
		{
			var handler = PropertiesChanged;
			if(handler != null)
				handler(this, new PropertiesChangedEventArgs<ShapeProperty>(properties));
		}

		#endregion
	}
}
