/*
 * Replaces the open project's contents with a site's current cloud state. It clears designs that
 * are not print packets, fetches the site's current response and turns it into info that builds
 * the designs. When properties are present, it copies them into the project along with a new sync
 * record that carries freshly computed creation hashes. It then applies device addresses and the
 * symbol text style and refreshes the UI, all through the shared Project.Instance.
 */
using static IXRARIX.BaseDesigner.Project.Units;
using LANVATIA.Cloud.CloudJson.v1_DesignAPI;
using IXRARIX.Project;
using System;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Common;
using Newtonsoft.Json;
using XData = IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Cloud.DataIntegration;
using IXRARIX.BaseDesigner;

namespace LANVATIA.Cloud.CloudJson
{
    public static class ProjectDownload
    {

        public static async Task DownloadSite(LanvatiaApiWrapper client, Guid siteId, IProgress<ProgressData> progress, Version vcVersion)
        {
            // ToArray takes a snapshot so RemoveDesign can change Project.Instance.Designs during
            // the loop; print packets are kept.
            foreach (IXRARIX.Project.Design design in Project.Instance.Designs.ToArray())
            {
                if (!design.isPrintPacket)
                    Project.Instance.RemoveDesign(design, null);
            }
            // The same reporter is handed to the fetch, and the later steps report 0.97, 0.99 and
            // then 1.0.
            v1_DesignAPI.CloudResponseV1 cloudResponse = await new v1_DesignAPI.Sync().GetCurrent(siteId, client, progress);
            progress.Report(new ProgressData("Building Project", 0.97));
            var info = cloudResponse.CreateInfo();

            progress.Report(new ProgressData("Adding to Project", 0.99));
            AddToProject.BuildProjectFromCloud(info, Project.Instance);

            // Without properties, the title, units, GUIDs and LastSync keep their previous values.
            if (info.Properties != null)
            {
                ProjectProperties projInfo = Project.Instance.Properties;

                projInfo.Title = info.Properties.Title;
                projInfo.ProjectNumber = info.Properties.ProjectNumber;
                projInfo.ConvertOldLocation(info.Properties.Location);
                projInfo.PreparedFor = info.Properties.PreparedFor;
                Project.Instance.Units.LayoutUnits = info.Properties.ImperialUnits ? Length.Feet : Length.Meters;
                Project.Instance.Properties.LANVATIAProjectGuid = info.Properties.Id;
                Project.Instance.Properties.LANVATIASiteGuid = siteId;
                

                var projInfototxt = ProjectInfoFactory.CreateInfo(Project.Instance, info.Properties.Id);
                CreationFactoryV1 factory = new CreationFactoryV1();
                // The container is rebuilt from the project just built, so its creation hashes can
                // be stored on the response before GenerateRecords produces the sync records.
                var creationCont = factory.CreateContainer(projInfototxt, siteId, Project.Instance.Properties.ProjectTempPath, false, vcVersion);
                cloudResponse.CreationHashes = creationCont.CreationHashes;
                var syncInfo = new IXRARIX.BaseDesigner.Cloud.SyncInfo("", DateTime.Now, info.Properties.Title, client.EnvironmentId, siteId,
                info.Properties.Id, cloudResponse.GenerateRecords());
                Project.Instance.LastSync = syncInfo;
            }
            UpdateProject.ApplyDeviceAddressInfo(cloudResponse.GetAddresses(), Project.Instance);
            
            // Text stays on symbols only when the downloaded control symbols carry text. Product
            // labels are then shown exactly when symbol text is removed.
            Project.Instance.ProductSchedule.RemoveTextFromSymbols = !info.ControlSymbolsHaveText();
            Project.Instance.ProductSchedule.ChangeSymbolStyle(!Project.Instance.ProductSchedule.RemoveTextFromSymbols);
            foreach (var designerData in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                designerData.EntMgr.SensorPatternMgr.ClearBaseSymbols();
                designerData.EntMgr.ShowProductLabels = Project.Instance.ProductSchedule.RemoveTextFromSymbols;
            }

            progress.Report(new ProgressData("Done", 1d));
            Project.Instance.UI.RaiseUpdateProjectProperties();
            Project.Instance.UI.RaiseRefreshProjectExplorer();
            // First throws if the project has no layout designer data.
            Project.Instance.UI.RaiseActivateDesignerFromData(Project.Instance.GetLayoutDesignerData().First());
        }
    }
}
