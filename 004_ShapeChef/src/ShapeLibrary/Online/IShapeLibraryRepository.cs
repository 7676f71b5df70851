/*
 * Contract for the online shape library service: every method takes AccountCredentials and returns
 * an IRequest, typed where a value comes back. Items are addressed by a library id, then a root
 * category id, then the parent subcategory ids, then a shape id. Adding a root category, shape or
 * subcategory returns a string, and images come in two forms, an Image and a raw Stream.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.RootCategory;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.Shape;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibraryUser;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.SubCategory;


namespace Lantevex.QuataTor.Data.ShapeLibrary.Online
{
    public interface IShapeLibraryRepository
    {
        #region Methods (25) 

  /// <summary>
  /// Returns access details rather than a string, unlike the other Add methods.
  /// </summary>
  IRequest<ShapeLibraryAccessDetailsEntity> AddShapeLibrary(AddOrUpdateShapeLibraryEntity shapeLibrary, AccountCredentials accountCredentials);
  /// <summary>
  /// fromRevision may be null, and includeOptions is one of the three GetShapeLibraryIncludeOptions
  /// levels.
  /// </summary>
  IRequest<ShapeLibraryEntity> GetShapeLibrary(string shapeLibraryId, int? fromRevision, GetShapeLibraryIncludeOptions includeOptions, AccountCredentials accountCredentials);
  /// <summary>
  /// Update and Delete methods return an untyped IRequest, with no result value.
  /// </summary>
  IRequest UpdateShapeLibrary(string shapeLibraryId, AddOrUpdateShapeLibraryEntity shapeLibrary, AccountCredentials accountCredentials);
  IRequest DeleteShapeLibrary(string shapeLibraryId, AccountCredentials accountCredentials);
  IRequest<string> AddRootCategory(string shapeLibraryId, AddOrUpdateRootCategoryEntity rootCategory, AccountCredentials accountCredentials);
  IRequest<RootCategoryEntity> GetRootCategory(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  /// <summary>
  /// Each image getter has a File twin that returns the raw Stream instead of an Image.
  /// </summary>
  IRequest<Image> GetRootCategoryIcon(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  IRequest<Stream> GetRootCategoryIconFile(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  IRequest<Image> GetRootCategoryScreenshot(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  IRequest<Stream> GetRootCategoryScreenshotFile(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  /// <summary>
  /// The archive has only a Stream form, with no Image variant.
  /// </summary>
  IRequest<Stream> GetRootCategoryArchiveFile(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  IRequest UpdateRootCategory(string shapeLibraryId, string rootCategoryId, AddOrUpdateRootCategoryEntity rootCategory, AccountCredentials accountCredentials);
  IRequest DeleteRootCategory(string shapeLibraryId, string rootCategoryId, AccountCredentials accountCredentials);
  /// <summary>
  /// The user entity carries name, email address and access rights as strings, and only an untyped
  /// IRequest comes back.
  /// </summary>
  IRequest AddShapeLibraryUser(string shapeLibraryId, AddOrUpdateShapeLibraryUserEntity shapeLibraryUser, AccountCredentials accountCredentials);
  /// <summary>
  /// parentSubCategoryIds lists the chain of subcategories above the shape, below the root
  /// category.
  /// </summary>
  IRequest<string> AddShape(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, AddOrUpdateShapeEntity shape, AccountCredentials accountCredentials);
  IRequest<Image> GetShapeIcon(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AccountCredentials accountCredentials);
  IRequest<Stream> GetShapeIconFile(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AccountCredentials accountCredentials);
  IRequest<Image> GetShapePreview(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AccountCredentials accountCredentials);
  IRequest<Stream> GetShapePreviewFile(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AccountCredentials accountCredentials);
  /// <summary>
  /// Shape data comes only as a Stream.
  /// </summary>
  IRequest<Stream> GetShapeData(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AccountCredentials accountCredentials);
  IRequest UpdateShape(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AddOrUpdateShapeEntity shape, AccountCredentials accountCredentials);
  IRequest DeleteShape(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, string shapeId, AccountCredentials accountCredentials);
  /// <summary>
  /// Returns a string, like AddRootCategory and AddShape.
  /// </summary>
  IRequest<string> AddSubCategory(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, AddOrUpdateSubCategoryEntity subCategory, AccountCredentials accountCredentials);
  IRequest UpdateSubCategory(string shapeLibraryId, string rootCategoryId, IEnumerable<string> parentSubCategoryIds, AddOrUpdateSubCategoryEntity subCategory, AccountCredentials accountCredentials);
  IRequest DeleteSubCategory(string shapeLibraryId, string rootCategoryId, IEnumerable<string> subCategoryIds, AccountCredentials accountCredentials);

        #endregion Methods 
    }
}
