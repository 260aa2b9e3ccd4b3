/*
 * Gathers one site's whole cloud project into a single CloudResponseV1 that becomes the client's
 * LastResponse. The project is fetched first because every later request needs its Id. Each record
 * kind is then read in turn and passed to the matching Add method. Connections are read before
 * product locations so that both lists reach AddProductLocations together. Drawing images are
 * downloaded one at a time after the drawing records, and the site's comments are loaded last.
 * Progress is reported with fractions from 0.05 up to 0.6 between these steps.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LANVATIA.Projects;

namespace LANVATIA.Cloud.CloudJson.v1_DesignAPI
{
    /// <summary>
    /// Reads the project of a site as the cloud holds it now: every record kind, the drawing
    /// images, and the site's comments for the comment list.
    /// </summary>
    public class Sync
    {
        public async Task<CloudResponseV1> GetCurrent(Guid siteId, LanvatiaApiWrapper client, IProgress<ProgressData> progress)
        {
            // The response fills up step by step and is stored on the client only at the end, so
            // LastResponse changes only after every read has succeeded; an exception from any read
            // leaves the previous LastResponse in place.
            var response = new CloudResponseV1();
            progress?.Report(new ProgressData("Reading project", 0.05));
            var project = await client.GetSiteProject(siteId);
            response.SetProject(project);
            // Every record request below is keyed by this project Id, not by siteId; only
            // LoadComments uses the site Id.
            Guid projectId = project.Id;
            client.SetLastProject(projectId);

            progress?.Report(new ProgressData("Reading designs", 0.15));
            response.AddDesigns(await client.GetRecords<DesignCanonicalResponseDto>(projectId, "designs"));
            response.AddProductDefinitions(await client.GetRecords<ProductDefinitionCanonicalResponseDto>(projectId, "productDefinitions"));
            progress?.Report(new ProgressData("Reading rooms", 0.3));
            response.AddRooms(await client.GetRecords<RoomCanonicalResponseDto>(projectId, "rooms"));
            progress?.Report(new ProgressData("Reading products", 0.45));
            // Connections are not added to the response on their own; they only reach it through
            // AddProductLocations on the next line.
            var connections = await client.GetRecords<ConnectionCanonicalResponseDto>(projectId, LanvatiaApiWrapper.ConnectionsKind);
            response.AddProductLocations(await client.GetRecords<ProductLocationCanonicalResponseDto>(projectId, "productLocations"), connections);
            response.AddDrawables(await client.GetRecords<DesignDrawableCanonicalResponseDto>(projectId, "drawables"));
            response.AddRisers(await client.GetRecords<RiserCanonicalResponseDto>(projectId, LanvatiaApiWrapper.RisersKind));

            progress?.Report(new ProgressData("Reading drawings", 0.6));
            var drawings = await client.GetRecords<DesignDrawingCanonicalResponseDto>(projectId, LanvatiaApiWrapper.DrawingsKind);
            // The drawing records go in as backgrounds first; the loop below then adds one
            // DrawingData entry per drawing, built from the record and its downloaded image.
            response.AddBackgrounds(drawings);
            foreach (var drawing in drawings)
            {
                // Each image is awaited inside the loop, so downloads run one after another, and a
                // failed download ends GetCurrent before comments are loaded.
                var file = await client.GetFile(projectId, LanvatiaApiWrapper.DrawingsKind, drawing.Id);
                var info = CloudResponseV1.ConvertDesignDrawingResponse(drawing, file);
                // Hidden is copied from the record after the conversion so that the entry carries
                // the cloud's current value.
                info.Hidden = drawing.Hidden;
                response.DrawingData.Add(info);
            }

            await client.LoadComments(siteId);
            client.LastResponse = response;
            return response;
        }
    }
}
