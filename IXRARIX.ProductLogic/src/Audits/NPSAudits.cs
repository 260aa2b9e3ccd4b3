/*
 * Audits NPS placement room by room and per radio group. Logic walks every room key in
 * roomProducts and classifies each placed product in three ways: as a listed NPS insert (its ID is
 * in npsInserts), as an NPS-capable product, or as an EM device, the last two found through its
 * definition. It raises per-room errors from that. In the same pass it sums listed NPS inserts per
 * radio group, found by which radioAssignments entry lists the room's ID. Afterwards it reports
 * any group whose total exceeds 50, attached to the product location with that group's ID.
 */
using IXRARIX.ProductLogic.Common;
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
  public class NPSAudits : Audit
  {
    private IEnumerable<ProductInformation> productDefinitions;
    private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;
    private Dictionary<Guid, List<Guid>> radioAssignments; // Guid is RFBA id
    private IEnumerable<Guid> npsInserts;
    private IEnumerable<ProductLocation> productLocations; //all products in the project

    public NPSAudits(IEnumerable<ProductInformation> productDefinitions,
                     Dictionary<Room, IEnumerable<ProductLocation>> roomProducts,
                     Dictionary<Guid, List<Guid>> radioAssignments,
                     IEnumerable<Guid> npsInserts,
                     IEnumerable<ProductLocation> productLocations)
    {
      Info = new AuditMetaData
      {
        Name = "NPS Audits",
        Description = "Perform audits related to NPS (Normal Power Sensing)",
        Category = AuditMetaData.Kind.NLightAir
      };

      Requirements.HasNlightAir = true;

      this.productDefinitions = productDefinitions;
      this.roomProducts = roomProducts;
      this.npsInserts = npsInserts;
      this.radioAssignments = radioAssignments;
      this.productLocations = productLocations;
    }

    public override List<AuditMessage> PerformAudit()
    {
      base.PerformAudit();

      Messages = Logic(productDefinitions, roomProducts, radioAssignments, npsInserts, productLocations);

      AddMetaDataToMessages();

      return Messages;
    }

    internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions,
                                             Dictionary<Room, IEnumerable<ProductLocation>> roomProducts,
                                             Dictionary<Guid, List<Guid>> radioAssignments,
                                             IEnumerable<Guid> npsInserts,
                                             IEnumerable<ProductLocation> productLocations)
    {
      var messages = new List<AuditMessage>();
      // Running total of listed NPS inserts per radio group ID, summed across all rooms assigned
      // to that group; Guid.Empty collects rooms in no group and is never incremented.
      var productsPerEMRoom = new Dictionary<Guid, int>();
      // Location IDs already reported, so each over-limit group yields one message even though the
      // key scan below repeats for every key.
      var tried50ClassMsg = new HashSet<Guid>();

      if (productDefinitions == null || roomProducts == null || radioAssignments == null || npsInserts == null)
      {
        throw new ArgumentNullException();
      }

      var rooms = roomProducts.Keys.ToArray();
      for (int j = 0; j < rooms.Length; j++)
      {
        var r = rooms[j];
        var roomHasEM = false;
        var roomHasNPS = false;
        var npsCount = 0;

        // figure out whether the current auditing room is in a group, as determined by the md_area of any radio that is a member of the group.
        var radioGroup = radioAssignments.Where(x => x.Value.Contains(r.ID)).FirstOrDefault();
        // When no group lists this room, FirstOrDefault returns a default pair whose Key is
        // Guid.Empty.
        var mdAreaKey = radioGroup.Key;
        if (!productsPerEMRoom.ContainsKey(mdAreaKey))
        {
          productsPerEMRoom[mdAreaKey] = 0;
        }

        var inserts = roomProducts[r].ToArray();

        for (int k = 0; k < inserts.Length; k++)
        {
          var insert = inserts[k];
          // A listed NPS insert counts toward both the per-room limit and the group total, while
          // NPS-capable products found through definitions only mark the room as covered.
          if (npsInserts != null && npsInserts.Contains(insert.ID))
          {
            npsCount++;
            roomHasNPS = true;
            if (mdAreaKey != Guid.Empty)
            {
              productsPerEMRoom[mdAreaKey] += 1;
            }
          }
          else
          {
            var pd = productDefinitions.Where(x => x.ID == insert.ProductID).FirstOrDefault();

            if (pd != null)
            {
              // NPS capability is tested first, so a definition that is both NPS-capable and EM
              // marks the room only as having NPS.
              if (pd.CanEnableNPS()) roomHasNPS = true;
              else if (pd.IsnAirEMDevice()) roomHasEM = true;
            }
          }
        }

        // The too-many limit counts only this room's listed NPS inserts: four in one room triggers
        // it, while three plus three split over two rooms of the same group does not.
        if (roomHasEM && !roomHasNPS)
        {
          var msg = new AuditMessage("Missing NPS from EM Room", new List<Entity> { r });
          msg.Description = "Rooms that have an \"EM\" device in them require at least 1 \"NPS\" device in them";
          msg.Type = AuditMessage.MessageType.Error;
          messages.Add(msg);
        }
        else if (npsCount > 3)
        {
          var msg = new AuditMessage("Too many NPS devices in room", new List<Entity> { r });
          msg.Description = "Can only have 3 NPS devices per nAir group";
          msg.Type = AuditMessage.MessageType.Error;
          messages.Add(msg);
        }
      }

      //show message for each necy that has more than allowed NPS accessories.
      foreach (var key in productsPerEMRoom.Keys.ToArray())
      {
        var keys = productsPerEMRoom.Keys.ToArray();
        for (int i = 0; i < keys.Length; i++)
        {
          var entID = keys[i];
          // Strictly greater than 50: two rooms of one group holding 30 and 25 listed NPS inserts
          // total 55 and are reported, while exactly 50 passes.
          if (productsPerEMRoom[entID] > 50)
          {
            // The message attaches to the product location whose ID equals the group key; if no
            // location matches, the group is not reported.
            var msgLocation = productLocations.Where(x => x.ID == entID).FirstOrDefault();
            if (msgLocation != null && !tried50ClassMsg.Contains(msgLocation.ID))
            {
              tried50ClassMsg.Add(msgLocation.ID);
              var msg = new AuditMessage("Too many NPS devices on a NECY", new List<Entity> { msgLocation });
              msg.Description = "Each NECY can only support up to 50 NPS devices";
              msg.Type = AuditMessage.MessageType.Error;
              messages.Add(msg);
            }
          }
        }
      }

      return messages;
    }
  }
}
