/*
 * Wraps each operation of the online shape library web API in a request object, covering
 * libraries, root categories, sub-categories, shapes and library users. Each method asks the
 * injected URL builder for an endpoint. It then returns a DelegateRequest or ActionRequest built
 * from the injected client provider, a lambda and two numbers. The lambda's parameter exposes
 * GetJson, PostJson, PostRequest and DeleteRequest, and it makes the HTTP call with the caller's
 * username and password. Writes that carry images or shape data send them as file payloads. The
 * two collaborators set in the constructor are the only state, shared by every request this
 * instance creates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory;

using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online {
    /// <summary>
    /// Holds no per-call state, so one instance can hand out any number of independent requests.
    /// </summary>
    internal sealed class ShapeLibraryRepository :IShapeLibraryRepository {
        /// <summary>
        /// Supplies every endpoint used here. Each method builds a Uri from the string it returns.
        /// </summary>
        private readonly IWebApiUrlBuilder _endpointManager;
        /// <summary>
        /// Handed to every request constructor. The methods never call it directly.
        /// </summary>
        private readonly IWebApiClientProvider _serializationManager;

        /// <summary>
        /// Both collaborators are required, because every method later dereferences them when
        /// building its request.
        /// </summary>
        public ShapeLibraryRepository(IWebApiUrlBuilder endpointManager, IWebApiClientProvider serializationManager) {
            // Failing here turns a missing dependency into an ArgumentNullException at
            // construction instead of a null dereference on the first request.
            if (endpointManager == null) {
                throw new ArgumentNullException("endpointManager");
            }
            if (serializationManager == null) {
                throw new ArgumentNullException("serializationManager");
            }

            _endpointManager = endpointManager;
            _serializationManager = serializationManager;
        }

        #region Root Categories

        /// <summary>
        /// Creates a root category and yields the server-assigned Id from the returned
        /// RootCategoryEntity. Icon and screenshot go up as optional attachments beside the JSON
        /// fields.
        /// </summary>
        public IRequest<string> AddRootCategory(string libraryId, AddOrUpdateRootCategoryEntity rootCategory,
            AccountCredentials accountCredentials) {
            // The pair handed to the request depends on whether anything will be attached. With an
            // icon or a screenshot it is .93 and .05; with neither it is .45 and .1. These flags
            // are read now, at call time, while the streams are produced inside the lambda. A null
            // rootCategory therefore throws here, before any request exists.
            var totalWorkingValue = (rootCategory.Icon != null || rootCategory.Screenshot != null) ? .93f : .45f;
            var attachmentsValue = (rootCategory.Icon != null || rootCategory.Screenshot != null) ? .05f : .1f;
            // Credentials are read only inside the lambda. A null accountCredentials surfaces when
            // the lambda runs, not when this method returns.
            return new DelegateRequest<string>(_serializationManager, m => {
                // The language allows a using on a null reference and disposes nothing. That lets
                // a missing icon or screenshot flow through to the null checks below.
                using(var iconStream = Utils.GetPngFileStream(rootCategory.Icon))
                using(var screenshotStream = Utils.GetPngFileStream(rootCategory.Screenshot)) {
                    var attachments = new List<FilePayload>();
                    // Attachments are added in a fixed order, icon before screenshot. Part names
                    // and extensions come from application settings, not from the entity.
                    if(iconStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Icon,
                            Properties.Settings.Default.IconExtension, iconStream));
                    }
                    if(screenshotStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Screenshot,
                            Properties.Settings.Default.ScreenshotExtension, screenshotStream));
                    }
                    // Sends the entity together with the attachment list to the library items URL.
                    // The attachment streams are still open at this point, because both usings
                    // close only after this call returns.
                    var response = m.PostJsonWithParameters<RootCategoryEntity>(
                        new Uri(_endpointManager.BuildLibraryItemsUrl(libraryId)), rootCategory, attachments,
                        accountCredentials.Username, accountCredentials.Password);
                    // Only the Id is kept; the rest of the deserialized entity is dropped.
                    return response.Id;
                }
            }, totalWorkingValue, attachmentsValue);
        }

        /// <summary>
        /// A plain JSON read with no attachments, so it uses the .45/.1 pair that the write methods
        /// use when nothing is attached.
        /// </summary>
        public IRequest<RootCategoryEntity> GetRootCategory(string libraryId, string rootCategoryId,
            AccountCredentials accountCredentials) {
            return new DelegateRequest<RootCategoryEntity>(_serializationManager, m => m.GetJson<RootCategoryEntity>(
                new Uri(_endpointManager.BuildRootCategoryUrl(libraryId, rootCategoryId)),
                accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }

        /// <summary>
        /// Downloads the icon bytes into a MemoryStream and turns them into an Image. The stream is
        /// disposed as soon as the image has been built from it.
        /// </summary>
        public IRequest<Image> GetRootCategoryIcon(string libraryId, string rootCategoryId,
            AccountCredentials accountCredentials) {
            return new DelegateRequest<Image>(_serializationManager, m => {
                using(var stream = m.GetJson<MemoryStream>(new Uri(_endpointManager.BuildRootCategoryIconUrl(libraryId, rootCategoryId)),
                    accountCredentials.Username, accountCredentials.Password)) {
                    return Utils.CreateImageFromStream(stream);
                }
            }, .2f, .1f);
        }

        /// <summary>
        /// Returns the downloaded MemoryStream itself, undisposed, so the caller owns it and must
        /// close it.
        /// </summary>
        public IRequest<Stream> GetRootCategoryIconFile(string libraryId, string rootCategoryId,
            AccountCredentials accountCredentials) {
            return new DelegateRequest<Stream>(_serializationManager,
                m => m.GetJson<MemoryStream>(new Uri(_endpointManager.BuildRootCategoryIconUrl(libraryId, rootCategoryId)),
                    accountCredentials.Username, accountCredentials.Password), .2f, .1f);
        }

        /// <summary>
        /// Same pattern as the icon reader, but with the screenshot URL and the smaller .1/.05
        /// pair.
        /// </summary>
        public IRequest<Image> GetRootCategoryScreenshot(string libraryId, string rootCategoryId,
            AccountCredentials accountCredentials) {
            return new DelegateRequest<Image>(_serializationManager, m => {
                var uri = new Uri(_endpointManager.BuildRootCategoryScreenshotUrl(libraryId, rootCategoryId));
                using(var stream = m.GetJson<MemoryStream>(uri, accountCredentials.Username, accountCredentials.Password)) {
                    return Utils.CreateImageFromStream(stream);
                }
            }, .1f, .05f);
        }

        /// <summary>
        /// Caller owns the returned stream, as with the icon file variant.
        /// </summary>
        public IRequest<Stream> GetRootCategoryScreenshotFile(string libraryId, string rootCategoryId,
            AccountCredentials accountCredentials) {
            return new DelegateRequest<Stream>(_serializationManager, m => m.GetJson<MemoryStream>(
                new Uri(_endpointManager.BuildRootCategoryScreenshotUrl(libraryId, rootCategoryId)),
                accountCredentials.Username, accountCredentials.Password), .1f, .05f);
        }

        /// <summary>
        /// Fetches the root category archive as a raw stream with the smallest first value in the
        /// file, .02. The caller owns the stream.
        /// </summary>
        public IRequest<Stream> GetRootCategoryArchiveFile(string libraryId, string rootCategoryId, AccountCredentials accountCredentials) {
            return new DelegateRequest<Stream>(_serializationManager, m => m.GetJson<MemoryStream>(
                new Uri(_endpointManager.BuildRootCategoryArchiveUrl(libraryId, rootCategoryId)),
                accountCredentials.Username, accountCredentials.Password), .02f, .05f);
        }

        /// <summary>
        /// Mirrors AddRootCategory, including how the attachment flags and the value pair are
        /// chosen. It posts to the category's own URL and returns no result.
        /// </summary>
        public IRequest UpdateRootCategory(string libraryId, string rootCategoryId,
            AddOrUpdateRootCategoryEntity rootCategory, AccountCredentials accountCredentials) {
            var totalWorkingValue = (rootCategory.Icon != null || rootCategory.Screenshot != null) ? .93f : .45f;
            var attachmentsValue = (rootCategory.Icon != null || rootCategory.Screenshot != null) ? .05f : .1f;
            // An ActionRequest is used because PostRequestWithParameters gives nothing back to
            // return.
            return new ActionRequest(_serializationManager, m => {
                using(var iconStream = Utils.GetPngFileStream(rootCategory.Icon))
                using(var screenshotStream = Utils.GetPngFileStream(rootCategory.Screenshot)) {
                    var attachments = new List<FilePayload>();
                    if(iconStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Icon,
                            Properties.Settings.Default.IconExtension, iconStream));
                    }
                    if(screenshotStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Screenshot,
                            Properties.Settings.Default.ScreenshotExtension, screenshotStream));
                    }
                    // The update targets BuildRootCategoryUrl, the same endpoint that
                    // GetRootCategory reads and DeleteRootCategory removes.
                    m.PostRequestWithParameters(new Uri(_endpointManager.BuildRootCategoryUrl(libraryId, rootCategoryId)), rootCategory, attachments,
                        accountCredentials.Username, accountCredentials.Password);
                }
            }, totalWorkingValue, attachmentsValue);
        }

        /// <summary>
        /// Deletes through the same root-category URL used by the get and update methods, with the
        /// default .45/.1 pair.
        /// </summary>
        public IRequest DeleteRootCategory(string libraryId, string rootCategoryId, AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager, m => m.DeleteRequest(
                    new Uri(_endpointManager.BuildRootCategoryUrl(libraryId, rootCategoryId)), accountCredentials.Username,
                    accountCredentials.Password), .45f, .1f);
        }

        #endregion

        #region Users
        /// <summary>
        /// Posts the user entity to the URL string returned by EncodeUrlSegment(libraryId). It
        /// sends no attachments.
        /// </summary>
        public IRequest AddShapeLibraryUser(string libraryId, AddOrUpdateShapeLibraryUserEntity user, AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager,
                m => m.PostRequest(new Uri(_endpointManager.EncodeUrlSegment(libraryId)), user,
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }
        #endregion

        #region Shapes

        /// <summary>
        /// Creates a shape and yields its server-assigned Id. Up to three attachments are sent:
        /// icon, preview and raw shape data.
        /// </summary>
        public IRequest<string> AddShape(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            AddOrUpdateShapeEntity shape, AccountCredentials accountCredentials) {
            // Any one of icon, preview or data selects .93/.05. Only when all three are null does
            // the call use .45/.1.
            var totalWorkingValue = (shape.Icon != null || shape.Preview != null || shape.Data != null) ? .93f : .45f;
            var attachmentsValue = (shape.Icon != null || shape.Preview != null || shape.Data != null) ? .05f : .1f;
           
            return new DelegateRequest<string>(_serializationManager, m => {
                using(var iconStream = Utils.GetPngFileStream(shape.Icon))
                using(var previewStream = Utils.GetPngFileStream(shape.Preview)) {
                    var attachments = new List<FilePayload>();
                    if(iconStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Icon,
                            Properties.Settings.Default.IconExtension, iconStream));
                    }
                    if(previewStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Preview,
                            Properties.Settings.Default.PreviewExtension, previewStream));
                    }
                    // Unlike the two images, shape.Data is attached as is, with no conversion and
                    // no using. It is not disposed here and stays owned by the caller.
                    if(shape.Data != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.ShapeData,
                            Properties.Settings.Default.ShapeDataExtension, shape.Data));
                    }
                    // The target comes from BuildShapePreviewUrl with the sub-category id path.
                    // The response is read as a ShapeEntity only to take its Id.
                    var response = m.PostJsonWithParameters<ShapeEntity>(new Uri(_endpointManager.BuildShapePreviewUrl(libraryId, rootCategoryId, subCategoryIds)),
                        shape, attachments, accountCredentials.Username, accountCredentials.Password);
                    return response.Id;
                }
            }, totalWorkingValue, attachmentsValue);
        }

        /// <summary>
        /// Reads image bytes from the URL returned by BuildSubCategoryUrl for this shape and
        /// converts them to an Image. The stream is disposed once the image is built.
        /// </summary>
        public IRequest<Image> GetShapeIcon(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            string shapeId, AccountCredentials accountCredentials) {
            return new DelegateRequest<Image>(_serializationManager, m => {
                
                using(var stream = m.GetJson<MemoryStream>(new Uri(_endpointManager.BuildSubCategoryUrl(libraryId,
                    rootCategoryId, subCategoryIds, shapeId)), accountCredentials.Username, accountCredentials.Password)) {
                
                    return Utils.CreateImageFromStream(stream);
                }
            }, .2f, .1f);
        }

        /// <summary>
        /// Fetches the same URL as GetShapeIcon but hands back the raw stream, which the caller
        /// must dispose.
        /// </summary>
        public IRequest<Stream> GetShapeIconFile(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            string shapeId, AccountCredentials accountCredentials) {
            return new DelegateRequest<Stream>(_serializationManager, m => m.GetJson<MemoryStream>(
                new Uri(_endpointManager.BuildSubCategoryUrl(libraryId, rootCategoryId, subCategoryIds, shapeId)),
                accountCredentials.Username, accountCredentials.Password), .2f, .1f);
        }

        /// <summary>
        /// Reads from BuildSubCategoryIconUrl for this shape and converts the bytes to an Image,
        /// using the .1/.05 pair.
        /// </summary>
        public IRequest<Image> GetShapePreview(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            string shapeId, AccountCredentials accountCredentials) {
            return new DelegateRequest<Image>(_serializationManager, m => {
                using(var stream = m.GetJson<MemoryStream>(new Uri(_endpointManager.BuildSubCategoryIconUrl(libraryId,
                    rootCategoryId, subCategoryIds, shapeId)), accountCredentials.Username, accountCredentials.Password)) {
                
                    return Utils.CreateImageFromStream(stream);
                }
            }, .1f, .05f);
        }

        /// <summary>
        /// Raw-stream twin of GetShapePreview on the same URL. The caller owns the result.
        /// </summary>
        public IRequest<Stream> GetShapePreviewFile(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            string shapeId, AccountCredentials accountCredentials) {
            return new DelegateRequest<Stream>(_serializationManager, m => m.GetJson<MemoryStream>(
                new Uri(_endpointManager.BuildSubCategoryIconUrl(libraryId, rootCategoryId, subCategoryIds, shapeId)),
                accountCredentials.Username, accountCredentials.Password), .1f, .05f);
        }

        /// <summary>
        /// Returns the shape's content as an undisposed MemoryStream fetched from
        /// BuildShapeContentUrl.
        /// </summary>
        public IRequest<Stream> GetShapeData(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            string shapeId, AccountCredentials accountCredentials) {
            return new DelegateRequest<Stream>(_serializationManager, m => m.GetJson<MemoryStream>(
                new Uri(_endpointManager.BuildShapeContentUrl(libraryId, rootCategoryId, subCategoryIds, shapeId)),
                accountCredentials.Username, accountCredentials.Password), .1f, .05f);
        }

        /// <summary>
        /// Mirrors AddShape's attachment rules and value selection. It posts to BuildShapeDataUrl,
        /// the same URL DeleteShape uses, and returns nothing.
        /// </summary>
        public IRequest UpdateShape(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds,
            string shapeId, AddOrUpdateShapeEntity shape, AccountCredentials accountCredentials) {
            // Example: updating only Data, with Icon and Preview null, still gives .93 and .05,
            // because the three flags are OR-ed.
            var totalWorkingValue = (shape.Icon != null || shape.Preview != null || shape.Data != null) ? .93f : .45f;
            var attachmentsValue = (shape.Icon != null || shape.Preview != null || shape.Data != null) ? .05f : .1f;
            return new ActionRequest(_serializationManager, m => {
                using(var iconStream = Utils.GetPngFileStream(shape.Icon))
                using(var previewStream = Utils.GetPngFileStream(shape.Preview)) {
                    var attachments = new List<FilePayload>();
                    if(iconStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Icon,
                            Properties.Settings.Default.IconExtension, iconStream));
                    }
                    if(previewStream != null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.Preview,
                            Properties.Settings.Default.PreviewExtension, previewStream));
                    }
                    // As in AddShape, the data stream is passed through without being disposed
                    // here.
                    if(shape.Data!=null) {
                        attachments.Add(new FilePayload(Properties.Settings.Default.ShapeData,
                            Properties.Settings.Default.ShapeDataExtension, shape.Data));
                    }
                    // The request body carries the shape fields plus whichever of the up to three
                    // attachments were added above.
                    m.PostRequestWithParameters(new Uri(_endpointManager.BuildShapeDataUrl(libraryId, rootCategoryId, subCategoryIds, shapeId)), shape,
                        attachments, accountCredentials.Username, accountCredentials.Password);
                }
            }, totalWorkingValue, attachmentsValue);
        }

        /// <summary>
        /// Removes the shape at the same URL the update posts to.
        /// </summary>
        public IRequest DeleteShape(string libraryId, string rootCategoryId, IEnumerable<string> subCategoryIds, string shapeId,
            AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager, m => m.DeleteRequest(
                    new Uri(_endpointManager.BuildShapeDataUrl(libraryId, rootCategoryId, subCategoryIds, shapeId)),
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }

        #endregion

        #region Shape Libraries

        /// <summary>
        /// Creates a library by posting to the API base URL. It yields the access details entity
        /// the server returns rather than an Id.
        /// </summary>
        public IRequest<ShapeLibraryAccessDetailsEntity> AddShapeLibrary(
            AddOrUpdateShapeLibraryEntity shapeLibrary, AccountCredentials accountCredentials) {
            return new DelegateRequest<ShapeLibraryAccessDetailsEntity>(_serializationManager, m =>
                m.PostJson<ShapeLibraryAccessDetailsEntity>(new Uri(_endpointManager.GetBaseUrl()), shapeLibrary,
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }

        /// <summary>
        /// libraryVersion may be null, and it is passed as is to the URL builder together with the
        /// include options.
        /// </summary>
        public IRequest<ShapeLibraryEntity> GetShapeLibrary(string shapeLibraryId, int? libraryVersion,
            GetShapeLibraryIncludeOptions includeOptions, AccountCredentials accountCredentials) {
            // The first value falls as more content is requested. RootCategories gives .3 and All
            // gives .15. Any other option, including ones added to the enum later, keeps 0.5.
            var totalWorkingValue = 0.5;
            switch(includeOptions) {
                case GetShapeLibraryIncludeOptions.RootCategories:
                    totalWorkingValue = .3f;
                    break;
                case GetShapeLibraryIncludeOptions.All:
                    totalWorkingValue = .15f;
                    break;
            }
            // The second value is fixed at .1 whatever the include options are.
            return new DelegateRequest<ShapeLibraryEntity>(_serializationManager,
                m => m.GetJson<ShapeLibraryEntity>(
                    new Uri(_endpointManager.BuildShapeLibraryUrl(shapeLibraryId, libraryVersion, includeOptions)),
                    accountCredentials.Username, accountCredentials.Password), totalWorkingValue, .1f);
        }

        /// <summary>
        /// Posts the library entity to BuildLibraryUrl, the same URL DeleteShapeLibrary targets.
        /// </summary>
        public IRequest UpdateShapeLibrary(string shapeLibraryId, AddOrUpdateShapeLibraryEntity shapeLibrary, 
            AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager,
                m => m.PostRequest(new Uri(_endpointManager.BuildLibraryUrl(shapeLibraryId)), shapeLibrary,
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }

        /// <summary>
        /// Deletes the whole library at its library URL, with the default .45/.1 pair.
        /// </summary>
        public IRequest DeleteShapeLibrary(string shapeLibraryId, AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager,
                m => m.DeleteRequest(new Uri(_endpointManager.BuildLibraryUrl(shapeLibraryId)),
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }
        #endregion
        #region Sub Categories
        /// <summary>
        /// parentIds carries the chain of sub-category ids leading to the new one. The created
        /// SubCategoryEntity is reduced to its Id inside the lambda.
        /// </summary>
        public IRequest<string> AddSubCategory(string libraryId, string rootCategoryId, IEnumerable<string> parentIds,
            AddOrUpdateSubCategoryEntity subCategory, AccountCredentials accountCredentials) {
            return new DelegateRequest<string>(_serializationManager,
                m => m.PostJson<SubCategoryEntity>(new Uri(_endpointManager.BuildShapeUrl(libraryId, rootCategoryId, parentIds)),
                    subCategory, accountCredentials.Username, accountCredentials.Password).Id, .45f, .1f);
        }

        /// <summary>
        /// Posts the sub-category entity to BuildShapeIconUrl with the parent id path. No new id is
        /// returned.
        /// </summary>
        public IRequest UpdateSubCategory(string libraryId, string rootCategoryId, IEnumerable<string> parentIds,
            AddOrUpdateSubCategoryEntity subCategory, AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager,
                m => m.PostRequest(new Uri(_endpointManager.BuildShapeIconUrl(libraryId, rootCategoryId, parentIds)), subCategory,
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }

        /// <summary>
        /// Deletes at the same URL the update posts to. The sub-category is identified purely by
        /// the id path in parentIds.
        /// </summary>
        public IRequest DeleteSubCategory(string libraryId, string rootCategoryId, IEnumerable<string> parentIds,
            AccountCredentials accountCredentials) {
            return new ActionRequest(_serializationManager,
                m => m.DeleteRequest(new Uri(_endpointManager.BuildShapeIconUrl(libraryId, rootCategoryId, parentIds)),
                    accountCredentials.Username, accountCredentials.Password), .45f, .1f);
        }

        #endregion
    }
}
