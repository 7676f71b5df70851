namespace Lantevex.QuataTor.Core.ShapeLibrary.Online.Downloader
{
    /// <summary>Downloads the icons and screenshots of root categories.</summary>
    internal interface IRootCategoryDownloader : ICategoryDownloader
    {
    }
}
