/*
 * Downloads two syndication feeds once and fills two DotNetBar ItemPanels from them: one panel
 * gets a text button per news item, the other gets up to three image tiles. GetRssFeeds must
 * finish before FillInNews; while a feed is still null its panel is left untouched. Every button
 * and tile carries its SyndicationItem in Tag. The shared click handler opens the item's first
 * link when it is an absolute http or https address, then logs the item's title.
 */
using DevComponents.DotNetBar;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel.Syndication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace VisualControls.BackStage
{
    public class NewsFeedHelper
    {
        private ItemPanel News;
        private ItemPanel ProductNews;
        /// <summary>
        /// Null until GetRssFeeds parses the feed; it stays null if registration or download fails,
        /// and the fill methods then skip the panel.
        /// </summary>
        private SyndicationFeed newsFeed;
        private SyndicationFeed productFeed;
        /// <summary>
        /// Set after the first GetRssFeeds call even when it failed, so later calls never retry the
        /// download.
        /// </summary>
        private bool fetchedNews;

        public NewsFeedHelper(ItemPanel news, ItemPanel productNews)
        {
            News = news;
            ProductNews = productNews;
        }

        /// <summary>
        /// Sends a GET to url with the default User-Agent replaced by a fixed string, and returns
        /// the response body as text.
        /// </summary>
        private static async Task<string> ReadResponseFromUrl(string url)
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(url)
            };

            client.DefaultRequestHeaders.UserAgent.Clear();
            client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");

            using (HttpResponseMessage response = await client.GetAsync(url))
            {
                // The body is read before the using block disposes the response; the headers were
                // awaited above.
                return response.Content.ReadAsStringAsync().Result;
            }
        }
        public async Task GetRssFeeds()
        {
            try
            {
                // Feeds are fetched only on the first call; later calls change nothing.
                if (!fetchedNews)
                {
                    // The two downloads run one after the other. If the first throws, the second
                    // is not attempted and productFeed stays null.
                    newsFeed = await GetRSSFeed("https://www.newsfeed.example/Links/LinkRedirect.aspx?LinkID=1024");
                    productFeed = await GetRSSFeed("https://www.newsfeed.example/Links/LinkRedirect.aspx?LinkID=1025");
                }
            }
            catch
            {
            }
            // Any exception from either download was discarded by the empty catch, so the flag is
            // set whether or not the feeds loaded.
            fetchedNews = true;
        }

        /// <summary>
        /// Registers a "FillFeed" task with the project's AsyncManager and returns null without any
        /// request if registration yields null. The finally block reports the task complete even
        /// when download or parsing throws; the exception then reaches GetRssFeeds.
        /// </summary>
        private async Task<SyndicationFeed> GetRSSFeed(string url)
        {
            var asyncTask = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("FillFeed");
            if (asyncTask == null) return null;
            try
            {
                string xml = await ReadResponseFromUrl(url);
                // The downloaded string is turned back into UTF-8 bytes so XmlReader can read it
                // from a stream.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                using (var reader = XmlReader.Create(stream))
                {
                    var feed = SyndicationFeed.Load(reader);
                    reader.Close();
                    return feed;
                }
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(asyncTask);
            }
        }

        /// <summary>
        /// Uses whatever feeds are held, so it should run after GetRssFeeds has been awaited.
        /// </summary>
        public void FillInNews(Color foreColor)
        {
            FillPanel(News, foreColor);
            FillProductFeed(ProductNews, foreColor);
        }

        private void FillPanel(ItemPanel itmPnl, Color foreColor)
        {
            if (newsFeed != null)
            {
                // Clearing first makes repeated fills replace the buttons instead of appending to
                // them.
                itmPnl.Items.Clear();

                foreach (var item in newsFeed.Items)
                {
                    // The panel width sets the wrap width of each summary paragraph.
                    itmPnl.Items.Add(CreateRSSItem(item, foreColor, itmPnl.Width));
                }
                // Removing before adding keeps one subscription no matter how often the panel is
                // filled.
                itmPnl.ItemClick -= ItmPnl_ItemClick;
                itmPnl.ItemClick += ItmPnl_ItemClick;
                itmPnl.Refresh();
            }
        }

        // This is organized so that we retrieve the image urls from the RSS feed URL, then make
        // separate calls to actually retrieve the images; failures here don't make the whole 
        // News page fail to render.
        private void FillProductFeed(ItemPanel itmPnl, Color foreColor)
        {
            // The panel is cleared before tiles are added, as in FillPanel, so repeated calls
            // replace the tiles.
            if (productFeed != null)
            {
                itmPnl.Items.Clear();

                // Since we're only setting a width/height for each button, we get horizontal alignment automatically
                itmPnl.LayoutOrientation = eOrientation.Horizontal;
                itmPnl.ItemSpacing = 10;

                // Adds tiles until the next one would overflow the panel or three are placed. With
                // width 200 and a panel 650 wide, totals after each tile are 200, 400, 600; after
                // the third, 650 < 800 stops the loop. A 450-wide panel stops after two (450 <
                // 600). One tile is always added when the feed has items.
                int index = 1;
                int panelWidthTotal = 0;
                int width = 200;
                // Passed as the largest image side a tile may show.
                int height = 96;
                foreach (var item in productFeed.Items)
                {
                    itmPnl.Items.Add(CreateRSSItemWithImage(item, foreColor, width, height));
                    panelWidthTotal += width;
                    if (itmPnl.Width < panelWidthTotal + width) break;
                    index++;
                    if (index > 3) break;
                }
                itmPnl.ItemClick -= ItmPnl_ItemClick;
                itmPnl.ItemClick += ItmPnl_ItemClick;
                itmPnl.Refresh();
            }
        }

        private static void ItmPnl_ItemClick(object sender, EventArgs e)
        {
            // Tag holds the SyndicationItem set by the Create methods; other tags are ignored.
            if (sender is BaseItem button && button.Tag != null)
            {
                if (button.Tag is SyndicationItem item)
                {
                    // Only the item's first link is considered.
                    var link = item.Links.FirstOrDefault();
                    if (link != null && link.Uri != null && link.Uri.IsAbsoluteUri
                        && (link.Uri.Scheme == Uri.UriSchemeHttp || link.Uri.Scheme == Uri.UriSchemeHttps)
                        && !string.IsNullOrEmpty(link.Uri.ToString()))
                    {
                        IXRARIX.Common.WebConnect.OpenLink(link.Uri.ToString());
                        // The link opens even when no UI is present; only the log entry needs it.
                        if(IXRARIX.Project.Project.Instance.UI != null)
                        {
                            IXRARIX.Project.Project.Instance.UI.AppCenterAddLogEntry(item.Title.Text, "Newsfeed");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a button whose markup text is the bold title above a summary paragraph, both in
        /// foreColor by name. The paragraph is 10 narrower than width.
        /// </summary>
        private static BaseItem CreateRSSItem(SyndicationItem item, Color foreColor, int width)
        {
            var btn = new ButtonItem()
            {
                ForeColor = foreColor,
                ButtonStyle = eButtonStyle.ImageAndText,
                ImagePosition = eImagePosition.Left
            };

            btn.Text = string.Format("<b><font color=\"{0}\">{1}</font></b>", foreColor.Name, item.Title.Text);
            // Line breaks are removed so the summary flows as one paragraph.
            btn.Text += string.Format("<br/><font color=\"{0}\"><p width=\"{2}\" padding=\"12,8,0,0\">{1}</p></font>", foreColor.Name, IXRARIX.Common.StringHelper.RemoveLineBreaks(item.Summary.Text).Trim(), width - 10);
            btn.Tag = item;
            return btn;
        }

        //Note: By design, DotNetBar wants nothing to do with updating the image on ANY style of the button once it's been set.
        //In addition, for Office 2007 style buttons, each button and image needs to be a unique instance
        private static BaseItem CreateRSSItemWithImage(SyndicationItem item, Color foreColor, int width, int imgSize)
        {
            // Image stays null when no element extension describes an image, and the tile then
            // shows only its title.
            Image image = null;
            var container = new ItemContainer();
            container.BackgroundStyle.BackColor = System.Drawing.Color.White;
            container.BackgroundStyle.BackColor2 = System.Drawing.Color.White;
            container.FixedSize = new Size(195, 225);
            container.ItemAlignment = eItemAlignment.Far;
            container.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
            container.LayoutOrientation = eOrientation.Vertical;
            container.ResizeItemsToFit = true;
            container.BackgroundStyle.Border = DevComponents.DotNetBar.eStyleBorderType.Solid;
            container.BackgroundStyle.BorderWidth = 1;
            container.BackgroundStyle.BorderColor = System.Drawing.Color.LightGray;

            // An extension counts as an image when its "medium" attribute contains "image" and it
            // has a "url" attribute. When several qualify, each is downloaded and the last one is
            // kept.
            foreach (var ext in item.ElementExtensions)
            {
                var element = ext.GetObject<System.Xml.Linq.XElement>();
                bool isImage = false;
                string url = null;
                foreach (var attrib in element.Attributes())
                {
                    if (attrib.Name == "medium" && attrib.Value.Contains("image"))
                    {
                        isImage = true;
                    }
                    else if (attrib.Name == "url")
                    {
                        url = attrib.Value;
                    }
                }
                if (isImage && url != null)
                {
                    // Synchronous download with a 5 second timeout, run on the calling thread.
                    var imageRequest = WebRequest.Create(url);
                    imageRequest.Timeout = 5000;
                    using (WebResponse imageWebResponse = imageRequest.GetResponse())
                    using (Stream imageStream = imageWebResponse.GetResponseStream())
                    {
                        using (Image loaded = Image.FromStream(imageStream))
                        {
                            // Copying into a new Bitmap lets the image outlive the stream, which
                            // GDI+ otherwise needs kept open.
                            image = new Bitmap(loaded);
                        }
                        // Only images larger than imgSize on either side are passed to the resize
                        // helper, which resizes by height.
                        if (image.Width > imgSize || image.Height > imgSize)
                        {
                            image = IXRARIX.Common.ImageHelper.ResizeImageByHeight(image, imgSize);
                        }
                    }
                }
            }
            var itm = new LabelItem();
            // img carries the picture and itm the title; both are added even when no image was
            // found.
            var img = new DevComponents.DotNetBar.LabelItem();
            itm.WordWrap = true;
            itm.TextAlignment = StringAlignment.Center;
            if (image != null)
            {
                img.Image = image;
                img.ImagePosition = eImagePosition.Top;
            }
            itm.ForeColor = Color.Black;
            // With a tile width of 200 the title paragraph is 185 wide and centered.
            itm.Text = string.Format("<p width=\"{0}\" align=\"center\">{1}</p>", width - 15, item.Title.Text);
            // Tag is set on the container and both labels so a click on any part resolves to the
            // item in ItmPnl_ItemClick.
            img.Tag = item;
            container.Tag = item;
            itm.Tag = item;
            container.SubItems.Add(img);
            container.SubItems.Add(itm);

            container.Cursor = img.Cursor = itm.Cursor = System.Windows.Forms.Cursors.Hand;
            return container;
        }
    }
}
