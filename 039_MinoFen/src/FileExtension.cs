/*
 * Decides whether a file path may be an attachment by its extension, compared case-insensitively
 * against a fixed set of image, markup, stylesheet and script extensions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MinoFen
{
    public static class FileExtension
    {
        public static readonly IReadOnlyCollection<string> AllowedAttachmentExtensions =
            new HashSet<string>{
                ".bmp",
                ".gif",
                ".hdp",
                ".jpeg",
                ".jpg",
                ".jxr",
                ".png",
                ".svg",
                ".wdp",
                ".css",
                ".htm",
                ".html",
                ".js",
                ".xml"
            };

        private static bool IsAllowedAttachmentExtension(string ext)
        {
            return AllowedAttachmentExtensions.Contains(ext?.ToLower());
        }

        public static bool IsAllowedAttachment(string path)
        {
            string ext;
            try
            {
                // GetExtension keeps the leading dot and gives "" for no extension, which is not
                // in the set; an ArgumentException here also means not allowed. Example:
                // "Logo.PNG" yields ".PNG", lowered to ".png", allowed.
                ext = Path.GetExtension(path);
            }
            catch (System.ArgumentException)
            {
                return false;
            }
            return IsAllowedAttachmentExtension(ext);
        }
    }
}
