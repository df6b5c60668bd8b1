/*
 * Option enums for storage requests: upload conflict modes, how a download is addressed, thumbnail
 * sizes, and image formats.
 */
namespace Boxit2.Requests {
    public enum UploadModeEnum{add,overwrite,update}
    public enum DownloadTypeEnum{Path,Id,Rev}
    public enum ThumbnailSizeEnum{w32h32,w64h64,w128h128,w640h480,w1024h768}
    public enum ThumbnailFormatEnum{jpeg,png}
}
