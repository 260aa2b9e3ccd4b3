/*
 * Fetches series thumbnails, keyed by series ID, through a local JPEG cache folder and a
 * photometry web service. SetSeriesImages copies the requested items and starts a
 * BackgroundWorker. bw_DoWork first loads cached files, then asks the service in one call for
 * every series still without an image and saves whatever decodes into the cache.
 * bw_RunWorkerCompleted then adds each image, or the empty96 resource, to the form's
 * seriesImageList under the series ID. The GetSeriesThumbnail overloads fetch a single image
 * synchronously and honour the project's offline setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.Common;

namespace IXRARIX.ProductSelection
{
    public class clsDownloader
    {
        /// <summary>
        /// Set by SetSeriesImages and read by the completion handler; it is null until then.
        /// </summary>
        private frmProdSelection UIForm;

        private PPServicePre.PublicPhotometrySoapClient ws = new PPServicePre.PublicPhotometrySoapClient();

        private Queue<QueItem> que = new Queue<QueItem>();
        /// <summary>
        /// Paths are built by plain concatenation, e.g. "cache\" and series 42 give "cache\42.jpg",
        /// so the folder must end with a separator. Until SetSeriesImages runs the prefix is empty
        /// and paths such as "42.jpg" are relative to the working directory.
        /// </summary>
        private string imageCacheFolder = "";
        private List<string> _results = new List<string>();

        public clsDownloader()
        {
            ServiceHelper.SetupProdSelectionEndPoint(ws);
        }

        /// <summary>
        /// One request: SeriesID is the cache and image-list key, and Image is filled by the
        /// loaders, staying null when nothing was found.
        /// </summary>
        public class QueItem
        {
            public int ItemIndex;
            public string ImageURL;
            public int SeriesID;
            public Image Image;
            public QueItem(int index, string url, int series)
            {
                this.ItemIndex = index;
                this.ImageURL = url;
                this.SeriesID = series;
            }
        }

        public void SetSeriesImages(List<QueItem> myQue, frmProdSelection parent, string cacheFolder)
        {
            UIForm = parent;
            this.imageCacheFolder = cacheFolder;

            // Fresh copies go to the worker so it writes Image onto its own objects, not onto the
            // items in myQue.
            List<QueItem> itms = new List<QueItem>();
            foreach (QueItem item in myQue)
            {
                QueItem newItem = new QueItem(item.ItemIndex, item.ImageURL, item.SeriesID);
                itms.Add(newItem);
            }

            BackgroundWorker bw = new BackgroundWorker()
            {
                WorkerSupportsCancellation = true
            };

            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            // Returns at once; results reach the form later through bw_RunWorkerCompleted.
            bw.RunWorkerAsync(itms);
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // cancel?
            if ((sender as BackgroundWorker).CancellationPending == true)
            {
                // Cancellation is checked only once, before any image is loaded.
                e.Cancel = true;
                return;
            }

            List<QueItem> items = (List<QueItem>)e.Argument;

            // First pass uses cache hits only; misses leave Image null.
            foreach (QueItem next in items)
            {
                next.Image = GetSeriesImageFromFS(next);
            }

            // Build a list of the series we don't have images for
            List<int> noImgList = new List<int>();
            foreach (QueItem nextItem in items)
            {
                if (nextItem.Image == null)
                {
                    noImgList.Add(nextItem.SeriesID);
                }
            }

            // One web service call to get all of the images for these series
            foreach (var imgData in this.ws.GetSeriesImages(noImgList.ToArray()))
            {
                // Each returned record is matched against every item by SeriesID, so duplicate
                // series IDs in the request all receive the image.
                foreach (var itm in items)
                {
                    if (imgData.SeriesID == itm.SeriesID && imgData.ImageBlob != null)
                    {
                        using (MemoryStream ms = new MemoryStream(imgData.ImageBlob))
                        {
                            try
                            {
                                Image returnImage = Image.FromStream(ms);
                                // Image.FromStream needs its stream for the image's lifetime, so a
                                // Bitmap copy is kept before the MemoryStream is disposed; the
                                // decoded original is what gets saved to the cache.
                                itm.Image = new Bitmap(returnImage);
                                string imgPath = this.imageCacheFolder + itm.SeriesID.ToString() + ".jpg";

                                returnImage.Save(imgPath);
                            }
                            catch (Exception ex)
                            {
                                // image not decodeable... ignore it
                            }
                        }
                    }
                }
            }

            // The completion handler casts Result back to List<QueItem>.
            e.Result = (object)items;
        }

        /// <summary>
        /// Returns the cached image for the item's series, or null when the file is absent or fails
        /// to load.
        /// </summary>
        public Image GetSeriesImageFromFS(QueItem nextItem)
        {
            string seriesImgPath = this.imageCacheFolder + nextItem.SeriesID.ToString() + ".jpg";
            Image returnImg;
            if (File.Exists(seriesImgPath))
            {
                try
                {
                    returnImg = ImageHelper.LoadImageSafe(seriesImgPath);
                }
                catch(Exception ex)
                {
                    returnImg = null;
                }
            }
            else
            {
                return null;
            }

            return returnImg;
        }

        /// <summary>
        /// Loads one thumbnail into nextItem.Image: from the cache when present, otherwise, unless
        /// offline, from the service at size 96, saving the download to the cache. On any failure
        /// it clears Image and tries to delete the cache file, so a later call downloads again.
        /// </summary>
        public Image GetSeriesThumbnail(QueItem nextItem)
        {
            string seriesImgPath = this.imageCacheFolder + nextItem.SeriesID.ToString() + ".jpg";
            bool error = false;

            Image returnImg = null;

            if (File.Exists(seriesImgPath))
            {
                try
                {
                    nextItem.Image = ImageHelper.LoadImageSafe(seriesImgPath);
                    returnImg = nextItem.Image;
                }
                catch (Exception ex)
                {
                    error = true;
                }
            }
            else
            {
                // Offline is assumed when no project or settings object exists.
                bool offLine = true;
                if (Project.Project.Instance != null && Project.Project.Instance.settings != null)
                {
                    offLine = Project.Project.Instance.settings.OfflineMode;
                }
                if (offLine)
                {
                    return returnImg;
                }
                
                try
                {
                    byte[] img_blob = ws.GetImageFromURL(nextItem.ImageURL, nextItem.SeriesID.ToString(), 96);
                    if (img_blob != null)
                    {
                        using (MemoryStream ms = new MemoryStream(img_blob))
                        {
                            Image returnImage = Image.FromStream(ms);
                            nextItem.Image = new Bitmap(returnImage);
                            returnImage.Save(seriesImgPath);
                            returnImg = nextItem.Image;
                        }
                    }
                    else
                    {
                        // A null blob counts as a failure and leads to the cache-file delete
                        // below.
                        error = true;
                    }
                }
                catch (Exception ex)
                {
                    error = true;
                }
             }

            if (error)
            {
                // Image issue or file not found.  Just remove it and go on
                nextItem.Image = null;
                try
                {
                    File.Delete(seriesImgPath);
                }
                catch (Exception ex)
                { }
            }


            return returnImg;
        }
        /// <summary>
        /// Variant taking its own cache folder and requesting size 110. It checks offline mode
        /// before the cache, so offline it returns null even for a cached series. With no service
        /// blob it downloads the URL straight into the cache file. Failures give null and delete
        /// nothing.
        /// </summary>
        public Image GetSeriesThumbnail(int SeriesID, string url, string imageCacheFolder)
        {
            string seriesImgPath = imageCacheFolder + SeriesID.ToString() + ".jpg";
            Image returnImg = null;

            bool offLine = true;
            if (Project.Project.Instance != null && Project.Project.Instance.settings != null)
            {
                offLine = Project.Project.Instance.settings.OfflineMode;
            }
            if (offLine)
            {
                return null;
            }
            
            if (File.Exists(seriesImgPath))
            {
                try
                {
                    returnImg = ImageHelper.LoadImageSafe(seriesImgPath);
                }
                catch (Exception ex)
                { 
                
                }
            }
            else
            {
                try
                {
                    byte[] img_blob = ws.GetImageFromURL(url, SeriesID.ToString(), 110);
                    if (img_blob != null)
                    {
                        using (MemoryStream ms = new MemoryStream(img_blob))
                        {
                            Image returnImage = Image.FromStream(ms);
                            // The decoded original is saved and a Bitmap copy returned, so the
                            // result stays valid after the stream is disposed.
                            returnImage.Save(seriesImgPath);
                            returnImg = new Bitmap(returnImage);
                        }
                    }
                    else
                    {
                        if (WebConnect.DownloadFileFromUrl(url, seriesImgPath))
                        {
                            returnImg = ImageHelper.LoadImageSafe(seriesImgPath);
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            return returnImg;
        }

        /// <summary>
        /// Runs after the worker; cancelled or failed runs add nothing to the image list.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
            {
                return;
            }
            if (e.Error != null)
            {
                return;
            }

            // Every item gets an entry under its series ID, using the empty96 resource when no
            // image was found, so each requested series ends up with an image under its key.
            foreach (QueItem itm in (List<QueItem>)e.Result)
            {
                if (itm.Image != null)
                {
                    UIForm.seriesImageList.Images.Add(itm.SeriesID.ToString(), itm.Image);
                }
                else
                {
                    UIForm.seriesImageList.Images.Add(itm.SeriesID.ToString(), IXRARIX.ProductSelection.Properties.Resources.empty96);
                }
            }
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Takes queued items one at a time and adds each cached image to the form's list,
        /// recursing for the next. It stops at the first item with no cache file, leaving the rest
        /// queued.
        /// </summary>
        private void DownloadItem()
        {
            if (que.Any())
            {
                QueItem nextItem = que.Dequeue();
                string seriesImgPath = imageCacheFolder + nextItem.SeriesID.ToString() + ".jpg";
                if (File.Exists(seriesImgPath))
                {
                    UIForm.seriesImageList.Images.Add(nextItem.SeriesID.ToString(), ImageHelper.LoadImageSafe(seriesImgPath));

                    // continue
                    DownloadItem();
                }
            }
        }

        /// <summary>
        /// Decodes a byte array into an Image through a MemoryStream.
        /// </summary>
        private static Image ByteArrayToImage(byte[] fileBytes)
        {
            using (MemoryStream ms = new MemoryStream(fileBytes))
            {
                return Image.FromStream(ms);
            }
        }
    }
}
