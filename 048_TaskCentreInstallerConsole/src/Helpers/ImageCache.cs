/*
 * Keeps one dictionary of recoloured icons keyed by name, shared through a lazily created
 * instance. The static constructor fills the seven "white" names with IconColor and the seven
 * "blue" names with AlternateIconsColor. The indexer returns those entries and, on first request,
 * loads any other name from Resources1, recolours it and stores it. ChangeImageColor builds a new
 * bitmap in which every pixel takes the target colour and keeps only its source alpha, so an
 * icon's shape comes solely from its transparency.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TaskCentre_Installer_Console.Helpers
{
    class ImageCache
    {
        internal class ImageHandler
        {
            public string Name { get; set; }
            public Image Image { get; set; }
        }

        static ImageCache _cache;
        /// <summary>
        /// The dictionary is static, so every ImageCache instance reads and adds to the same
        /// entries. Keys use default case-sensitive string comparison.
        /// </summary>
        static Dictionary<string, Image> _images;

        public Image this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                if (_images.ContainsKey(name))
                {
                    return _images[name];
                }
                else
                {
                    try
                    {
                        // Names ending in "blue", in any case, get AlternateIconsColor; all others
                        // get IconColor. This matches the split used in the static constructor.
                        var color = OemData.Instance.IconColor;

                        if (name.ToLowerInvariant().EndsWith("blue"))
                        {
                            color = OemData.Instance.AlternateIconsColor;
                        }

                        // ResourceManager.GetObject returns null for an unknown name, and
                        // ChangeImageColor passes null through. That null is cached, so later
                        // requests for the same name return null without trying again.
                        var obj = (Bitmap)Resources1.ResourceManager.GetObject(name, Resources1.Culture);

                        _images.Add(name, ChangeImageColor(obj, color));
                        return _images[name];
                    }
                    catch (System.Exception e)
                    {
                        // Errors such as a resource that is not a bitmap are logged and yield
                        // null. Nothing is cached in this case, so the next request tries again.
                        Helpers.Logger.LogError(e);
                        return null;
                    }
                }
            }
        }

        static ImageCache()
        {
            _images = new Dictionary<string, Image>();
            var input = new[]
            {
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Configure_white", Image=Resources1.TC_4_7_Installer_Configure_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Help_small", Image=Resources1.TC_4_7_Installer_Help_small},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Install_white", Image=Resources1.TC_4_7_Installer_Install_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Maintain_white", Image=Resources1.TC_4_7_Installer_Maintain_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Remove_white",Image=Resources1.TC_4_7_Installer_Remove_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Repair_white", Image=Resources1.TC_4_7_Installer_Repair_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Upgrade_white", Image=Resources1.TC_4_7_Installer_Upgrade_white}
            };

            // The blue entries are built from the white bitmaps. This works because
            // ChangeImageColor keeps only alpha, so the source colour doesn't matter.
            var input1 = new[]
            {
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Configure_blue", Image=Resources1.TC_4_7_Installer_Configure_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Install_blue", Image=Resources1.TC_4_7_Installer_Install_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Installed_blue", Image=Resources1.TC_4_7_Installer_Installed_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Maintain_blue", Image=Resources1.TC_4_7_Installer_Maintain_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Remove_blue",Image=Resources1.TC_4_7_Installer_Remove_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Repair_blue", Image=Resources1.TC_4_7_Installer_Repair_white},
                new ImageHandler{Name="Resources1.TC_4_7_Installer_Upgrade_blue", Image=Resources1.TC_4_7_Installer_Upgrade_white}
            };

            foreach (var item in input)
            {
                _images.Add(item.Name, ChangeImageColor(item.Image, OemData.Instance.IconColor));
            }

            foreach (var item in input1)
            {
                _images.Add(item.Name, ChangeImageColor(item.Image, OemData.Instance.AlternateIconsColor));
            }
        }

        /// <summary>
        /// The instance is created on first read and then reused. The image data itself lives in
        /// the static dictionary either way.
        /// </summary>
        public static ImageCache Cache
        {
            get
            {
                if (_cache == null)
                {
                    _cache = new ImageCache();
                }
                return _cache;
            }
        }

        private static Image ChangeImageColor(Image value, Color newColor)
        {
            if (value == null)
            {
                return value;
            }

            Bitmap sourceImage = (Bitmap)value as Bitmap;

            Bitmap newImage = new Bitmap(sourceImage.Width, sourceImage.Height);

            System.Drawing.Imaging.BitmapData sourceImageData = sourceImage.LockBits(new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, sourceImage.PixelFormat);
            System.Drawing.Imaging.BitmapData newImageData = newImage.LockBits(new Rectangle(0, 0, newImage.Width, newImage.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, sourceImage.PixelFormat);

            // The loop steps 4 bytes per pixel and reads alpha at offset 3. The source must
            // therefore be in a 32-bit-per-pixel format for the offsets to line up.
            int bytesPerPixel = 4; // 32bpp

            unsafe
            {
                for (int line = 0; line < sourceImage.Height; line++)
                {
                    // Each row starts at Scan0 plus line times Stride, because Stride can be
                    // larger than Width*4 when rows are padded.
                    byte* sourcePixel = ((byte*)(void*)sourceImageData.Scan0) + line * sourceImageData.Stride;
                    byte* newPixel = ((byte*)(void*)newImageData.Scan0) + line * newImageData.Stride;

                    for (int i = 0; i < sourceImage.Width; i++)
                    {
                        // Order of colors is Blue-Green-Red-Alpha-...
                        newPixel[i * bytesPerPixel] = newColor.B;
                        newPixel[i * bytesPerPixel + 1] = newColor.G;
                        newPixel[i * bytesPerPixel + 2] = newColor.R;
                        // Example: source bytes 255,255,255,128 with newColor R=10, G=20, B=30
                        // become 30,20,10,128. The colour is replaced and the transparency is
                        // kept.
                        newPixel[i * bytesPerPixel + 3] = sourcePixel[i * bytesPerPixel + 3];
                    }
                }
            }
            // Both bitmaps must be unlocked before newImage is returned and drawn.
            newImage.UnlockBits(newImageData);
            sourceImage.UnlockBits(sourceImageData);

            return newImage;
        }
    }
}
