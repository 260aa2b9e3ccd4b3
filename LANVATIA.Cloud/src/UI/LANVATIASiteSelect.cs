/*
 * Shows a tree of the user's organizations, their child organizations and sites, and a "User
 * Sites" branch, so the user can pick where to upload a project or which site to open.
 * Organization hierarchies come from a per-environment JSON cache file when one can be read, and
 * otherwise from the API. When the cache was used, the Shown handler fetches fresh data and
 * rebuilds the organization nodes if the data differs. Each selection change runs
 * SetContinueStatus, which reads the selected node's Tag, may ask the API whether the site holds a
 * project, and then sets SiteGuid, OrgGuid, CreateSubSite, SiteName and the continue button's text
 * and enabled state. The caller reads those properties after the form closes with DialogResult.OK;
 * a filter box hides nodes that do not match.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using IXRARIX.Common;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using Newtonsoft.Json;
using LANVATIA.Org;
using LANVATIA.Projects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ColumnHeader = DevComponents.AdvTree.ColumnHeader;

namespace LANVATIA.Cloud.UI
{
    public class LANVATIASiteSelect : MetroForm
    {
        /// <summary>
        /// Button text used when the SiteHasProject check fails with HTTP 403; any other failure
        /// uses the default text of ErrorCheckingForProject.
        /// </summary>
        private readonly String msg403 = "You don't have permission to upload here";
        /// <summary>
        /// Only the suffix of the cache file name; GetCachePath puts the environment name in front,
        /// so each environment keeps its own cache.
        /// </summary>
        private const string orgCacheName = "OrgCache.json";
        /// <summary>
        /// Set by FillTree when the organizations came from the cache file; the Shown handler
        /// refreshes from the API only when this is true.
        /// </summary>
        private bool usingCache;

        /// <summary>
        /// The button stays disabled until a valid node is selected, and CreateSubSite starts out
        /// true. FillTree is async void, so the constructor returns while loading goes on and the
        /// tree shows "Loading..." in the meantime.
        /// </summary>
        public LANVATIASiteSelect(CloudJson.LanvatiaApiWrapper client, Image siteIcon, Image orgIcon, bool isUploadMode)
        {
            this.InitializeComponent();
            this.btnSelectSite.Enabled = false;
            this.CreateSubSite = true;
            this.SiteIcon = siteIcon;
            this.OrgIcon = orgIcon;
            this.client = client;
            this.InUploadMode = isUploadMode;
            this.advTree1.SelectedIndexChanged += this.AdvTree1_SelectedIndexChanged;
            this.SetWindowName();
            this.FillTree();
        }
        /// <summary>
        /// In open mode only, selecting a childless node directly under "User Sites" fetches that
        /// site's sub-sites and attaches them beneath it, and fetch errors are ignored. Every
        /// selection change then re-evaluates the continue button.
        /// </summary>
        private async void AdvTree1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!InUploadMode && advTree1.SelectedNode != null && !advTree1.SelectedNode.HasChildNodes)
            {
                // The parent is matched by its text, which must equal the text LoadSites gives the
                // "User Sites" node.
                if (advTree1.SelectedNode.Parent != null && advTree1.SelectedNode.Parent.Text == "User Sites")
                {
                    SiteDisplayDto site = advTree1.SelectedNode.Tag as SiteDisplayDto;
                    if (site != null)
                    {
                        try
                        {
                            // The node is captured before the await because the selection can
                            // change while the request runs, and the sub-sites must attach to the
                            // node that was clicked.
                            Node siteNode = advTree1.SelectedNode;
                            LANVATIA.Org.SiteDetailedHierarchyDto hd = await client.GetUserSubSites(site.Key);
                            AddSiteTree(hd, siteNode);
                        }
                        catch { }
                    }
                }
            }
            // Runs even when nothing was fetched, so every selection change refreshes the button.
            await SetContinueStatus();
        }

        /// <summary>
        /// Chosen site for the caller; Guid.Empty when the selection is an organization or is not
        /// valid.
        /// </summary>
        public Guid SiteGuid { get; private set; }
        /// <summary>
        /// Set only when an organization node is chosen in upload mode, meaning a new site is
        /// created under it.
        /// </summary>
        public Guid OrgGuid { get; private set; }
        /// <summary>
        /// Written only by ContinueBtnText in open mode.
        /// </summary>
        public string SiteName { get; private set; }
        /// <summary>
        /// In upload mode this is true when the chosen site already holds a project or sits
        /// directly under "User Sites", and false when the site is empty.
        /// </summary>
        public bool CreateSubSite { get; private set; }

        /// <summary>
        /// Images given to every organization node and every site node the form builds.
        /// </summary>
        private Image OrgIcon { get; set; }
        private Image SiteIcon { get; set; }

        private void SetWindowName()
        {
            TitleText = InUploadMode ? "Upload Project" : "Select Site to Open";
        }

        /// <summary>
        /// Tries the cache first and falls back to the API, builds the organization branches, then
        /// appends the user's own sites. Any exception replaces the tree with an error node and
        /// sets NoWhereToUpload, so the button tells the user to contact an admin.
        /// </summary>
        private async void FillTree()
        {
            // The tree border takes the form's background colour, so the border does not show.
            this.advTree1.BackgroundStyle.BorderColor = this.BackColor;
            linkLabel1.LinkColor = Color.FromArgb(0, 122, 204);
            btnSelectSite.Tooltip = "Click to move to next step once you have selected a destination.";

            advTree1.Nodes.Clear();
            advTree1.Nodes.Add(new Node("Loading..."));
            try
            {
                // LoadCache returns null for a missing cache directory, a missing file, or a read
                // or parse error, and each of those cases falls through to the API call.
                subOrgs = LoadCache();
                if (subOrgs == null)
                {
                    // GetLatestOrgData returns an empty dictionary, not null, when the
                    // organization list cannot be fetched, so this branch still reaches LoadOrgs.
                    subOrgs = await GetLatestOrgData();
                }
                else
                {
                    usingCache = true;
                }

                advTree1.Nodes.Clear();
                this.advTree1.DragDropEnabled = false;
                // The lookup maps organization keys and site keys to nodes; the Shown handler
                // later uses it to restore which nodes were expanded.
                orgNodeLookup = LoadOrgs(subOrgs);
                // User sites are loaded after the organizations, so the "User Sites" branch is
                // added after the organization branches.
                ICollection<SiteDisplayDto> Sites = await GetUserSites();
                LoadSites(Sites);
                await SetContinueStatus();
            }
            catch (Exception ex)
            {
                NoWhereToUpload = true;
                advTree1.Nodes.Clear();
                advTree1.Nodes.Add(new Node("Error loading Orgs"));
                CloudJson.ErrorLogging.LogException(ex, Project.Instance.Properties.LanvatiaErrorLogs);
                await SetContinueStatus();
            }
        }

        /// <summary>
        /// Setting the text raises TextChanged, which applies or clears the filter. A value that
        /// starts with "{" also matches site keys, as NodeContainsText shows.
        /// </summary>
        public void SetFilter(String search)
        {
            txtFilter2.Text = search;
        }

        /// <summary>
        /// Returns null when there is no client or no cache directory. For example, environment
        /// name "Prod" gives CacheDirectory\LANVATIACache\Prod_OrgCache.json.
        /// </summary>
        public string GetCachePath()
        {
            if (client == null)
            {
                return null;
            }
            string path = client.CacheDirectory;
            if (path == null)
            {
                return null;
            }
            return Path.Combine(path, "LANVATIACache", client.GetEnvironmentName() + "_" + orgCacheName);
        }

        /// <summary>
        /// Stores the dictionary as an array of key/value pairs, so each key object is written in
        /// full rather than as a JSON property name. A null orgData deletes an existing cache file.
        /// </summary>
        private void SaveCache(Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> orgData)
        {
            string filePath = GetCachePath();
            if (filePath == null)
            {
                return;
            }
            // The folder is created first so that WriteAllText does not fail on a missing
            // directory.
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                FileIO.CreateAndValidateDirectory(Path.GetDirectoryName(filePath));
            }
            //delete if it exists
            if (orgData == null && File.Exists(filePath))
            {
                File.Delete(filePath);
                return;
            }
            OrgSerialization[] arr = orgData.Select(item => new OrgSerialization(item.Key, orgData[item.Key])).ToArray();
            string txt = JsonConvert.SerializeObject(arr);
            File.WriteAllText(filePath, txt);
        }


        /// <summary>
        /// Reads the pair array written by SaveCache back into a dictionary. Any read, parse or
        /// conversion error, including ToDictionary rejecting duplicate keys, returns null, so a
        /// damaged file is treated as having no cache.
        /// </summary>
        private Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> LoadCache()
        {
            if (client.CacheDirectory == null)
            {
                return null;
            }
            try
            {
                string filePath = GetCachePath();
                if (filePath == null || !File.Exists(filePath))
                {
                    return null;
                }
                string inputText = System.IO.File.ReadAllText(filePath);
                OrgSerialization[] items = JsonConvert.DeserializeObject<OrgSerialization[]>(inputText);
                Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> retVal = items.ToDictionary(x => x.Key, x => x.Value);
                return retVal;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// JSON shape of one cached organization. The constructor's parameter names match the
        /// fields, which lets Json.NET build instances through this constructor when it
        /// deserializes.
        /// </summary>
        public class OrgSerialization
        {
            public OrganizationDisplayDto Key;
            public OrganizationDetailedHierarchyDto Value;
            public OrgSerialization(OrganizationDisplayDto key, OrganizationDetailedHierarchyDto value)
            {
                Key = key;
                Value = value;
            }
        }
        /// <summary>
        /// Fetches the user's organizations and then each one's hierarchy, one request at a time.
        /// An organization whose hierarchy request fails is left out without notice. The result is
        /// saved to the cache even when it is empty.
        /// </summary>
        private async Task<Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto>> GetLatestOrgData()
        {
            Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> subOrgs = new Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto>();
            try
            {
                // Reset at the start, so the Shown handler sees only a failure from this call.
                orgRefreshFailed = false;
                var orgs = await client.GetUserOrgs();
                foreach (var org in orgs)
                {
                    try
                    {
                        subOrgs[org] = await client.GetOrgHierarchy(org.Key);
                    }
                    catch { }
                }
                try
                {
                    // A failed save is logged in its own try, so the data that was fetched is
                    // still returned.
                    SaveCache(subOrgs);
                }
                catch (Exception saveEx)
                {
                    CloudJson.ErrorLogging.LogException(saveEx, Project.Instance.Properties.LanvatiaErrorLogs);
                }
            }
            catch (Exception ex)
            {
                // Reached only when the organization list itself cannot be fetched; the Shown
                // handler then keeps the cached tree.
                orgRefreshFailed = true;
                CloudJson.ErrorLogging.LogException(ex, Project.Instance.Properties.LanvatiaErrorLogs);
                subOrgs.Clear();
                return subOrgs;
            }
            return subOrgs;
        }

        /// <summary>
        /// Adds a top-level node for each active organization, then wires each hierarchy into those
        /// nodes. A top-level node keeps its "(loading...)" text and has no Tag until its hierarchy
        /// builds without error; if building throws, that organization's top node is removed from
        /// the tree. NoWhereToUpload becomes true only when there are no organizations, and
        /// LoadSites can set it back to false.
        /// </summary>
        private Dictionary<Guid, Node> LoadOrgs(Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> orgData)
        {
            if (orgData == null)
            {
                NoWhereToUpload = true;
                advTree1.Nodes.Clear();
                advTree1.Nodes.Add(new Node("Error loading Orgs"));
                return null;
            }
            // This map is shared with BuildOrgTree, which adds child organization nodes and site
            // nodes to it under their own keys.
            Dictionary<Guid, Node> orgs = BuildTopLevelOrgs(orgData.Keys);
            foreach (var org in orgData.Keys)
            {
                try
                {
                    BuildOrgTree(org, orgData[org], orgs);
                    if (orgs.ContainsKey(org.Key))
                    {
                        orgs[org.Key].Text = org.DisplayName;
                        orgs[org.Key].Tag = org;
                    }
                }
                catch
                {
                    if (orgs.ContainsKey(org.Key))
                    {
                        advTree1.Nodes.Remove(orgs[org.Key]);
                    }
                }
            }
            NoWhereToUpload = orgData.Count == 0;
            return orgs;
        }

        /// <summary>
        /// Returns null on failure. An HTTP 204 response means the user has no sites, so no error
        /// node is added in that case.
        /// </summary>
        private async Task<ICollection<SiteDisplayDto>> GetUserSites()
        {
            ICollection<SiteDisplayDto> sites;
            try
            {
                sites = await client.GetUserSites();
            }
            catch (Exception ex)
            {
                // Any error other than 204 adds an error node, placed after the organization nodes
                // that are already in the tree.
                if (!CloudJson.LanvatiaApiWrapper.IsStatusCodeError(204, ex))
                {
                    advTree1.Nodes.Add(new Node("Error loading user sites"));
                }
                sites = null;
            }
            return sites;
        }
        /// <summary>
        /// The "User Sites" node is stored in UserSiteParent. ValidForUpload compares parents
        /// against it, and the Shown handler adds it back after a rebuild. It joins the tree only
        /// if at least one site was not deleted.
        /// </summary>
        private void LoadSites(ICollection<SiteDisplayDto> sites)
        {
            if (sites == null || sites.Count == 0)
            {
                return;
            }
            UserSiteParent = new Node("User Sites");
            AddSiteTree(sites, UserSiteParent);
            if (UserSiteParent.Nodes.Count > 0)
            {
                NoWhereToUpload = false;
                advTree1.Nodes.Add(UserSiteParent);
                UserSiteParent.Expand();
            }
        }

        /// <summary>
        /// Active organizations only. When the collection is empty a "No Organizations Found" node
        /// is added and an empty map is returned.
        /// </summary>
        private Dictionary<Guid, Node> BuildTopLevelOrgs(ICollection<OrganizationDisplayDto> orgs)
        {
            Dictionary<Guid, Node> retVal = new Dictionary<Guid, Node>();
            if (orgs == null || orgs.Count == 0)
            {
                advTree1.Nodes.Add(new Node("No Organizations Found"));
            }
            foreach (OrganizationDisplayDto org in orgs)
            {
                if (org.Active)
                {
                    Node n = BuildOrgNode(org);
                    retVal[org.Key] = n;
                    advTree1.Nodes.Add(n);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Works in two passes for both child organizations and sites. The first pass creates a
        /// node for every entry and registers it by key; the second attaches each node to its
        /// parent. Because of this, a parent is found no matter where it appears in the list. The
        /// second pass runs in DisplayName or Name order, so the children under each parent end up
        /// sorted. A node whose parent key is not in the map stays unattached and is not shown.
        /// </summary>
        private void BuildOrgTree(OrganizationDisplayDto key, OrganizationDetailedHierarchyDto detail, Dictionary<Guid, Node> orgs)
        {
            if (!key.Active)
            {
                return;
            }
            if (detail != null && detail.ChildOrganizations != null)
            {
                foreach (OrganizationDetailedHierarchyDisplayDto childOrg in detail.ChildOrganizations)
                {
                    Node n = BuildOrgNode(childOrg);
                    orgs[childOrg.Key] = n;
                }
                foreach (OrganizationDetailedHierarchyDisplayDto childOrg in detail.ChildOrganizations.OrderBy(x => x.DisplayName))
                {
                    if (orgs.ContainsKey(childOrg.Key) && orgs.ContainsKey(childOrg.ParentOrganizationKey))
                    {
                        orgs[childOrg.ParentOrganizationKey].Nodes.Add(orgs[childOrg.Key]);
                    }
                }
            }
            if (detail != null && detail.ChildSites != null)
            {
                foreach (SiteDetailedHierarchyDisplayDto site in detail.ChildSites)
                {
                    Node n = null;
                    n = BuildSiteNode(site);
                    orgs[site.Key] = n;
                }

                // A site can hang under an organization or under another site. Both kinds of key
                // live in the same map, so either parent is looked up there.
                foreach (SiteDetailedHierarchyDisplayDto site in detail.ChildSites.OrderBy(x => x.Name))
                {
                    if (site.ParentOrganizationKey.HasValue)
                    {
                        if (orgs.ContainsKey(site.ParentOrganizationKey.Value) && orgs.ContainsKey(site.Key))
                        {
                            orgs[site.ParentOrganizationKey.Value].Nodes.Add(orgs[site.Key]);
                        }
                    }
                    if (site.ParentSiteKey.HasValue)
                    {
                        if (orgs.ContainsKey(site.ParentSiteKey.Value) && orgs.ContainsKey(site.Key))
                        {
                            orgs[site.ParentSiteKey.Value].Nodes.Add(orgs[site.Key]);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Adds a node for each site that is not deleted. It finds the site's sub-sites by scanning
        /// the ChildSites of every cached organization hierarchy for entries whose ParentSiteKey
        /// equals the site's key, so only one level of sub-sites is attached here.
        /// </summary>
        private void AddSiteTree(ICollection<SiteDisplayDto> sites, Node parent)
        {
            if (sites == null)
            {
                return;
            }
            foreach (SiteDisplayDto site in sites)
            {
                if (!site.Deleted)
                {
                    Node n = BuildSiteNode(site);
                    if (subOrgs != null)
                    {
                        foreach (var kv in subOrgs)
                        {
                            foreach (SiteDetailedHierarchyDisplayDto subSite in kv.Value.ChildSites)
                            {
                                if (subSite.ParentSiteKey.HasValue && subSite.ParentSiteKey.Value == site.Key)
                                {
                                    Node sn = BuildSiteNode(subSite);
                                    n.Nodes.Add(sn);
                                }
                            }
                        }
                    }
                    parent.Nodes.Add(n);
                }
            }
        }

        /// <summary>
        /// The two extra cells fill the Location and Contact columns defined in
        /// InitializeComponent; the Name column shows the node text.
        /// </summary>
        private Node BuildSiteNode(SiteDisplayDto site)
        {
            return new Node
            {
                Image = SiteIcon,
                Text = site.Name,
                Tag = site,
                Cells = { new Cell(FormatAddress(site.AddressLine1, site.City, site.StateProvince)), new Cell(site.ContactFirstName + " " + site.ContactLastName) }

            };
        }
        /// <summary>
        /// Same layout as the other overload, but the hierarchy DTO already supplies a single
        /// Location string.
        /// </summary>
        private Node BuildSiteNode(SiteDetailedHierarchyDisplayDto site)
        {
            return new Node
            {
                Image = SiteIcon,
                Text = site.Name,
                Tag = site,
                Cells = { new Cell(site.Location), new Cell(site.ContactFirstName + " " + site.ContactLastName) }

            };
        }

        /// <summary>
        /// Street and city are joined with a space, and the state is added after ", ". For example,
        /// ("1 Main St", "Springfield", "IL") gives "1 Main St Springfield, IL", and (null, null,
        /// "IL") gives ", IL".
        /// </summary>
        private String FormatAddress(String street, String city, String state)
        {
            StringBuilder sb = new StringBuilder();
            if (street != null)
            {
                sb.Append(street);
            }
            if (city != null)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }
                sb.Append(city);
            }
            if (!String.IsNullOrEmpty(state))
            {
                sb.Append(", ");
                sb.Append(state);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Top-level organization node with no Tag. LoadOrgs sets the Tag and the real text once
        /// the hierarchy has built, and until then the node cannot enable the button.
        /// </summary>
        private Node BuildOrgNode(OrganizationDisplayDto org)
        {
            return new Node
            {
                Image = OrgIcon,
                Text = org.DisplayName + " (loading...)"
            };
        }
        /// <summary>
        /// Child organizations get a Tag only in upload mode, so in open mode selecting one never
        /// enables the button.
        /// </summary>
        private Node BuildOrgNode(OrganizationDetailedHierarchyDisplayDto org)
        {
            return new Node()
            {
                Image = OrgIcon,
                Text = org.DisplayName,
                Tag = InUploadMode ? org : null,
            };
        }

        /// <summary>
        /// Both validators also write the button text and the result properties as side effects.
        /// </summary>
        private async Task SetContinueStatus()
        {
            if (InUploadMode)
            {
                btnSelectSite.Enabled = await ValidForUpload();
            }
            else
            {
                btnSelectSite.Enabled = await ValidForDownload();
            }
        }

        /// <summary>
        /// Clears the results, then tests the selected node's Tag against site types and then
        /// organization types, in a fixed order. The first type that matches decides the outcome.
        /// Returns true when the selection can be continued with.
        /// </summary>
        private async Task<bool> ValidForUpload()
        {
            SiteGuid = Guid.Empty;
            OrgGuid = Guid.Empty;
            CreateSubSite = true;
            if (advTree1.SelectedNode != null)
            {
                SiteDisplayDto site = advTree1.SelectedNode.Tag as SiteDisplayDto;
                if (site != null)
                {
                    try
                    {
                        // A site directly under "User Sites" skips the API check and always
                        // becomes a sub-site target.
                        if (advTree1.SelectedNode.Parent == this.UserSiteParent)
                        {
                            CreateSubSite = true;
                        }
                        else
                        {
                            Node selectedNode = advTree1.SelectedNode;
                            bool hasProject = await client.SiteHasProject(site.Key);
                            // If the user picked another node during the await, this result is out
                            // of date. Returning the button's current state leaves the button
                            // alone, and the newer call will set it.
                            if (advTree1.SelectedNode != selectedNode)
                            {
                                return btnSelectSite.Enabled;
                            }
                            // A site that already holds a project gets a new sub-site; an empty
                            // site receives the upload itself.
                            CreateSubSite = hasProject;
                        }
                        SiteGuid = site.Key;
                        // For example, hasProject false and name "North" gives "Select North".
                        btnSelectSite.Text = ContinueBtnText(CreateSubSite, site.Name);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Either way, ErrorCheckingForProject clears the results and returns
                        // false, which keeps the button disabled.
                        return CloudJson.LanvatiaApiWrapper.IsStatusCodeError(403, ex) ? ErrorCheckingForProject(msg403)
                           : ErrorCheckingForProject();
                    }
                }
            }
            if (advTree1.SelectedNode != null)
            {
                SiteBaseDto siteDTO = advTree1.SelectedNode.Tag as SiteBaseDto;
                if (siteDTO != null)
                {
                    try
                    {
                        if (advTree1.SelectedNode.Parent == this.UserSiteParent)
                        {
                            CreateSubSite = true;
                        }
                        else
                        {
                            Node selectedNode = advTree1.SelectedNode;
                            bool hasProject = await client.SiteHasProject(siteDTO.Key);
                            if (advTree1.SelectedNode != selectedNode)
                            {
                                return btnSelectSite.Enabled;
                            }
                            CreateSubSite = hasProject;
                        }
                        SiteGuid = siteDTO.Key;
                        btnSelectSite.Text = ContinueBtnText(CreateSubSite, siteDTO.Name);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        return CloudJson.LanvatiaApiWrapper.IsStatusCodeError(403, ex) ? ErrorCheckingForProject(msg403)
                           : ErrorCheckingForProject();
                    }
                }
            }

            if (advTree1.SelectedNode != null)
            {
                SiteDetailedHierarchyDisplayDto siteHeirarchy = advTree1.SelectedNode.Tag as SiteDetailedHierarchyDisplayDto;
                if (siteHeirarchy != null)
                {
                    try
                    {
                        // This type is only set by BuildOrgTree, so there is no "User Sites"
                        // shortcut and no check for a changed selection here.
                        SiteGuid = siteHeirarchy.Key;
                        CreateSubSite = await client.SiteHasProject(SiteGuid);
                        btnSelectSite.Text = ContinueBtnText(CreateSubSite, siteHeirarchy.Name);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        return CloudJson.LanvatiaApiWrapper.IsStatusCodeError(403, ex) ? ErrorCheckingForProject(msg403)
                           : ErrorCheckingForProject();
                    }
                }
            }
            // Organization targets. SiteGuid stays Empty and CreateSubSite stays true, so the
            // caller creates a new site under OrgGuid.
            if (advTree1.SelectedNode != null)
            {
                OrganizationDisplayDto org = advTree1.SelectedNode.Tag as OrganizationDisplayDto;
                if (org != null)
                {
                    OrgGuid = org.Key;
                    btnSelectSite.Text = "Create new Site for " + org.DisplayName;
                    return true;
                }
            }
            if (advTree1.SelectedNode != null)
            {
                OrganizationDetailedHierarchyDisplayDto org = advTree1.SelectedNode.Tag as OrganizationDetailedHierarchyDisplayDto;
                if (org != null)
                {
                    OrgGuid = org.Key;
                    btnSelectSite.Text = "Create new Site for " + org.DisplayName;
                    return true;
                }
            }
            if (advTree1.SelectedNode != null)
            {
                // This DTO carries its organization in the nested Organization property instead of
                // holding the key directly.
                OrganizationDetailedHierarchyDto org = advTree1.SelectedNode.Tag as OrganizationDetailedHierarchyDto;
                if (org != null)
                {
                    OrgGuid = org.Organization.Key;
                    btnSelectSite.Text = "Create new Site for " + org.Organization.DisplayName;
                    return true;
                }
            }
            btnSelectSite.Text = "Select where to upload Project";
            if (NoWhereToUpload)
            {
                btnSelectSite.Text = "Contact admin to be added to Organization";
            }
            return false;
        }
        /// <summary>
        /// Takes a key and name from whichever of the three site Tag types is present. Organization
        /// nodes give Guid.Empty, so they return false. A site is openable only when it already
        /// holds a project.
        /// </summary>
        private async Task<bool> ValidForDownload()
        {
            SiteGuid = Guid.Empty;
            OrgGuid = Guid.Empty;
            if (advTree1.SelectedNode != null)
            {
                SiteDisplayDto site = advTree1.SelectedNode.Tag as SiteDisplayDto;
                Guid key; string name;
                if (site == null)
                {
                    SiteBaseDto siteDTO = advTree1.SelectedNode.Tag as SiteBaseDto;
                    if (siteDTO == null)
                    {
                        SiteDetailedHierarchyDisplayDto hierarchy = advTree1.SelectedNode.Tag as SiteDetailedHierarchyDisplayDto;
                        if (hierarchy == null)
                        {
                            key = Guid.Empty;
                            name = String.Empty;
                        }
                        else
                        {
                            key = hierarchy.Key;
                            name = hierarchy.Name;
                        }
                    }
                    else
                    {
                        key = siteDTO.Key;
                        name = siteDTO.Name;
                    }
                }
                else
                {
                    key = site.Key;
                    name = site.Name;
                }
                if (key != Guid.Empty)
                {
                    try
                    {
                        bool hasProject = await client.SiteHasProject(key);
                        SiteGuid = key;
                        btnSelectSite.Text = ContinueBtnText(hasProject, name);
                        // A site without a project still sets SiteGuid, but it returns false and
                        // the button shows "No project data for" plus the site name.
                        return hasProject;
                    }
                    catch (Exception ex)
                    {
                        return CloudJson.LanvatiaApiWrapper.IsStatusCodeError(403, ex) ? ErrorCheckingForProject(msg403)
                            : ErrorCheckingForProject();
                    }
                }
            }
            btnSelectSite.Text = "Select Site to open";
            if (NoWhereToUpload)
            {
                btnSelectSite.Text = "Contact admin to be added to Organization";
            }
            return false;
        }

        /// <summary>
        /// In upload mode, true means a sub-site will be created. In open mode the method also
        /// records SiteName, so the name follows the last site that was checked.
        /// </summary>
        private String ContinueBtnText(bool hasProject, String name)
        {
            if (InUploadMode)
            {
                return !hasProject ? "Select " + name : "Create Sub-Site for " + name;
            }
            else
            {
                SiteName = name;
                return !hasProject ? "No project data for " + name : "Open " + name;
            }
        }

        /// <summary>
        /// Resets every result to its default value and shows the message on the disabled button.
        /// </summary>
        private bool ErrorCheckingForProject(string msg = "Unable to verify Site")
        {
            SiteGuid = Guid.Empty;
            OrgGuid = Guid.Empty;
            CreateSubSite = true;
            btnSelectSite.Text = msg;
            return false;
        }

        /// <summary>
        /// The button is enabled only for a valid choice, so OK tells the caller that the result
        /// properties can be read.
        /// </summary>
        private void btnSelectSite_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }


        #region Filter
        /// <summary>
        /// Lowercases and trims the filter text, then walks only top-level nodes that have
        /// children, so childless placeholder nodes are never hidden. wereCollapsed is created on
        /// first use and collects the nodes the filter expands.
        /// </summary>
        private void ApplyFilter()
        {
            this.advTree1.BeginUpdate();
            if (this.wereCollapsed == null)
            {
                this.wereCollapsed = new List<string>();
            }
            string filter = this.txtFilter2.Text.Trim();

            filter = filter.ToLower();
            if (!string.IsNullOrEmpty(filter))
            {
                int matches = 0;
                foreach (Node n in this.advTree1.Nodes)
                {
                    if (n.HasChildNodes)
                    {
                        this.ApplyFilterWorker(n, filter, ref matches);
                    }
                }
            }
            this.advTree1.EndUpdate();
        }
        /// <summary>
        /// A matching node is made visible together with all its ancestors, which get expanded; a
        /// node that does not match is hidden. Below a hidden node, the children are tested with
        /// this same rule. Below a visible node, the children go through the ParentVisible variant,
        /// which only reveals matches and never hides. A node with empty text is left as it is.
        /// </summary>
        private void ApplyFilterWorker(Node node, string filter, ref int matches)
        {
            if (!string.IsNullOrEmpty(node.Text))
            {
                if (NodeContainsText(filter, node))
                {
                    matches++;
                    this.FilterParentVisibilityWorker(node, true);
                }
                else
                {
                    node.Visible = false;
                }
            }

            List<Node> nodes = new List<Node>();
            foreach (Node n in node.Nodes)
            {
                nodes.Add(n);
            }
            //if this node IS visible then have to blanket check for other matches
            if (!node.Visible)
            {
                foreach (Node n in nodes)
                {
                    this.ApplyFilterWorker(n, filter, ref matches);
                }
            }
            else
            {
                foreach (Node n in nodes)
                {
                    this.ApplyFilterWorkerParentVisible(n, filter, ref matches);
                }
            }
        }

        /// <summary>
        /// Compares the node text and then cells 1 and 2, which are the Location and Contact cells
        /// that BuildSiteNode adds; all comparisons are lowercase.
        /// </summary>
        private bool NodeContainsText(string text, Node node)
        {
            //check for basic Text
            if (node.Text.ToLower().Contains(text))
            {
                return true;
            }
            //Check for richer content
            //abort search if find text
            if (node.Cells.Count > 1 && node.Cells[1].Text.ToLower().Contains(text))
            {
                return true;
            }
            if (node.Cells.Count > 2 && node.Cells[2].Text.ToLower().Contains(text))
            {
                return true;
            }
            // A leading "{" also searches site keys by prefix. For example, the filter "{3f2a"
            // matches a site whose key starts with "3f2a"; Guid.ToString gives lowercase hex,
            // which matches the lowercased filter.
            if (text.StartsWith("{") && text.Length > 1)
            {
                string idSearch = text.Substring(1);
                //check for key
                SiteDetailedHierarchyDisplayDto site = node.Tag as SiteDetailedHierarchyDisplayDto;
                if (site != null)
                {
                    if (site.Key.ToString().StartsWith(idSearch))
                    {
                        return true;
                    }
                }
                SiteDisplayDto site2 = node.Tag as SiteDisplayDto;
                if (site2 != null)
                {
                    if (site2.Key.ToString().StartsWith(idSearch))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only the node text, not its cells or keys, and leaves nodes that do not match
        /// unchanged.
        /// </summary>
        private void ApplyFilterWorkerParentVisible(Node node, string filter, ref int matches)
        {
            if (!string.IsNullOrEmpty(node.Text))
            {
                if (node.Text.ToLower().Contains(filter))
                {
                    matches++;
                    this.FilterParentVisibilityWorker(node, true);
                }
            }
            List<Node> nodes = new List<Node>();
            foreach (Node n in node.Nodes)
            {
                nodes.Add(n);
            }
            foreach (Node n in nodes)
            {
                this.ApplyFilterWorkerParentVisible(n, filter, ref matches);
            }
        }

        /// <summary>
        /// Walks up to the root, setting visibility and expanding any collapsed node on the way.
        /// Each node it expands is recorded by its text, so ClearFilter can collapse it again;
        /// nodes that share the same text share that entry.
        /// </summary>
        private void FilterParentVisibilityWorker(Node node, bool visible)
        {
            if (node != null)
            {
                node.Visible = visible;
                if (!node.Expanded)
                {
                    node.Expand();
                    this.wereCollapsed.Add(node.Text);
                }
                if (node.Parent != null)
                {
                    this.FilterParentVisibilityWorker(node.Parent, visible);
                }
            }
        }

        /// <summary>
        /// Makes every node below each top-level node that has children visible again, and
        /// collapses the nodes the filter had expanded.
        /// </summary>
        private void ClearFilter()
        {
            ControlHelper.BegingUpdates(this.advTree1);
            this.advTree1.BeginUpdate();
            foreach (Node n in this.advTree1.Nodes)
            {
                if (n.HasChildNodes)
                {
                    this.ClearFilterWorker(n);
                }
            }
            this.advTree1.EndUpdate();
            ControlHelper.EndUpdates(this.advTree1);
        }

        private void ClearFilterWorker(Node node)
        {
            if ((this.wereCollapsed != null) && this.wereCollapsed.Contains(node.Text))
            {
                node.Collapse();
            }
            node.Visible = true;
            foreach (Node n in node.Nodes)
            {
                this.ClearFilterWorker(n);
            }
        }

        /// <summary>
        /// An empty text clears the filter before wereCollapsed is reset, because ClearFilter reads
        /// that list; the next filter then starts with a fresh list.
        /// </summary>
        private void txtFilter2_TextChanged(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(txtFilter2.Text))
            {
                btnFilter2.Visible = true;
                ApplyFilter();
            }
            else
            {
                btnFilter2.Visible = false;
                ClearFilter();
                wereCollapsed = null;
            }
        }

        /// <summary>
        /// Escape empties the text, which clears the filter through TextChanged, and moves focus to
        /// the tree. SuppressKeyPress keeps the key from reaching the textbox.
        /// </summary>
        private void txtFilter2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtFilter2.Text = String.Empty;
                advTree1.Select();
            }
        }

        /// <summary>
        /// Clearing the text goes through TextChanged, which hides this button and clears the
        /// filter.
        /// </summary>
        private void btnFilter2_Click(object sender, EventArgs e)
        {
            txtFilter2.Text = String.Empty;
        }

        #endregion

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            IXRARIX.Common.WebConnect.OpenLink("https://www.vendor.example/Links/LinkRedirect.aspx?LinkID=1046");
        }

        /// <summary>
        /// Runs only when the tree was built from the cache. It fetches fresh data and keeps the
        /// current tree if that fetch failed or OrgDataTheSame reports no change. Otherwise it
        /// rebuilds the organization nodes, restores expanded state, selection and scroll position,
        /// and adds the "User Sites" node back, since Nodes.Clear removed it.
        /// </summary>
        private async void LANVATIASiteSelect_Shown(object sender, EventArgs e)
        {
            if (usingCache)
            {
                Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> subOrgsUpdate = await GetLatestOrgData();
                if (subOrgsUpdate != null && !orgRefreshFailed)
                {
                    if (OrgDataTheSame(subOrgsUpdate, subOrgs))
                    {
                        return;
                    }
                    // The form may have been closed while the API calls were running.
                    if (advTree1.IsDisposed)
                    {
                        return;
                    }
                    // Expanded state is recorded by key because the rebuild creates new Node
                    // objects.
                    List<Guid> expandedNodes = new List<Guid>();
                    Node selectedNode = this.advTree1.SelectedNode;
                    foreach (KeyValuePair<Guid, Node> kv in orgNodeLookup)
                    {
                        if (kv.Value.Expanded)
                        {
                            expandedNodes.Add(kv.Key);
                        }
                    }
                    Point scrollPos = advTree1.AutoScrollPosition;
                    advTree1.Nodes.Clear();
                    subOrgs = subOrgsUpdate;
                    orgNodeLookup = LoadOrgs(subOrgs);
                    foreach (var key in expandedNodes)
                    {
                        if (orgNodeLookup.ContainsKey(key))
                        {
                            orgNodeLookup[key].Expand();
                        }
                    }
                    if (selectedNode != null)
                    {
                        advTree1.SelectedNode = selectedNode;
                    }
                    advTree1.AutoScrollPosition = scrollPos;
                    if (UserSiteParent != null)
                    {
                        advTree1.Nodes.Add(UserSiteParent);
                    }
                }
            }
        }
        /// <summary>
        /// Compares the number of organizations and, for each organization matched by key, its
        /// nested organization key and its counts of child organizations and sites. Changes that
        /// keep those counts, such as a renamed site, count as the same. Keys are matched by Guid
        /// because the two dictionaries hold separately built objects.
        /// </summary>
        private bool OrgDataTheSame(Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> a,
            Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            if (a.Count != b.Count)
            {
                return false;
            }
            foreach (var key in a.Keys)
            {
                var bKey = b.Keys.Where(x => x.Key == key.Key).FirstOrDefault();
                if (bKey == null)
                {
                    return false;
                }
                if (b[bKey].ChildOrganizations.Count != a[key].ChildOrganizations.Count)
                {
                    return false;
                }
                if (b[bKey].Organization.Key != a[key].Organization.Key)
                {
                    return false;
                }
                if (b[bKey].ChildSites.Count != a[key].ChildSites.Count)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Disposes the designer component container, then lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the filter box at the top left with the small clear button over its
        /// right edge, the help link at the top right, the tree with Name, Location and Contact
        /// columns, and the continue button along the bottom. The placeholder node1 is removed when
        /// FillTree clears the tree.
        /// </summary>
        private void InitializeComponent()
        {
            btnSelectSite = new ButtonX();
            advTree1 = new AdvTree();
            colName = new ColumnHeader();
            colLocation = new ColumnHeader();
            colContact = new ColumnHeader();
            node1 = new Node();
            nodeConnector1 = new NodeConnector();
            elementStyle1 = new ElementStyle();
            txtFilter2 = new TextBoxX();
            btnFilter2 = new ButtonX();
            linkLabel1 = new LinkLabel();
            ((ISupportInitialize)advTree1).BeginInit();
            SuspendLayout();
            // 
            // btnSelectSite
            // 
            btnSelectSite.AccessibleRole = AccessibleRole.PushButton;
            btnSelectSite.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnSelectSite.Location = new Point(2, 328);
            btnSelectSite.Margin = new Padding(4);
            btnSelectSite.Name = "btnSelectSite";
            btnSelectSite.Size = new Size(680, 32);
            btnSelectSite.Style = eDotNetBarStyle.Metro;
            btnSelectSite.TabIndex = 0;
            btnSelectSite.Text = "Continue";
            btnSelectSite.Click += btnSelectSite_Click;
            // 
            // advTree1
            // 
            advTree1.AccessibleRole = AccessibleRole.Outline;
            advTree1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            advTree1.BackColor = Color.White;
            advTree1.BackgroundStyle.Class = "TreeBorderKey";
            advTree1.BackgroundStyle.CornerType = eCornerType.Square;
            advTree1.Columns.Add(colName);
            advTree1.Columns.Add(colLocation);
            advTree1.Columns.Add(colContact);
            advTree1.ForeColor = Color.Black;
            advTree1.Location = new Point(2, 26);
            advTree1.MinimumSize = new Size(300, 200);
            advTree1.Name = "advTree1";
            advTree1.Nodes.AddRange(new Node[] { node1 });
            advTree1.NodesConnector = nodeConnector1;
            advTree1.NodeStyle = elementStyle1;
            advTree1.PathSeparator = ";";
            advTree1.Size = new Size(680, 295);
            advTree1.Styles.Add(elementStyle1);
            advTree1.TabIndex = 1;
            advTree1.Text = "advTree1";
            // 
            // colName
            // 
            colName.Name = "colName";
            colName.StretchToFill = true;
            colName.Text = "Name";
            colName.Width.Absolute = 150;
            // 
            // colLocation
            // 
            colLocation.MinimumWidth = 25;
            colLocation.Name = "colLocation";
            colLocation.Text = "Location";
            colLocation.Width.Absolute = 150;
            // 
            // colContact
            // 
            colContact.MinimumWidth = 25;
            colContact.Name = "colContact";
            colContact.Text = "Contact";
            colContact.Width.Absolute = 150;
            // 
            // node1
            // 
            node1.Expanded = true;
            node1.Name = "node1";
            node1.Text = "node1";
            // 
            // nodeConnector1
            // 
            nodeConnector1.LineColor = Color.FromArgb(135, 135, 135);
            nodeConnector1.LineWidth = 0;
            // 
            // elementStyle1
            // 
            elementStyle1.CornerType = eCornerType.Square;
            elementStyle1.Name = "elementStyle1";
            elementStyle1.TextColor = Color.Black;
            // 
            // txtFilter2
            // 
            txtFilter2.BackColor = Color.White;
            txtFilter2.Border.Class = "TextBoxBorder";
            txtFilter2.Border.CornerType = eCornerType.Square;
            txtFilter2.DisabledBackColor = Color.White;
            txtFilter2.ForeColor = Color.Black;
            txtFilter2.Location = new Point(2, 0);
            txtFilter2.Margin = new Padding(0);
            txtFilter2.Name = "txtFilter2";
            txtFilter2.PreventEnterBeep = true;
            txtFilter2.Size = new Size(191, 34);
            txtFilter2.TabIndex = 2;
            txtFilter2.WatermarkText = "Filter";
            txtFilter2.TextChanged += txtFilter2_TextChanged;
            txtFilter2.KeyDown += txtFilter2_KeyDown;
            // 
            // btnFilter2
            // 
            btnFilter2.AccessibleRole = AccessibleRole.PushButton;
            btnFilter2.ColorTable = eButtonColor.OrangeWithBackground;
            btnFilter2.Location = new Point(171, 2);
            btnFilter2.Name = "btnFilter2";
            btnFilter2.Size = new Size(20, 20);
            btnFilter2.Style = eDotNetBarStyle.Metro;
            btnFilter2.Symbol = "\uF00D";
            btnFilter2.SymbolSize = 12F;
            btnFilter2.TabIndex = 3;
            btnFilter2.Click += btnFilter2_Click;
            // 
            // linkLabel1
            // 
            linkLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            linkLabel1.AutoSize = true;
            linkLabel1.BackColor = Color.White;
            linkLabel1.ForeColor = Color.Black;
            linkLabel1.Location = new Point(474, 2);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(294, 28);
            linkLabel1.TabIndex = 4;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Learn more about Organizations";
            linkLabel1.LinkClicked += linkLabel1_LinkClicked;
            // 
            // LANVATIASiteSelect
            // 
            AcceptButton = btnSelectSite;
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(684, 361);
            Controls.Add(linkLabel1);
            Controls.Add(btnFilter2);
            Controls.Add(txtFilter2);
            Controls.Add(advTree1);
            Controls.Add(btnSelectSite);
            DoubleBuffered = true;
            Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ForeColor = Color.Black;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LANVATIASiteSelect";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Upload Project";
            Shown += LANVATIASiteSelect_Shown;
            ((ISupportInitialize)advTree1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private IContainer components;
        private ButtonX btnSelectSite;
        private CloudJson.LanvatiaApiWrapper client;
        private AdvTree advTree1;
        private Node node1;
        private NodeConnector nodeConnector1;
        private ElementStyle elementStyle1;
        private ColumnHeader colName;
        private ColumnHeader colContact;
        private ColumnHeader colLocation;
        /// <summary>
        /// The current organization data. AddSiteTree reads it to find sub-sites, and the Shown
        /// handler replaces it after a refresh.
        /// </summary>
        private Dictionary<OrganizationDisplayDto, OrganizationDetailedHierarchyDto> subOrgs;
        /// <summary>
        /// Maps organization and site keys to the nodes built by LoadOrgs.
        /// </summary>
        private Dictionary<Guid, Node> orgNodeLookup;
        private TextBoxX txtFilter2;
        private ButtonX btnFilter2;
        /// <summary>
        /// Fixed in the constructor; it chooses between upload and open behaviour throughout the
        /// form.
        /// </summary>
        private bool InUploadMode = false;
        /// <summary>
        /// When true, the button asks the user to contact an admin instead of prompting for a
        /// selection.
        /// </summary>
        private bool NoWhereToUpload = false;
        private bool orgRefreshFailed = false;
        /// <summary>
        /// Null until LoadSites runs with at least one site.
        /// </summary>
        private Node UserSiteParent = null;
        /// <summary>
        /// Texts of the nodes the filter expanded; reset to null whenever the filter text becomes
        /// empty.
        /// </summary>
        private List<String> wereCollapsed;
        private LinkLabel linkLabel1;
    }
}
