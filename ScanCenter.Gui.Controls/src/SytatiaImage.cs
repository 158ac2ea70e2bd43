/*
 * Shows either a localized image looked up by id or a picture downloaded from a network device.
 * SourceURL builds the URL, queues the download on the worker pool, then hands the bytes back to
 * the UI thread to build a bitmap. The result is dropped if the pool's generation changed while
 * the download ran.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Image showing a localized image path (SourceImage) or a picture fetched in the background
    /// from a network device (SourceURL: an address or a full URL).
    /// </summary>
    public class SytatiaImage : Image
    {
        /// <summary>
        /// One client serves every instance; the 5-second timeout limits how long a worker waits on
        /// a device.
        /// </summary>
        private static readonly HttpClient httpClient_ = new HttpClient() { Timeout = TimeSpan.FromSeconds(5) };

        public string SourceImage
        {
            set { this.Source = SytatiaPropertyManager.Instance.GetLocalizedImage(value); }
        }

        public string SourceURL
        {
            set
            {
                string url = value.Contains("://") ? value : "http://" + value + "/favicon.ico";
                // Captured now so the dispatcher callback can tell whether the pool's generation
                // moved on and skip the outdated image.
                int generation = WorkerPool.Generation;
                WorkerPool.QueueWork(delegate
                {
                    byte[] data = httpClient_.GetByteArrayAsync(url).Result;
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        if (generation != WorkerPool.Generation)
                            return;
                        try
                        {
                            BitmapImage image = new BitmapImage();
                            image.BeginInit();
                            // OnLoad reads the whole stream during EndInit, so the bitmap does not
                            // depend on the MemoryStream afterwards.
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.StreamSource = new MemoryStream(data);
                            image.EndInit();
                            this.Source = image;
                        }
                        catch (Exception)
                        {
                        }
                    }));
                });
            }
        }
    }
}
