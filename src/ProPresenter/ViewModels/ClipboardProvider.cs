/*
 * Adapts clipboard access for view models. Typed data goes through ClipboardManager as arrays of
 * T. Images come from the WPF Clipboard and are written out as a JPEG file in the import temp
 * directory, and that file's path is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Pro.Common.Logging;
using Pro.Common.Utility;
using ProPresenter.DO.Import;

namespace ProPresenter.ViewModels
{
    public class ClipboardProvider : IClipboardProvider
    {
        public bool ContainsData<T>()
        {
            // Checks for T[], the same shape GetData reads.
            return ClipboardManager.ContainsData<T[]>();
        }

        public bool ContainsImage()
        {
            return Clipboard.ContainsImage();
        }

        public IEnumerable<T> GetData<T>()
        {
            return ClipboardManager.GetData<T[]>();
        }

        public void SetData<T>(T data)
        {
            ClipboardManager.SetData(data);
        }

        public string GetImage()
        {
            var img = Clipboard.GetImage();
            // A new GUID name keeps each saved image from overwriting an earlier one.
            var path = $"{ImportHelper.GetTempDirectory()}\\{Guid.NewGuid()}.jpg";
            if (img == null)
            {
                // Null means the clipboard held no image, and no file is written.
                return null;
            }

            try
            {
                using (var fileStream = new FileStream(path, FileMode.Create))
                {
                    BitmapEncoder encoder = new JpegBitmapEncoder
                    {
                        Frames = { BitmapFrame.Create(img) }
                    };

                    encoder.Save(fileStream);
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                Log.Error(e);
                // A failed write is logged and returns null, the same result as an empty
                // clipboard.
                return null;
            }

            return path;
        }
    }
}
