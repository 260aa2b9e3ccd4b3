/*
 * Describes one sync of a site with the cloud: who ran it and when, the target site, project and
 * environment, access token data, and the UploadRecords the site currently knows about. The
 * UpdateRecordStore methods rebuild Records from added, changed or removed records, matched by Id,
 * without editing any record in place. GetProductLocationVersions reduces the records to one
 * version per product location. The file also holds plain data types for connections and text,
 * UploadRecord with its endpoint names, and a helper that writes a token as a QR code image.
 */
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class SyncInfo
    {
        public LANVATIAEnvironment Environment { get; set; } = LANVATIAEnvironment.Unset;

        /// <summary>
        /// AccessToken, AccessTokenId and ChangeSummary are not set here, and Records can
        /// afterwards be replaced only through this class's UpdateRecordStore methods.
        /// </summary>
        public SyncInfo(string userName, DateTime date, string siteName, LANVATIAEnvironment environment, Guid siteId, Guid projectId, UploadRecord[] records, Guid[] includedDesigns = null)
        {
            UserName = userName;
            Date = date;
            SiteName = siteName;
            SiteId = siteId;
            ProjectId = projectId;
            Records = records;
            Environment = environment;
            IncludedDesigns = includedDesigns;
        }

        public string UserName { get; set; }
        public DateTime Date { get; set; }
        public string SiteName { get; set; }
        public Guid SiteId { get; set; }
        public Guid ProjectId { get; set; }
        public Guid AccessTokenId { get; set; }
        public Guid[] IncludedDesigns { get; set; }
        public string AccessToken { get; set; }
        public UploadRecord[] Records { get; private set; }
        public SyncChangeSummary ChangeSummary { get; set; }

        /// <summary>
        /// Maps Unset to QA and QA to Production; every other value, Production included, gives
        /// Development.
        /// </summary>
        public static LANVATIAEnvironment UpcycleEnvironment(LANVATIAEnvironment env)
        {
            if (env == LANVATIAEnvironment.Unset)
                return LANVATIAEnvironment.QA;
            if (env == LANVATIAEnvironment.QA)
                return LANVATIAEnvironment.Production;
            return LANVATIAEnvironment.Development;
        }

        /// <summary>
        /// Combine all records in <see cref="Records"/> and in the <paramref name="latest"/> where their guids do not match
        /// Update the <see cref="Records"/> property
        /// </summary>
        /// <param name="latest">New records added to the site</param>
        public void UpdateRecordStoreAdded(UploadRecord[] latest)
        {
            // Records whose Id is already present are dropped, but duplicates within latest are
            // all kept. Existing order is preserved and new records go to the end. ToList forces
            // the lazy Id lookup before Records is reassigned.
            var existingGuids = Records.Select(x => x.Id);
            var newRecords = latest.Where(x => !existingGuids.Contains(x.Id)).ToList();
            var combined = Records.ToList();
            combined.AddRange(newRecords);
            Records = combined.ToArray();
        }

        /// <summary>
        /// Combine all records in <see cref="Records"/> and 
        /// the <paramref name="changes"/> of designs where their guids do match, with preference to the <paramref name="changes"/>
        /// Update the <see cref="Records"/> property
        /// </summary>
        /// <param name="changes">Updated records in the site</param>
        public void UpdateRecordStoreChanged(UploadRecord[] changes)
        {
            // OfType drops null entries. Changes with an unknown Id are ignored, while every
            // record sharing an updated Id is removed and the replacements are appended, so
            // updated records move to the end.
            var combined = Records.OfType<UploadRecord>().ToList();
            var existingGuids = Records.Select(x => x.Id);
            var updates = changes.Where(x => existingGuids.Contains(x.Id)).ToList();
            var updatedGuids = updates.Select(x => x.Id);

            combined.RemoveAll(x => updatedGuids.Contains(x.Id));
            combined.AddRange(updates);

            Records = combined.ToArray();
        }

        /// <summary>
        /// Removed the specified <paramref name="removed"/> guids from the <see cref="Records"/>
        /// </summary>
        /// <param name="removed">Records to remove</param>
        public void UpdateRecordStoreRemoved(IEnumerable<Guid> removed)
        {
            // Null entries in Records are dropped by OfType, and Ids that are not present are
            // ignored.
            var combined = Records.OfType<UploadRecord>().ToList();
            combined.RemoveAll(x => removed.Contains(x.Id));
            Records = combined.ToArray();
        }

        /// <summary>
        /// Removed the specified <paramref name="removed"/> guids from the <see cref="Records"/>
        /// </summary>
        /// <param name="removed">Records to remove</param>
        public void UpdateRecordStoreRemoved(UploadRecord[] removed)
        {
            // Null entries in removed are filtered out first, so reading x.Id cannot throw.
            removed = removed.OfType<UploadRecord>().ToArray();
            var combined = Records.OfType<UploadRecord>().ToList();
            var removedGuids = removed.Select(x => x.Id);
            combined.RemoveAll(x => removedGuids.Contains(x.Id));
            Records = combined.ToArray();
        }

        /// <summary>
        /// Keeps one version per product-location Id and ignores records for other endpoints. When
        /// an Id repeats, the Base64 forms of the two versions go through
        /// StringHelper.ConvertFromAlpha, and the later record replaces the kept one only if its
        /// value is greater; equal strings keep the first record seen.
        /// </summary>
        public Dictionary<Guid, byte[]> GetProductLocationVersions()
        {
            var ver = new Dictionary<Guid, byte[]>();
            var newRecords = Records.OfType<UploadRecord>().Where(x => x.EndPoint == UploadRecord.Endpoints.productLocation);
            foreach (var rec in newRecords)
            {
                if (ver.ContainsKey(rec.Id)) // there will be duplicates
                {
                    var v = Convert.ToBase64String(rec.Version);
                    var exV = Convert.ToBase64String(ver[rec.Id]);
                    // upgrade this record to use if it is greater than
                    if (v != exV && StringHelper.ConvertFromAlpha(v) > StringHelper.ConvertFromAlpha(exV))
                        ver[rec.Id] = rec.Version;
                }
                else
                {
                    ver.Add(rec.Id, rec.Version);
                }
            }
            return ver;
        }

        /// <summary>
        /// Writes token as a QR code PNG under a random name in path and returns the full file
        /// path; the file is left for the caller. Path.GetRandomFileName only makes a name, so the
        /// folder must already exist.
        /// </summary>
        public static string CreateQrCodeImageFile(string path, string token)
        {
            using (var organisationalQrCode = Common.QrCode.CreateQRCode(token, 1, 10))
            {
                var tempImage = Path.GetRandomFileName() + ".png";
                var exportImage = Path.Combine(path, tempImage);
                organisationalQrCode.Save(exportImage);
                return exportImage;
            }
        }
    }

    /// <summary>
    /// Plain data for one connection between two product locations: a wire product, a port number,
    /// and the text and spline at each end.
    /// </summary>
    public class ToConnectionInfo
    {
        public Guid Id;
        public Guid WireProductId;
        public Guid FromProductLocationId;
        public Guid ToProductLocationId;
        public int PortNumber;
        public TextInfo StartCapText;
        public TextInfo EndCapText;
        public SplineInfo StartSpline;
        public SplineInfo EndSpline;
    }

    public class TextInfo
    {
        /// <summary>
        /// A null txt leaves every member at its default instead of throwing.
        /// </summary>
        public TextInfo(Drawing.Text txt)
        {
            if (txt == null)
                return;
            Basepoint = txt.Basepoint;
            Fill = txt.Fill;
            HorizontalAlignment = txt.HorizontalAlignment;
            VerticalAlignment = txt.VerticalAlignment;
            Font = txt.Font;
            Content = txt.Content;
            Color = txt.Color;
        }
        public Drawing.Vector3 Basepoint;
        public Drawing.Text.HAlign HorizontalAlignment { get; set; }
        public Drawing.Text.VAlign VerticalAlignment { get; set; }
        public Font Font { get; set; }
        public string Content { get; set; }
        public Color Color { get; set; }
        public Drawing.FillStyle Fill { get; set; }


    }

    public class UploadRecord
    {
        public UploadRecord() { }

        public Guid Id { get; set;}
        public Guid DesignId { get; set; }
        public byte[] Version { get; set; }
        public Endpoints EndPoint { get; set; }
        public string Hash { get; set; }
        public string ApiVersion { get; set; }
        public string ResponseDTO { get; set; }

        /// <summary>
        /// Decodes the raw Version bytes with Encoding.Default, whose code page depends on the
        /// platform, so the text can differ between machines; a null Version gives an empty string.
        /// </summary>
        public string VersionString
        {
            get
            {
                if (Version == null)
                {
                    return string.Empty;
                }
                else
                {
                    return Encoding.Default.GetString(Version);
                }
            }
        }

        /// <summary>
        /// Each alias shares the numeric value of its member, so ProductLocations equals
        /// productLocation and passes the filter in GetProductLocationVersions. ToString on such a
        /// value may return any of the names that share it.
        /// </summary>
        public enum Endpoints
        {
            design,
            product,
            room,
            productLocation,
            designDrawing,
            project,
            riser,
            drawables,
            // Other names callers use for the members above.
            Design = design, Designs = design, Products = product, ProductDefinition = product,
            Room = room, Rooms = room, ProductLocation = productLocation, ProductLocations = productLocation,
            DesignDrawing = designDrawing, DesignBackground = designDrawing, Project = project,
            Risers = riser, Drawable = drawables, DesignDrawable = drawables,
            Productbatch = product, ProductLocationbatch = productLocation, ProjectFilebatch = designDrawing, Riserbatch = riser,
        }

    }
}
