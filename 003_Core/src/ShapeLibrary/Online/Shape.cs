using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Model.ShapeLibrary;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Online;
using Lantevex.QuataTor.Common.Model.ShapeLibrary.Properties;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Lantevex.QuataTor.Data.ShapeLibrary.Online;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape;

namespace Lantevex.QuataTor.Core.ShapeLibrary.Online
{
	internal sealed class Shape : CachedShape, IDisposable, IShape, IOnlineShape, INamed
	{
		#region Private fields

		private readonly List<IRequestBase> requests = new List<IRequestBase>();
		private readonly SynchronizedValue<bool> aborting = new SynchronizedValue<bool>(false);
		private string id;
		private string iconHash;
		private string localIconHash;
		private string previewHash;
		private string localPreviewHash;
		private string dataHash;
		private string localDataHash;
		private readonly IShapeLibraryRepository repository;
		private readonly AccountCredentials accountCredentials;
		private readonly IShapeDownloader downloader;
		private readonly bool dataTemporary;
		private readonly bool previewTemporary;
		private bool retrievingIcon;
		private bool retrievingPreview;
		private bool retrievingData;
		private bool iconChanged;
		private bool previewChanged;
		private bool dataChanged;
		private long version;
		private EventHandler beforeDataDownload;
		private EventHandler afterChange;

		#endregion

		#region Constructors

		internal Shape(Category category, IShapeArchive archive, IShapeLibraryRepository repository, AccountCredentials accountCredentials, IShapeDownloader downloader, IShapeImageCaches caches, bool previewTemporary, bool dataTemporary) : base(category, archive, caches)
		{
			this.repository = repository;
			this.accountCredentials = accountCredentials;
			this.downloader = downloader;
			this.previewTemporary = previewTemporary;
			this.dataTemporary = dataTemporary;
		}

		#endregion

		#region Events

		public event EventHandler BeforeDataDownload
		{
			add
			{
				EventHandler eventHandler = this.beforeDataDownload;
				EventHandler comparand;
				do
				{
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.beforeDataDownload, value2, comparand);
				}
				while(eventHandler != comparand);
			}
			remove
			{
				EventHandler eventHandler = this.beforeDataDownload;
				EventHandler comparand;
				do
				{
					comparand = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.beforeDataDownload, value2, comparand);
				}
				while(eventHandler != comparand);
			}
		}

		internal void AddChangedHandler(EventHandler handler)
		{
			EventHandler eventHandler = this.afterChange;
			EventHandler comparand;
			do
			{
				comparand = eventHandler;
				EventHandler value = (EventHandler)Delegate.Combine(comparand, handler);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.afterChange, value, comparand);
			}
			while(eventHandler != comparand);
		}

		internal void RemoveChangedHandler(EventHandler handler)
		{
			EventHandler eventHandler = this.afterChange;
			EventHandler comparand;
			do
			{
				comparand = eventHandler;
				EventHandler value = (EventHandler)Delegate.Remove(comparand, handler);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.afterChange, value, comparand);
			}
			while(eventHandler != comparand);
		}

		#endregion

		#region Public methods

		public bool DataDownloadRequired
		{
			get
			{
				while(true)
				{
					object lockObject_ = this.SyncRoot;
					lock(lockObject_)
					{
						if(this.retrievingData == false)
						{
							break;
						}
					}
					Thread.Sleep(1);
				}
				base.OnGetProperty<Stream>(ShapeProperty.Data);
				object syncRoot = this.SyncRoot;
				lock(syncRoot)
				{
					return this.dataHash != null && this.localDataHash != this.dataHash;
				}
			}
		}

		public override IRequest<T> GetProperty<T>(ShapeProperty property)
		{
			IRequest<T> request;
			switch(property)
			{
			case ShapeProperty.Icon:
				request = (IRequest<T>)this.CreatePreviewRequest();
				break;
			case ShapeProperty.Preview:
				request = (IRequest<T>)this.CreatePreviewRequest2();
				break;
			case ShapeProperty.Data:
				request = (IRequest<T>)this.CreateDataRequest();
				break;
			default:
				request = base.GetProperty<T>(property);
				break;
			}
			return new RequestWithProgressManager<T>(request);
		}

		public override IRequest SetProperties(Dictionary<ShapeProperty, object> values)
		{
			IRequest<IEnumerable<ShapeProperty>> doInBackgroundResult = this.SetProperties_Internal(values, true);
			Request request = new Request(delegate
			{
				doInBackgroundResult.Execute();
			}, delegate
			{
				doInBackgroundResult.Abort(false);
			});
			doInBackgroundResult.Progress += delegate(object sender, ProgressEventArgs e)
			{
				request.OnProgress(e.Progress);
			};
			return new RequestWithProgressManager(request);
		}

		public override IRequest SetProperty(ShapeProperty property, object value)
		{
			Dictionary<ShapeProperty, object> dictionary = new Dictionary<ShapeProperty, object>();
			dictionary.Add(property, value);
			return this.SetProperties(dictionary);
		}

		public override void Dispose()
		{
			this.AbortRequests();
			base.Dispose();
		}

		#endregion

		#region Internal methods

		internal string GetShapeId()
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				return this.id;
			}
		}

		internal void SetShapeId(string value)
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				if(this.id != value)
				{
					this.id = value;
					this.SaveConfig();
					this.IncrementVersion();
				}
			}
		}

		internal long GetVersion()
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				return this.version;
			}
		}

		internal void ApplyEntity(Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape.ShapeEntity entity)
		{
			Dictionary<ShapeProperty, object> dictionary = new Dictionary<ShapeProperty, object>();
			List<ShapeProperty> list = new List<ShapeProperty>();
			List<ShapeProperty> list2 = new List<ShapeProperty>();
			bool flag = false;
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				if(string.IsNullOrEmpty(this.id) && entity.Id != null)
				{
					this.id = entity.Id;
					flag = true;
				}
				if(entity.Name != null)
				{
					dictionary.Add(ShapeProperty.Name, entity.Name);
				}
				if(entity.SortKey != null)
				{
					dictionary.Add(ShapeProperty.SortKey, entity.SortKey);
				}
				if(entity.Tags != null)
				{
					dictionary.Add(ShapeProperty.Tags, entity.Tags);
				}
				if(entity.Position != null || entity.DataHash != null)
				{
					dictionary.Add(ShapeProperty.Position, entity.Position);
				}
				if(entity.IconHash != null)
				{
					this.iconHash = entity.IconHash;
					if(this.iconHash == string.Empty && this.localIconHash != string.Empty)
					{
						dictionary.Add(ShapeProperty.Icon, null);
					}
					else if(this.iconHash != this.localIconHash)
					{
						list2.Add(ShapeProperty.Icon);
					}
				}
				if(entity.PreviewHash != null)
				{
					this.previewHash = entity.PreviewHash;
					if(this.previewHash == string.Empty && this.localPreviewHash != string.Empty)
					{
						dictionary.Add(ShapeProperty.Preview, null);
					}
					else if(this.previewHash != this.localPreviewHash)
					{
						list2.Add(ShapeProperty.Preview);
					}
				}
				if(entity.DataHash != null)
				{
					this.dataHash = entity.DataHash;
					if(this.dataHash == string.Empty && this.localDataHash != string.Empty)
					{
						dictionary.Add(ShapeProperty.Data, null);
					}
					else if(this.dataHash != this.localDataHash)
					{
						list2.Add(ShapeProperty.Data);
					}
				}
				if(entity.DataFormat != null)
				{
					dictionary.Add(ShapeProperty.DataFormat, entity.DataFormat);
				}
				if(entity.EditShapeName != null)
				{
					dictionary.Add(ShapeProperty.EditShapeName, entity.EditShapeName);
				}
			}
			if(dictionary.Count > 0)
			{
				list.AddRange(base.WriteProperties(dictionary, true));
			}
			if(list2.Count > 0)
			{
				this.OnPropertiesChanged(list2);
				list.AddRange(list2);
			}
			if(flag && list.Count<ShapeProperty>() == 0)
			{
				this.SaveConfig();
				this.IncrementVersion();
			}
		}

		internal void AbortRequests()
		{
			List<IRequestBase> list;
			object lockObject_ = this.aborting.LockToken;
			lock(lockObject_)
			{
				this.aborting.Value = true;
				list = new List<IRequestBase>(this.requests);
			}
			foreach(IRequestBase current in list)
			{
				current.Abort(true);
			}
			this.downloader.CancelShapeDownload(this);
		}

		#endregion

		#region Protected methods

		protected override T OnGetProperty<T>(ShapeProperty property)
		{
			switch(property)
			{
			case ShapeProperty.Icon:
			{
				T t_ = base.OnGetProperty<T>(property);
				object syncRoot = this.SyncRoot;
				lock(syncRoot)
				{
					if(this.loading || this.retrievingIcon || this.iconHash == null || this.localIconHash == this.iconHash)
					{
						return t_;
					}
					this.retrievingIcon = true;
				}
				Logger.Verbose("Retrieving icon for shape {0}", new object[]
				{
					this.id
				});
				this.downloader.DownloadShapePreview(this, delegate(Stream stream)
				{
					try
					{
						base.WriteProperty(ShapeProperty.Icon, stream, true);
					}
					finally
					{
						stream.Dispose();
					}
				}, delegate
				{
					object syncRoot2 = this.SyncRoot;
					lock(syncRoot2)
					{
						this.retrievingIcon = false;
					}
				}, delegate(Exception ex)
				{
					if(!(ex is RequestAbortedException))
					{
						Logger.Error("Retrieving the icon for a shape failed.", ex);
					}
				}, this.accountCredentials);
				return t_;
			}
			case ShapeProperty.Preview:
			{
				T t = base.OnGetProperty<T>(property);
				object syncRoot = this.SyncRoot;
				lock(syncRoot)
				{
					if(this.retrievingPreview || this.previewHash == null || (this.localPreviewHash == this.previewHash && t != null))
					{
						return t;
					}
					this.retrievingPreview = true;
				}
				Logger.Verbose("Retrieving preview for shape {0}", new object[]
				{
					this.id
				});
				this.downloader.DownloadShapeData(this, delegate(Stream stream)
				{
					try
					{
						base.WriteProperty(ShapeProperty.Preview, stream, true);
					}
					finally
					{
						stream.Dispose();
					}
				}, delegate
				{
					object syncRoot2 = this.SyncRoot;
					lock(syncRoot2)
					{
						this.retrievingPreview = false;
					}
				}, delegate(Exception ex)
				{
					if(!(ex is RequestAbortedException))
					{
						Logger.Error("Retrieving the preview for a shape failed.", ex);
					}
				}, this.accountCredentials);
				return t;
			}
			case ShapeProperty.Data:
				return (T)(object)this.CreateDataRequest().Execute();
			default:
				return base.OnGetProperty<T>(property);
			}
		}

		protected override bool WriteProperty(ShapeProperty property, object value, bool updateLocal = true)
		{
			return this.WriteProperties(new Dictionary<ShapeProperty, object>
			{

				{
					property,
					value
				}
			}, updateLocal).Count<ShapeProperty>() > 0;
		}

		protected override IEnumerable<ShapeProperty> WriteProperties(Dictionary<ShapeProperty, object> values, bool updateLocal = true)
		{
			return this.SetProperties_Internal(values, updateLocal).Execute();
		}

		protected override void WriteConfig(IShapeConfig config)
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				base.WriteConfig(config);
				config.Id = this.id;
				config.IconHash = this.iconHash;
				config.PreviewHash = this.previewHash;
				config.DataHash = this.dataHash;
			}
		}

		protected override void ReadConfig(IShapeConfig config)
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				base.ReadConfig(config);
				this.id = config.Id;
				this.iconHash = config.IconHash;
				this.previewHash = config.PreviewHash;
				this.dataHash = config.DataHash;
			}
		}

		protected override Stream LoadIconStream()
		{
			Stream stream = base.LoadIconStream();
			string hash = string.Empty;
			if(stream != null)
			{
				hash = Utils.ComputeSha256Hash(stream);
			}
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				this.localIconHash = hash;
				this.iconChanged = false;
			}
			return stream;
		}

		protected override void SaveIconStream(Stream stream)
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				base.SaveIconStream(stream);
				if(stream != null)
				{
					this.localIconHash = Utils.ComputeSha256Hash(stream);
				}
				else
				{
					this.localIconHash = string.Empty;
				}
				this.iconChanged = (this.iconHash != this.localIconHash);
				this.iconHash = this.localIconHash;
			}
		}

		protected override Stream LoadPreviewStream()
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				Stream stream = base.LoadPreviewStream();
				if(stream != null)
				{
					this.localPreviewHash = Utils.ComputeSha256Hash(stream);
				}
				else
				{
					this.localPreviewHash = string.Empty;
				}
				return stream;
			}
		}

		protected override void SavePreviewStream(Stream stream)
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				if(this.previewTemporary || stream == null)
				{
					base.SavePreviewStream(stream);
				}
				else if(this.localPreviewHash != string.Empty)
				{
					this.archive.SaveShapePreviewImage(null);
				}
				if(stream != null)
				{
					this.localPreviewHash = Utils.ComputeSha256Hash(stream);
				}
				else
				{
					this.localPreviewHash = string.Empty;
				}
				this.previewChanged = (this.previewHash != this.localPreviewHash);
				this.previewHash = this.localPreviewHash;
			}
		}

		protected override Stream LoadDataStream()
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				Stream stream = base.LoadDataStream();
				if(stream != null)
				{
					this.localDataHash = Utils.ComputeSha256Hash(stream);
				}
				else
				{
					this.localDataHash = string.Empty;
				}
				return stream;
			}
		}

		protected override void SaveDataStream(Stream stream)
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				if(this.dataTemporary || stream == null)
				{
					base.SaveDataStream(stream);
				}
				else if(this.localDataHash != string.Empty)
				{
					this.archive.SaveShapeData(null);
				}
				if(stream != null)
				{
					this.localDataHash = Utils.ComputeSha256Hash(stream);
				}
				else
				{
					this.localDataHash = string.Empty;
				}
				this.dataChanged = (this.dataHash != this.localDataHash);
				this.dataHash = this.localDataHash;
			}
		}

		protected override void OnPropertiesChanged(IEnumerable<ShapeProperty> changes)
		{
			bool flag;
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				if(changes.Count<ShapeProperty>() == 1)
				{
					ShapeProperty change = changes.First<ShapeProperty>();
					if(change == ShapeProperty.Icon)
					{
						flag = this.iconChanged;
					}
					else if(change == ShapeProperty.Preview)
					{
						flag = this.previewChanged;
					}
					else if(change == ShapeProperty.Data)
					{
						flag = this.dataChanged;
					}
					else
					{
						flag = true;
					}
				}
				else
				{
					flag = true;
				}
			}
			if(flag)
			{
				this.IncrementVersion();
			}
			base.OnPropertiesChanged(changes);
		}

		protected override void OnImageLoaded()
		{
			bool flag;
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				flag = (this.loading == false && this.retrievingIcon == false && this.iconHash != null && this.localIconHash != this.iconHash);
			}
			if(flag)
			{
				this.OnGetProperty<Image>(ShapeProperty.Icon);
			}
			base.OnImageLoaded();
		}

		protected void RaiseBeforeDataDownload()
		{
			EventHandler eventHandler = this.beforeDataDownload;
			if(eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		protected void RaiseChanged()
		{
			EventHandler eventHandler = this.afterChange;
			if(eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		protected override IRequest<Image> CreatePreviewRequest()
		{
			Request<Image> request = null;
			IRequest<Image> iconRequest = null;
			bool abortedRetrieveIcon = false;
			request = new Request<Image>(delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					if(abortedRetrieveIcon || this.aborting.Value)
					{
						throw new RequestAbortedException();
					}
					this.requests.Add(request);
				}
				try
				{
					object syncRoot;
					while(true)
					{
						syncRoot = this.SyncRoot;
						lock(syncRoot)
						{
							if(this.loading == false && this.retrievingIcon == false)
							{
								this.loading = true;
								this.retrievingIcon = true;
								break;
							}
						}
						lockObject_ = this.aborting.LockToken;
						lock(lockObject_)
						{
							if(abortedRetrieveIcon || this.aborting.Value)
							{
								throw new RequestAbortedException();
							}
						}
						Thread.Sleep(1);
					}
					Image image = null;
					try
					{
						syncRoot = this.SyncRoot;
						lock(syncRoot)
						{
							if(this.localIconHash != null && this.localIconHash == this.iconHash && this.caches.GetShapeThumbnailCache().TryGetValue(this, out image))
							{
								return image;
							}
						}
						lockObject_ = this.aborting.LockToken;
						lock(lockObject_)
						{
							if(abortedRetrieveIcon || this.aborting.Value)
							{
								throw new RequestAbortedException();
							}
						}
						syncRoot = this.SyncRoot;
						bool iconHashIsEmpty;
						lock(syncRoot)
						{
							iconHashIsEmpty = (this.localIconHash == null || this.localIconHash == this.iconHash);
						}
						if(iconHashIsEmpty)
						{
							try
							{
								using(Stream iconStream = this.LoadIconStream())
								{
									if(iconStream != null)
									{
										image = Utils.CreateImageFromStream(iconStream);
									}
									else
									{
										image = null;
										Logger.Verbose("Shape {0} has an empty icon", new object[]
										{
											this.name
										});
									}
								}
							}
							catch(Exception ex)
							{
								Logger.Verbose("Getting of the icon for shape {0} failed", ex, new object[]
								{
									this.name
								});
							}
						}
						lockObject_ = this.aborting.LockToken;
						lock(lockObject_)
						{
							if(abortedRetrieveIcon || this.aborting.Value)
							{
								throw new RequestAbortedException();
							}
						}
						syncRoot = this.SyncRoot;
						bool needIconUpdate;
						lock(syncRoot)
						{
							needIconUpdate = (this.iconHash != null && this.localIconHash != this.iconHash);
						}
						if(needIconUpdate)
						{
							Logger.Verbose("Retrieving icon for shape {0}", new object[]
							{
								this.Name
							});
							lockObject_ = this.aborting.LockToken;
							lock(lockObject_)
							{
								if(abortedRetrieveIcon || this.aborting.Value)
								{
									throw new RequestAbortedException();
								}
							}
							iconRequest = this.repository.GetShapeIcon(((ShapeLibrary)this.Category.ShapeLibrary).Id, ((Category)this.Category.RootCategory).Id, ((Category)this.Category).GetParentPath(), this.GetShapeId(), this.accountCredentials);
							iconRequest.Progress += delegate(object sender, ProgressEventArgs e)
							{
								request.OnProgress(e.Progress);
							};
							image = iconRequest.Execute();
							base.WriteProperty(ShapeProperty.Icon, image, true);
						}
					}
					finally
					{
						syncRoot = this.SyncRoot;
						lock(syncRoot)
						{
							this.loading = false;
							this.retrievingIcon = false;
						}
					}
					return image;
				}
				finally
				{
					lockObject_ = this.aborting.LockToken;
					lock(lockObject_)
					{
						this.requests.Remove(request);
					}
				}
			}, delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					abortedRetrieveIcon = true;
					if(iconRequest != null)
					{
						iconRequest.Abort(false);
					}
				}
			});
			return request;
		}

		protected IRequest<Image> CreatePreviewRequest2()
		{
			Request<Image> request = null;
			IRequest<Image> previewRequest = null;
			bool abortedRetrievePreview = false;
			request = new Request<Image>(delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					if(abortedRetrievePreview || this.aborting.Value)
					{
						throw new RequestAbortedException();
					}
					this.requests.Add(request);
				}
				try
				{
					object syncRoot;
					while(true)
					{
						syncRoot = this.SyncRoot;
						lock(syncRoot)
						{
							if(this.retrievingPreview == false)
							{
								this.retrievingPreview = true;
								break;
							}
						}
						Thread.Sleep(1);
					}
					Image image = base.OnGetProperty<Image>(ShapeProperty.Preview);
					bool needPreviewUpdate = false;
					syncRoot = this.SyncRoot;
					lock(syncRoot)
					{
						if(this.previewHash != null && this.localPreviewHash != this.previewHash)
						{
							needPreviewUpdate = true;
						}
						else
						{
							this.retrievingPreview = false;
						}
					}
					if(needPreviewUpdate)
					{
						Logger.Verbose("Retrieving preview for shape {0}", new object[]
						{
							this.Name
						});
						try
						{
							lockObject_ = this.aborting.LockToken;
							lock(lockObject_)
							{
								if(abortedRetrievePreview || this.aborting.Value)
								{
									throw new RequestAbortedException();
								}
								previewRequest = this.repository.GetShapePreview(((ShapeLibrary)this.Category.ShapeLibrary).Id, ((Category)this.Category.RootCategory).Id, ((Category)this.Category).GetParentPath(), this.GetShapeId(), this.accountCredentials);
							}
							previewRequest.Progress += delegate(object sender, ProgressEventArgs e)
							{
								request.OnProgress(e.Progress);
							};
							image = previewRequest.Execute();
							base.WriteProperty(ShapeProperty.Preview, image, true);
						}
						finally
						{
							syncRoot = this.SyncRoot;
							lock(syncRoot)
							{
								this.retrievingPreview = false;
							}
						}
					}
					return image;
				}
				finally
				{
					lockObject_ = this.aborting.LockToken;
					lock(lockObject_)
					{
						this.requests.Remove(request);
					}
				}
			}, delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					abortedRetrievePreview = true;
					if(previewRequest != null)
					{
						previewRequest.Abort(false);
					}
				}
			});
			return request;
		}

		protected IRequest<Stream> CreateDataRequest()
		{
			Request<Stream> request = null;
			IRequest<Stream> dataRequest = null;
			bool abortedRetrieveData = false;
			request = new Request<Stream>(delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					if(abortedRetrieveData || this.aborting.Value)
					{
						throw new RequestAbortedException();
					}
					this.requests.Add(request);
				}
				try
				{
					object syncRoot;
					while(true)
					{
						syncRoot = this.SyncRoot;
						lock(syncRoot)
						{
							if(this.retrievingData == false)
							{
								this.retrievingData = true;
								break;
							}
						}
						Thread.Sleep(1);
					}
					Stream stream;
					try
					{
						stream = base.OnGetProperty<Stream>(ShapeProperty.Data);
					}
					catch
					{
						syncRoot = this.SyncRoot;
						lock(syncRoot)
						{
							this.retrievingData = false;
						}
						throw;
					}
					bool needDataUpdate = false;
					syncRoot = this.SyncRoot;
					lock(syncRoot)
					{
						if(this.dataHash != null && (this.localDataHash != this.dataHash || stream == null))
						{
							needDataUpdate = true;
						}
						else
						{
							this.retrievingData = false;
						}
					}
					if(needDataUpdate)
					{
						Logger.Verbose("Retrieving shape data {0}", new object[]
						{
							this.Name
						});
						this.RaiseBeforeDataDownload();
						try
						{
							lockObject_ = this.aborting.LockToken;
							lock(lockObject_)
							{
								if(abortedRetrieveData || this.aborting.Value)
								{
									throw new RequestAbortedException();
								}
								dataRequest = this.repository.GetShapeData(((ShapeLibrary)this.Category.ShapeLibrary).Id, ((Category)this.Category.RootCategory).Id, ((Category)this.Category).GetParentPath(), this.GetShapeId(), this.accountCredentials);
							}
							dataRequest.Progress += delegate(object sender, ProgressEventArgs e)
							{
								request.OnProgress(e.Progress);
							};
							stream = dataRequest.Execute();
							base.WriteProperty(ShapeProperty.Data, stream, true);
						}
						finally
						{
							syncRoot = this.SyncRoot;
							lock(syncRoot)
							{
								this.retrievingData = false;
							}
						}
					}
					return stream;
				}
				finally
				{
					lockObject_ = this.aborting.LockToken;
					lock(lockObject_)
					{
						this.requests.Remove(request);
					}
				}
			}, delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					abortedRetrieveData = true;
					if(dataRequest != null)
					{
						dataRequest.Abort(false);
					}
				}
			});
			return request;
		}

		#endregion

		#region Shape properties

		private IRequest<IEnumerable<ShapeProperty>> SetProperties_Internal(Dictionary<ShapeProperty, object> values, bool updateLocal)
		{
			Dictionary<ShapeProperty, object> values2 = values;
			bool updateLocal2 = updateLocal;
			Request<IEnumerable<ShapeProperty>> request = null;
			IRequest updateRequest = null;
			bool abortedSet = false;
			request = new Request<IEnumerable<ShapeProperty>>(delegate
			{
				if(values2.Count == 0)
				{
					return new List<ShapeProperty>();
				}
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					if(abortedSet || this.aborting.Value)
					{
						throw new RequestAbortedException();
					}
					this.requests.Add(request);
				}
				IEnumerable<ShapeProperty> result;
				try
				{
					if(string.IsNullOrEmpty(this.id))
					{
						result = base.WriteProperties(values2, updateLocal2);
					}
					else
					{
						object syncRoot = this.SyncRoot;
						IOnlineShapeLibrary onlineLibrary;
						lock(syncRoot)
						{
							onlineLibrary = (this.Category.ShapeLibrary as IOnlineShapeLibrary);
						}
						onlineLibrary.SuspendUpdate();
						try
						{
							AddOrUpdateShapeEntity addOrUpdateShape = new AddOrUpdateShapeEntity();
							if(values2.ContainsKey(ShapeProperty.Name))
							{
								addOrUpdateShape.Name = (string)values2[ShapeProperty.Name];
							}
							if(values2.ContainsKey(ShapeProperty.SortKey))
							{
								addOrUpdateShape.SortKey = (string)values2[ShapeProperty.SortKey];
							}
							if(values2.ContainsKey(ShapeProperty.Icon))
							{
								addOrUpdateShape.Icon = (Image)values2[ShapeProperty.Icon];
							}
							if(values2.ContainsKey(ShapeProperty.Preview))
							{
								addOrUpdateShape.Preview = (Image)values2[ShapeProperty.Preview];
							}
							if(values2.ContainsKey(ShapeProperty.Tags))
							{
								addOrUpdateShape.Tags = (string)values2[ShapeProperty.Tags];
							}
							if(values2.ContainsKey(ShapeProperty.Position))
							{
								addOrUpdateShape.Position = (PointF?)values2[ShapeProperty.Position];
							}
							if(values2.ContainsKey(ShapeProperty.Data))
							{
								addOrUpdateShape.Data = (Stream)values2[ShapeProperty.Data];
							}
							if(values2.ContainsKey(ShapeProperty.DataFormat))
							{
								addOrUpdateShape.DataFormat = (string)values2[ShapeProperty.DataFormat];
							}
							if(values2.ContainsKey(ShapeProperty.EditShapeName))
							{
								addOrUpdateShape.EditShapeName = (string)values2[ShapeProperty.EditShapeName];
							}
							lockObject_ = this.aborting.LockToken;
							lock(lockObject_)
							{
								if(abortedSet || this.aborting.Value)
								{
									throw new RequestAbortedException();
								}
								updateRequest = this.repository.UpdateShape(((ShapeLibrary)this.Category.ShapeLibrary).Id, ((Category)this.Category.RootCategory).Id, ((Category)this.Category).GetParentPath(), this.GetShapeId(), addOrUpdateShape, this.accountCredentials);
							}
							updateRequest.Progress += delegate(object sender, ProgressEventArgs e)
							{
								request.OnProgress(e.Progress);
							};
							updateRequest.Execute();
							result = base.WriteProperties(values2, updateLocal2);
						}
						finally
						{
							onlineLibrary.ResumeUpdate();
						}
					}
				}
				finally
				{
					lockObject_ = this.aborting.LockToken;
					lock(lockObject_)
					{
						this.requests.Remove(request);
					}
				}
				return result;
			}, delegate
			{
				object lockObject_ = this.aborting.LockToken;
				lock(lockObject_)
				{
					abortedSet = true;
					if(updateRequest != null)
					{
						updateRequest.Abort(false);
					}
				}
			});
			return request;
		}

		private void IncrementVersion()
		{
			object syncRoot = this.SyncRoot;
			lock(syncRoot)
			{
				this.version++;
				this.RaiseChanged();
			}
		}

		#endregion
	}
}
