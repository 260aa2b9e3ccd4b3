/*
 * Runs the design audits for the current project and keeps their results per drawing.
 * PerformAudits clears earlier results and gets messages from a provider made by Factory. It then
 * reads product quantities to set project-wide flags, builds the room and connection lookups,
 * collects gateway and bridge nodes, and runs every registered Audit in parallel before each one
 * records its messages. Those messages are filtered against user-hidden entities, moved from
 * symbol-group drawings to their host drawing, and grouped by drawing and title in ByDrawing. The
 * public helpers that take an Audit sender read the lookups and node lists built during a pass.
 * Hidden entities persist through ProtoBuf serialization and SetHiddenEntities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ProductLogicFactory;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using System.Threading.Tasks;
using IXRARIX.SharedData.Interfaces;
using IXRARIX.BaseDesigner.Cloud;

namespace IXRARIX.BaseDesigner.Audits
{
	public class AuditManager : IXRARIX.SharedData.Interfaces.IAuditProvider
	{
		/// <summary>
		/// Created lazily from the common products path by GetAuditMetaDatas or PerformAudits;
		/// until one of them runs, the interface methods PerformAudit(AuditData) and GetMessages()
		/// return null through the null-conditional calls.
		/// </summary>
		private IXRARIX.SharedData.Interfaces.IAuditProvider productLogic;
		/// <summary>
		/// Source of message IDs. Reset replaces it with a new IDManager(1), so numbering starts
		/// again on each pass.
		/// </summary>
		internal EntityManager.IDManager IDs;
		/// <summary>
		/// Filled by FindBridges and read by bridgeUp/bridgeDown. Like SystemControllers, it is
		/// only created in Reset, so it is null until Reset has run.
		/// </summary>
		internal List<ConnectionNode> SystemBridges;
		internal List<ConnectionNode> SystemControllers;
		/// <summary>
		/// Per-product design quantities. DetermineRequiredAudits and FindSystemControllers both
		/// iterate it, so it must be assigned before either is called.
		/// </summary>
		internal ProductCount[] ControlCounts;
		/// <summary>
		/// Static, so every AuditManager shares the same Audit instances, keyed by DisplayName.
		/// </summary>
		public static Dictionary<string, Audit> Audits;
		/// <summary>
		/// Layout drawings plus symbol-group drawings that are group-insert drawings, rebuilt on
		/// each PerformAudits. Room grouping and catalog-node searches scan only these drawings.
		/// </summary>
		public List<BaseDesignerData> LayoutOrGroupSymbolInsertDrawDatas;
		/// <summary>
		/// The projectHas flags below are recomputed from ControlCounts by DetermineRequiredAudits,
		/// which clears every one of them first.
		/// </summary>
		internal bool projectHasNlight;
		internal bool projectHasNetworkDevices;
		internal bool projectHasNlightAir;
		internal bool projectHasFresco;
		internal bool projectHasEXT150;
		internal bool projectHasNURI;
		internal bool projectHasNDTC;
		internal bool projectHasSensorSwitchAir;
		internal bool projectHasNpodm;
		internal bool projectHasNpoda;
		internal bool projectHasnLightAirAccessPoint;
		internal bool projectHasSensorSwitch;
		internal bool projectHasDC;
		public int totalDevicesCount;
		/// <summary>
		/// Set when the provider step or any parallel audit throws; PerformAudits then resets and
		/// returns null.
		/// </summary>
		public bool errorDuringPeform;

		public static string AuditPath = "IgnoredAudits.bin";

		internal Connection ConnectionMgr { get; set; }

		/// <summary>
		/// Captures the project's connection manager once, so a later replacement of
		/// Project.Instance.Connections is not seen by this instance.
		/// </summary>
		public AuditManager()
		{
			ConnectionMgr = IXRARIX.Project.Project.Instance.Connections;
			IDs = new EntityManager.IDManager(1);
		}

		/// <summary>
		/// Flat list of current results, replaced wholesale during PerformAudits and by the
		/// filtering in EntityHasAudit and GetAllEntityAudits.
		/// </summary>
		public List<AuditMessage> Messages = new List<AuditMessage>();
		/// <summary>
		/// Messages that RemoveIgnoredEntities suppressed, each added at most once.
		/// </summary>
		public List<AuditMessage> HiddenMessages = new List<AuditMessage>();
		public List<AuditGroup> MessageGroups = new List<AuditGroup>();
		/// <summary>
		/// Drawing ID -&gt; section name (audit title or "General") -&gt; group of messages.
		/// </summary>
		public Dictionary<int, Dictionary<string, AuditGroup>> ByDrawing = new Dictionary<int, Dictionary<string, AuditGroup>>();
		/// <summary>
		/// Message description -&gt; (drawing ID, entity ID) pairs the user hid. Reset leaves it
		/// alone, so hidden choices survive between passes.
		/// </summary>
		private Dictionary<string, HashSet<DrawingEntity>> HiddenEntities = new Dictionary<string, HashSet<DrawingEntity>>();

		public Dictionary<int, Dictionary<string, AuditGroup>> GetByDrawingGroups()
		{
			return ByDrawing;
		}

		/// <summary>
		/// Groups Messages by drawing ID in order of first appearance and skips drawings the
		/// project no longer has. The focused drawing is moved to the front: messages on drawings
		/// 3, 5 and 7 with dwg 5 give the order 5, 3, 7.
		/// </summary>
		public List<AuditGroup> GetMessages(BaseDesigner dwg)
		{
			List<AuditGroup> auditMessagesDrawingGroups = new List<AuditGroup>();

			foreach (var messageGroup in Messages.GroupBy(x => x.DrawingID))
			{
				BaseDesignerData bddata = IXRARIX.Project.Project.Instance.GetDrawingData(messageGroup.Key);
				if (bddata != null)
				{
					List<AuditMessage> messages = new List<AuditMessage>();
					foreach (AuditMessage msg in messageGroup)
					{
						messages.Add(msg);
					}
					AuditGroup group = new AuditGroup(bddata.Name, bddata.ID, messages);
					if (dwg.DesignerID == bddata.ID) //do current, i.e., focused drawing first no matter where it is in the 
													 //list so audits are easiest to find
						auditMessagesDrawingGroups.Insert(0, group);
					else  //add all messages to the overall message list
						auditMessagesDrawingGroups.Add(group);
				}
			}
			return auditMessagesDrawingGroups;
		}

		/// <summary>
		/// Removes the message from the first ByDrawing group that holds it and from Messages, then
		/// stops. If no group holds it, Messages is left unchanged.
		/// </summary>
		public void RemoveMsg(AuditMessage msg)
		{
			foreach (var group in ByDrawing.Values)
			{
				foreach (var audit in group.Values)
				{
					if (audit.Messages.Contains(msg))
					{
						audit.Messages.Remove(msg);
						Messages.Remove(msg);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Drawing ID -&gt; product insert ID -&gt; connection nodes, taken from ConnectionMgr on
		/// each pass. It stays unchanged when ConnectionMgr is null.
		/// </summary>
		public Dictionary<int, Dictionary<int, List<ConnectionNode>>> DrawingProductLookup { get; set; }
		internal Dictionary<int, Dictionary<Room, List<ProductInsert>>> DrawingRoomLookup = null;
		/// <summary>
		/// For each audited drawing, groups product inserts by room and updates each insert's
		/// height from its room. A drawing whose grouping is null keeps a null entry.
		/// </summary>
		private void BuildRoomProductLookup()
		{
			DrawingRoomLookup = new Dictionary<int, Dictionary<Room, List<ProductInsert>>>();
			foreach (BaseDesignerData bdd in LayoutOrGroupSymbolInsertDrawDatas)
			{
				DrawingRoomLookup[bdd.ID] = bdd.EntMgr.GetProductsGroupedByRoom();
				if (DrawingRoomLookup[bdd.ID] != null)
				{
					foreach (KeyValuePair<Room, List<ProductInsert>> keyval in DrawingRoomLookup[bdd.ID])
					{
						foreach (ProductInsert pi in keyval.Value)
						{
							pi.UpdateHeight(keyval.Key);
						}
					}
				}
			}
		}

		public List<IXRARIX.SharedData.Data.AuditMessage> PerformAudit(IXRARIX.SharedData.Data.AuditData data)
		{
			// Builds audit data from the current project and forwards it to the provider; the
			// mapping returned alongside it is not passed on here.
			var (auditData, mapping) = PrepareAuditData.PrepareData(IXRARIX.Project.Project.Instance,this);
			List<IXRARIX.SharedData.Data.AuditMessage> messages = productLogic?.PerformAudit(auditData);
			return messages;
		}

		public List<IXRARIX.SharedData.Data.AuditMessage> GetMessages()
		{
			List<IXRARIX.SharedData.Data.AuditMessage> messages = productLogic?.GetMessages();
			return messages;
		}

		public List<IXRARIX.SharedData.Data.AuditMetaData> GetAuditMetaDatas()
		{
			List<IXRARIX.SharedData.Data.AuditMetaData> metaDatas = new();
			// Creating the provider here lets metadata be listed before any audit pass has run.
			productLogic ??= Factory.CreateAuditProvider(IXRARIX.Project.Project.Instance.Properties.CommonProductsPath);
			List<IXRARIX.SharedData.Data.AuditMetaData> productLogicMetaDatas = productLogic?.GetAuditMetaDatas();
			if (productLogicMetaDatas != null)
			{
				metaDatas.AddRange(productLogicMetaDatas);
			}
			// This call also refreshes each Audit's Ignored flag from the user settings, so
			// listing metadata updates ignore state as a side effect.
			List<Audit> designerAudits = GenerateAuditInstances(IXRARIX.Project.Project.Instance.settings);
			if (designerAudits != null)
			{
				foreach (Audit audit in designerAudits)
				{
					metaDatas.Add(GetMetaData(audit));
				}
			}
			return metaDatas;
		}
		/// <summary>
		/// Designer-side audits are always reported with the General category.
		/// </summary>
		private IXRARIX.SharedData.Data.AuditMetaData GetMetaData(Audit audit)
		{
			return new()
			{
				Name = audit.DisplayName,
				Description = audit.Description,
				CanIgnore = audit.canIgnore,
				Category = IXRARIX.SharedData.Data.AuditMetaData.Kind.General
			};
		}
		public List<AuditMessage> PerformAudits()
		{

			// Clears the previous results first so that nothing from the last pass is mixed into
			// this one.
			Reset();
			productLogic ??= Factory.CreateAuditProvider(IXRARIX.Project.Project.Instance.Properties.CommonProductsPath);
			try
			{
				// If preparation, the provider or the conversion throws, the pass is abandoned
				// with empty results and null. Otherwise Messages starts as the converted provider
				// messages.
				var (auditData, mapping) = PrepareAuditData.PrepareData(IXRARIX.Project.Project.Instance, this);
				List<IXRARIX.SharedData.Data.AuditMessage> messages = productLogic.PerformAudit(auditData);
				Messages = PrepareAuditData.Convert(messages);
			}
			catch
			{
				errorDuringPeform = true;
				Reset();
				return null;
			}
			errorDuringPeform = false;

			if (IXRARIX.Project.Project.Instance.AsyncManager.abortAllTasks)
				return null;

			//determine dependencies by loading all the audit data into the Designer
			LayoutOrGroupSymbolInsertDrawDatas = new List<BaseDesignerData>();
			// Only layout drawings and group-insert symbol-group drawings are audited; other
			// symbol-group drawings are left out.
			foreach (BaseDesignerData bdd in IXRARIX.Project.Project.Instance.DesignerData.Values)
			{
				if (bdd.KindOfDesigner == IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.Layout)
					LayoutOrGroupSymbolInsertDrawDatas.Add(bdd);
				else if (bdd.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup &&
					IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(bdd.ID))
					LayoutOrGroupSymbolInsertDrawDatas.Add(bdd);
			}
			// Must come before DetermineRequiredAudits and FindSystemControllers, which both read
			// ControlCounts.
			ControlCounts = IXRARIX.Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, IXRARIX.Project.ProductManager.SortingType.ByProduct, true, false, false, false, false, false, false, true, true, false, true).ToArray();

			// The flags are set before any ShouldPerformAudit(this) call, so audits can see them
			// when deciding whether to run.
			DetermineRequiredAudits();
			//here we need to populate the static to make ordering and intersection checks fast.
			BuildRoomProductLookup();
			// Without a connection manager, the controller, bridge and catalog-node searches are
			// skipped, and their lists stay as Reset left them.
			if (ConnectionMgr != null)
			{
				// GetRecentProductLookup is called before the product lookup is read.
				ConnectionMgr.GetRecentProductLookup();
				DrawingProductLookup = ConnectionMgr.GetProductLookup();
				FindSystemControllers();
				FindBridges();
				if (projectHasFresco)
				{
					// Recreated only when the manufacturer flag is set.
					// GetNodesContainingCatalogPart needs DrawingProductLookup and
					// LayoutOrGroupSymbolInsertDrawDatas to be assigned first.
					fcsnodes = new List<ConnectionNode>();
					frescoDefIDs = new List<int>();
					GetNodesContainingCatalogPart("7tsn", ref fcsnodes, ref frescoDefIDs);
				}
				if (IXRARIX.Project.Project.Instance.AsyncManager.abortAllTasks)
					return null;
			}

			// Audits run at the same time on several threads. Anything they share on this manager,
			// such as IDs or the lookups, is used concurrently. A failure stops the remaining
			// iterations with Break and resets all results once the pass has finished.
			Parallel.ForEach(Audits.Values, (audit, state) =>
			{
				// Messages are cleared for every audit, including those that will not run, so no
				// audit keeps results from an earlier pass.
				audit.ClearMessages();
				if (audit.ShouldPerformAudit(this))
				{
					try
					{
						audit.PerformAudit(this);
					}
					catch (Exception ex)
					{
						// With debug enabled the exception is shown through the UI; otherwise it
						// is only logged.
						if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null && IXRARIX.Project.Project.Instance.settings.User.DebugEnabled)
						{
							IXRARIX.Project.Project.Instance.UI.HandleError("Audit Exception", ex, "PerformAudits");
						}
						else
						{
							IXRARIX.Project.Project.Instance.UI.SilentlyLogError("Audit Exception", ex, "PerformAudits");
						}
						errorDuringPeform = true;
						state.Break();
					}
					if (IXRARIX.Project.Project.Instance.AsyncManager.abortAllTasks)
						state.Break();
				}
			});

			if (errorDuringPeform)
			{
				Reset();
				return null;
			}

			if (IXRARIX.Project.Project.Instance.AsyncManager.abortAllTasks)
				return null;

			// Runs on the calling thread after the parallel loop has finished, one audit at a
			// time. The same ShouldPerformAudit test decides which audits record messages.
			foreach (Audit audit in Audits.Values)
			{
				if (audit.ShouldPerformAudit(this))
					audit.RecordMessages(this);
			}
			Messages = RemoveIgnoredEntities(Messages);
			// ByDrawing is rebuilt from scratch from the filtered Messages.
			ByDrawing = new Dictionary<int, Dictionary<string, AuditGroup>>();
			List<AuditMessage> movedMessages = new List<AuditMessage>();
			foreach (var messageGroup in Messages.GroupBy(x => x.DrawingID))
			{
				// Messages on drawings internal to a symbol group are collected here and removed
				// from Messages at the Except below, so they are not reported.
				if (IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(messageGroup.Key))
				{
					movedMessages.AddRange(messageGroup);
				}
				else if (IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(messageGroup.Key))
				{
					// For a group-insert drawing, the entity that inserts the group is looked up.
					// Its DrawingID is the host drawing the messages are moved to.
					DrawingEntity? result = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(messageGroup.Key);
					if (result != null)
					{
						BaseDesignerData bdata = IXRARIX.Project.Project.Instance.GetDrawingData(result.Value.DrawingID);
						if (bdata != null)
						{
							foreach (AuditMessage currMsg in messageGroup)
							{
								string savedSection = null;

								//Find the correct category that contains the drawing so we can move
								if (ByDrawing.ContainsKey(currMsg.DrawingID))
								{
									foreach (string section in ByDrawing[currMsg.DrawingID].Keys)
									{
										if (ByDrawing[currMsg.DrawingID][section].Messages.Remove(currMsg))
										{
											savedSection = section;
										}
									}
								}

								if (savedSection != null)
								{
									if (!ByDrawing.ContainsKey(result.Value.DrawingID))
										ByDrawing.Add(result.Value.DrawingID, new Dictionary<string, AuditGroup>());
									if (!ByDrawing[result.Value.DrawingID].ContainsKey(savedSection))
										ByDrawing[result.Value.DrawingID].Add(savedSection, new AuditGroup(bdata.Name, bdata.ID,new List<AuditMessage>()));

									ByDrawing[result.Value.DrawingID][savedSection].Messages.Add(currMsg);
								}

								// The message now points at the group insert on the host drawing
								// instead of the entities inside the group, so selecting it
								// highlights the insert.
								currMsg.Entities = new List<Entity> { result.Value.Ent };
								currMsg.DrawingID = result.Value.DrawingID;
							}
						}
					}
				}
			}
			// Except compares messages by equality and also removes duplicates from the result.
			Messages = Messages.Except(movedMessages).ToList();
			// Final grouping: each drawing's messages are sorted by Description, then split by
			// Title. Messages titled "A" and "B" on drawing 4 become ByDrawing[4]["A"] and
			// ByDrawing[4]["B"]. Assigning ByDrawing[group.Key] replaces any sections the move
			// step created for that drawing.
			foreach (var group in Messages.GroupBy(x => x.DrawingID))
			{
				ByDrawing[group.Key] = new Dictionary<string, AuditGroup>();
				foreach (var msgType in @group.OrderBy(x => x.Description).GroupBy(x => x.Title))
				{
					ByDrawing[group.Key][msgType.Key] = new AuditGroup(msgType.Key, msgType.ToList());
				}
			}
			return IXRARIX.Project.Project.Instance.AsyncManager.abortAllTasks ? null : Messages;
		}
		/// <summary>
		/// Builds the fixed set of 14 audits the first time, or whenever the dictionary is empty;
		/// later calls only refresh Ignored flags. settings.User must be non-null. A DisplayName
		/// repeated in the list would keep only the last instance.
		/// </summary>
		public static List<Audit> GenerateAuditInstances(IXRARIX.Project.ApplicationSettings settings)
		{
			if(Audits == null || Audits.Count <= 0)
			{
				Audits = new Dictionary<string, Audit>();
				List<Audit> newAudits = new List<Audit>
				{
					new FrescoThirdConnectionAudit(),
					new NlightNetworkOrphansAudit(),
					new SOOAudit(),
					new SameNameRoomDifferentSOO(),
					new AllRoomMaterialsAssignedAudit(),
					new NlightAirRoomsHaveSignalAudit(),
					new NlightAirHeightAudit(),
					new DimmingMisMatchAudit(),
					new SwitchLegAudit(),
					new ModulusAudits(),
					new ProdGroupOverlapAudit(),
					new PanelGroupOverMaxCircuitsAudit(),
					new PanelGroupOverMaxWattsAudit(),
					new DC2DCAudits()
				};
				
				// On creation, an audit is marked ignored when its DisplayName is in
				// DisabledAudits; canIgnore is not consulted in this branch.
				foreach (Audit news in newAudits)
				{
					Audits[news.DisplayName] = news;
					if (settings.User.DisabledAudits != null && settings.User.DisabledAudits.Contains(news.DisplayName))
					{
						news.Ignored = true;
					}
				}
			}
			else
			{
				foreach (Audit news in Audits.Values)
				{
					// On later calls, Ignored is set only for audits whose canIgnore is true and
					// whose name is disabled, and is cleared for all others.
					if( news.canIgnore && settings.User.DisabledAudits != null && settings.User.DisabledAudits.Contains(news.DisplayName))
					{
						news.Ignored = true;
					}
					else
					{
						news.Ignored = false;
					}
				}
			}

			//Mounting Height Audit.
			foreach (NlightAirHeightAudit naa in Audits.Values.OfType<NlightAirHeightAudit>())
			{
				if (settings.User.DisabledAudits != null && settings.User.DisabledAudits.Contains("Mounting Height Audit"))
					naa.mountingHeightIgnored = true;
				else
					naa.mountingHeightIgnored = false;
			}
			// Returns a new list, so callers cannot change the dictionary through it; the Audit
			// objects themselves are shared.
			return Audits == null ? null : new List<Audit>(Audits.Values);
		}

		/// <summary>
		/// Scans ControlCounts and sets the feature flags and totalDevicesCount; entries with a
		/// null product are skipped.
		/// </summary>
		private void DetermineRequiredAudits()
		{
			projectHasNlight = false;
			projectHasNetworkDevices = false;
			projectHasNlightAir = false;
			projectHasDC= false;
			projectHasFresco = false;
			projectHasEXT150 = false;
			projectHasNURI = false;
			projectHasNDTC = false;
			projectHasSensorSwitchAir = false;
			projectHasNpoda = false;
			projectHasNpodm = false;
			projectHasnLightAirAccessPoint = false;
			projectHasSensorSwitch = false;
			totalDevicesCount = 0;
			foreach (ProductCount pc in ControlCounts)
			{
				if (pc.product != null)
				{
					totalDevicesCount += pc.Quantity;
					// A null catalog becomes "", so none of the prefix or substring checks match
					// it.
					string catalog = pc.product.Catalog == null ? "" : pc.product.Catalog.ToLower();

					ConnectivityProperties cp = pc.product.GetProperty<ConnectivityProperties>();
					if (cp != null)
					{
						//If we do not initialize the rules we may be missing certain audits due to the limitations on the OnBusCABLE attribute
						cp.InitializeBusPowerRules(pc.product);
					}

					if (pc.product.IsnLightEnabled())
					{
						projectHasNlight = true;
						// In this else-if chain, only the first matching catalog test sets a flag.
						// A catalog starting "nuri" that also contains "ext150" sets
						// projectHasNURI only.
						if (catalog.StartsWith("nuri"))
							projectHasNURI = true;
						else if (pc.product.IsNDTC())
							projectHasNDTC = true;
						else if (catalog.StartsWith("arp") && catalog.Contains("dtc")) 
							projectHasNDTC = true;
						else if (catalog.StartsWith("npoda") || catalog.StartsWith("npodma"))
							projectHasNpoda = true;
						else if (catalog.StartsWith("npodm") || catalog.StartsWith("npod key"))
							projectHasNpodm = true;
						else if (catalog.Contains("ext150"))
							projectHasEXT150 = true;
					}
					// A product that is network-level in this branch also sets
					// projectHasnLightAirAccessPoint, and still sets projectHasNetworkDevices
					// below.
					if (pc.product.IsnLightAir())
					{
						projectHasNlightAir = true;
						if(pc.product.IsNetworkLevel())
						{
							projectHasnLightAirAccessPoint = true;
						}
					}
					if (pc.product.IsNetworkLevel())
						projectHasNetworkDevices = true;
					if (pc.product.Manufacturer != null && pc.product.Manufacturer.ToLower().StartsWith("fresco"))
					{
						projectHasFresco = true;
					}
					if (pc.product.IsDCHub())
					{
						projectHasDC = true;
					}
					if(pc.product.IsSensorSwitchAir())
					{
						projectHasSensorSwitchAir = true;
					}
					if(pc.product.IsSensorSwitch())
					{
						projectHasSensorSwitch = true;
					}
				}
			}
		}

		/// <summary>
		/// Adds a connection node on the default wire type for each drawing entity of each product
		/// with a positive quantity that is both network-level and a gateway. Entities with no such
		/// node are skipped. The list is appended to, so Reset must have created it.
		/// </summary>
		private void FindSystemControllers()
		{
			foreach (ProductCount pc in ControlCounts)
			{
				if (pc != null && pc.Quantity > 0 && pc.product != null && pc.product.IsNetworkLevel() && pc.product.IsGateway())
				{
					foreach (DrawingEntity de in pc.DrawEnts.ToArray())
					{
						ConnectionNode system_controller_node = ConnectionMgr.FindProductNode(de.EntityID, de.DrawingID,
							IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);

						if (system_controller_node != null)
						{
							SystemControllers.Add(system_controller_node);
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts only from root nodes on the default wire type, but walkFindBridges then descends
		/// into children of any wire type.
		/// </summary>
		private void FindBridges()
		{
			foreach (ConnectionNode node in ConnectionMgr.ConnectionTree)
			{
				if (node.WireTypeID == IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
				{
					walkFindBridges(node);
				}
			}
		}

		/// <summary>
		/// Depth-first walk. The product is looked up in the schedule by ID, and a node is added
		/// when that product is network-level and a bridge.
		/// </summary>
		private void walkFindBridges(ConnectionNode node)
		{
			if (node.Product != null)
			{
				Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
				if (product != null)
				{
					if (product.IsNetworkLevel() && product.IsBridge())
						SystemBridges.Add(node);
				}
			}
			foreach (ConnectionNode child in node.Children)
				walkFindBridges(child);
		}

		/// <summary>
		/// For each start node, collects the nodes past the limit and produces one message per
		/// drawing. Nodes on drawings 2, 2 and 5 give two messages, the first with two entities.
		/// Messages from different start nodes are not merged.
		/// </summary>
		public List<AuditMessage> DevicesOverDepthLimit(
			Audit sender,
			int limit,
			List<ConnectionNode> nodes,
			string warningText)
		{
			List<AuditMessage> msgs = new List<AuditMessage>();
			foreach (ConnectionNode cn in nodes)
			{
				List<ConnectionNode> beyond_depth_nodes = new List<ConnectionNode>();
				GetNodesBeyondDepth(limit, cn, ref beyond_depth_nodes);
				if (beyond_depth_nodes.Count > 0)
				{
					AuditMessage audit = new AuditMessage(sender, IDs.GetNewID(), warningText + " Run Limit Exceeded", -1, new List<Entity>());

					var GroupedBeyondDepthNodes = beyond_depth_nodes.OrderBy(x => x.DrawingID);
					// The first node's DrawingID differs from -1 in the normal case, so it opens a
					// new message, which is added to msgs.
					int lastdrawid = -1;
					foreach (ConnectionNode node in GroupedBeyondDepthNodes)
					{
						if (lastdrawid != node.DrawingID)
						{
							lastdrawid = node.DrawingID;
							audit = new AuditMessage(sender, IDs.GetNewID(), warningText + " Run Limit Exceeded", node.DrawingID, new List<Entity>());
							audit.Description = "More than " + limit.ToString() + " Devices";
							msgs.Add(audit);
						}
						if (audit != null && node.Product != null)
							audit.Entities.Add(node.Product);
					}
				}
			}
			return msgs;
		}

		/// <summary>
		/// Flags each node matching deviceCatalog whose child or parent matches
		/// incompatibleCatalog. sender.Messages is replaced, so only this call's messages remain on
		/// the sender. Child and parent nodes must carry a Product.
		/// </summary>
		public void CheckForDisallowedProductConnection(
			Audit sender,
			string deviceCatalog,
			string incompatibleCatalog,
			string wiretype = "any")
		{
			List<ConnectionNode> deviceNodes = new List<ConnectionNode>();
			List<int> deviceProductIDs = new List<int>();

			GetNodesContainingCatalogPart(deviceCatalog, ref deviceNodes, ref deviceProductIDs);

			List<ConnectionNode> badDeviceNodes = new List<ConnectionNode>();
			List<int> badDeviceProductIDs = new List<int>();

			GetNodesContainingCatalogPart(incompatibleCatalog, ref badDeviceNodes, ref badDeviceProductIDs);

			sender.Messages = new List<AuditMessage>();
			// The wire type is matched on catalog, case-insensitively. If none matches, wiretypeid
			// is -1 and only nodes whose WireTypeID is -1 pass the wire test.
			Product wire = IXRARIX.Project.Project.Instance.ProductSchedule.GetAllWireTypes()
				.Where(x => x.Catalog.ToLower() == wiretype.ToLower())
				.FirstOrDefault();

			var wiretypeid = (wire != null) ? wire.ID : -1;

			foreach (ConnectionNode deviceNode in deviceNodes)
			{
				if (deviceNode.HasChildren)
				{
					foreach (ConnectionNode child in deviceNode.Children)
					{
						if (badDeviceProductIDs.Contains(child.Product.ProductID))
						{
							// The "any" test is an exact, case-sensitive string comparison; for a
							// child link, the child's WireTypeID is checked.
							if (wiretype == "any" || child.WireTypeID == wiretypeid)
							{
								AuditMessage audit = new AuditMessage(sender, IDs.GetNewID(),
									String.Format("{0} to {1}", deviceCatalog, incompatibleCatalog),
									deviceNode.DrawingID,
									new List<Entity>() { deviceNode.Product });

								audit.Description = String.Format("Cannot connect {0} to {1}", deviceCatalog, incompatibleCatalog);
								if (wiretype != "any")
									audit.Description += " with " + wiretype;
								audit.Type = AuditMessage.MessageType.Error;

								sender.Messages.Add(audit);
							}
						}
					}
				}
				if (deviceNode.Parent != null)
				{
					// For the parent link, the parent's WireTypeID is the one compared.
					if (badDeviceProductIDs.Contains(deviceNode.Parent.Product.ProductID))
					{
						if (wiretype == "any" || deviceNode.Parent.WireTypeID == wiretypeid)
						{
							AuditMessage audit = new AuditMessage(sender, IDs.GetNewID(),
								String.Format("{0} to {1}", deviceCatalog, incompatibleCatalog),
								deviceNode.DrawingID,
								new List<Entity>() { deviceNode.Product });

							audit.Description = String.Format("Cannot connect {0} to {1}", deviceCatalog, incompatibleCatalog);
							if (wiretype != "any")
								audit.Description += " with " + wiretype;
							audit.Type = AuditMessage.MessageType.Error;

							sender.Messages.Add(audit);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds start when the count coming in exceeds limit, then follows only children on the
		/// same wire type as start. count grows before each recursive call, so siblings add up in
		/// child order. With limit 2 and three children of size 1, they are visited with counts 1,
		/// 2 and 3, and only the third is added.
		/// </summary>
		private void GetNodesBeyondDepth(int limit, ConnectionNode start, ref List<ConnectionNode> beyondDepth, int count = 0)
		{
			if (count > limit)
			{
				beyondDepth.Add(start);
			}
			foreach (ConnectionNode child in start.Children)
			{
				if (child.WireTypeID == start.WireTypeID)
				{
					// A child without a product or connectivity properties counts as one device;
					// otherwise its NetworkSize is used.
					int size = 1;
					if(child.Product != null)
					{
						IXRARIX.BaseDesigner.Information.Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
						if (product != null)
						{
							ConnectivityProperties connectionproperties = product.GetProperty<ConnectivityProperties>();
							if (connectionproperties != null)
							{
								size = connectionproperties.NetworkSize;
							}
						}

					}
					count += size;
					GetNodesBeyondDepth(limit, child, ref beyondDepth, count);
				}
			}
		}

		/// <summary>
		/// HiddenEntities, the lookups and the feature flags are not touched here; only the
		/// results, IDs and node lists start again.
		/// </summary>
		private void Reset()
		{
			Messages.Clear();
			MessageGroups.Clear();
			IDs = new EntityManager.IDManager(1);
			SystemControllers = new List<ConnectionNode>();
			SystemBridges = new List<ConnectionNode>();
			ByDrawing.Clear();
			HiddenMessages.Clear();
		}

		/// <summary>
		/// A message is hidden when its Description is a key and every one of its entities, paired
		/// with the message's DrawingID, is in that key's set. With null or no entities this holds,
		/// so such a message is hidden. The input list is not changed; a new list is returned.
		/// </summary>
		private List<AuditMessage> RemoveIgnoredEntities(List<AuditMessage> msgs)
		{
			if (msgs != null && HiddenEntities != null)
			{
				List<AuditMessage> filteredMsgs = new List<AuditMessage>();
				// Traverse Messages
				foreach (AuditMessage msg in msgs)
				{
					var hide = false;
					if (HiddenEntities.ContainsKey(msg.Description))
					{
						if (HiddenEntities[msg.Description] != null)
						{
							bool hiddenEnts = true;
							//This 'if' is very important, we can't go uninitialized
							if (msg.Entities != null)
							{
								foreach (var ent in msg.Entities)
								{
									if (!HiddenEntities[msg.Description].Contains(new DrawingEntity(msg.DrawingID, ent.ID)))
									{
										hiddenEnts = false;
										break;
									}
								}
							}

							if (hiddenEnts)
							{
								hide = true;
								if (!HiddenMessages.Contains(msg))
								{
									HiddenMessages.Add(msg);
								}
							}

						}
						else
						{
							// if no entities are stored in a key, remove key to sync with HiddenMessages UI
							HiddenEntities.Remove(msg.Description);
						}
					}
					if (!hide)
					{
						filteredMsgs.Add(msg);
					}
				}
				return filteredMsgs;
			}
			else
				return msgs;
		}

		/// <summary>
		/// Keyed by description, so any other message with the same description whose entities are
		/// all hidden is hidden too. A message with an empty description is not recorded.
		/// </summary>
		public void HideAuditInstance(AuditMessage msg)
		{
			if (msg == null)
				return;
			if (!string.IsNullOrEmpty(msg.Description) && !HiddenEntities.ContainsKey(msg.Description))
				HiddenEntities[msg.Description] = new HashSet<DrawingEntity>();
			if (msg.Entities != null && !string.IsNullOrEmpty(msg.Description))
			{
				foreach (var ent in msg.Entities)
				{
					HiddenEntities[msg.Description].Add(new DrawingEntity(msg.DrawingID, ent.ID));
				}
			}
		}

		/// <summary>
		/// msg and its Description must be non-null, because a Dictionary lookup with a null key
		/// throws. The key is dropped once its set is empty.
		/// </summary>
		public void UnHideAuditInstance(AuditMessage msg)
		{
			if (HiddenEntities.ContainsKey(msg.Description))
			{
				if (msg.Entities != null)
				{
					foreach (var ent in msg.Entities)
					{
						HiddenEntities[msg.Description].RemoveWhere(x => x.DrawingID == msg.DrawingID && x.EntityID == ent.ID);
					}
				}
				if (HiddenEntities[msg.Description].Count == 0)
				{
					HiddenEntities.Remove(msg.Description);
				}
			}
		}

		public void UnHideAll()
		{
			HiddenEntities.Clear();
		}

		#region Audits

		/// <summary>
		/// Appends to Messages, to the MessageGroups entry for the drawing (ID -1 named "Project"
		/// when dwg is null), and to the "General" section in ByDrawing.
		/// </summary>
		public void AddToGroups(BaseDesignerData dwg, List<AuditMessage> msgs)
		{
			if (msgs != null && msgs.Count > 0)
			{
				Messages.AddRange(msgs);

				if (dwg == null)
				{
					AuditGroup existing = MessageGroups.Where(x => x.DrawingID == -1).FirstOrDefault();
					if (existing != null)
						existing.Messages.AddRange(msgs);
					else
						MessageGroups.Add(new AuditGroup("Project", -1, msgs));

					ResortMessages(msgs, "General");
					return;
				}
				AuditGroup existingAuditGroup = MessageGroups.Where(x => x.DrawingID == dwg.ID).FirstOrDefault();
				if (existingAuditGroup != null)
					existingAuditGroup.Messages.AddRange(msgs);
				else
				{
					existingAuditGroup = new AuditGroup(dwg.Name, dwg.ID, msgs);
					MessageGroups.Add(existingAuditGroup);
				}

				ResortMessages(msgs, "General");
			}
		}

		/// <summary>
		/// Depth-first across all wire types: true as soon as this node or any descendant has a
		/// time clock control product.
		/// </summary>
		public bool RunHasTimeOfDayControl(ConnectionNode node)
		{
			if (node == null)
				return false;

			Product product = node.Product == null ? null : IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
			if (product != null && product.IsTimeClockControl())
				return true;

			foreach (ConnectionNode child in node.Children)
			{
				if (RunHasTimeOfDayControl(child))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Hidden messages are filtered out first. The rest are appended under groupName for their
		/// drawing, and missing entries are created.
		/// </summary>
		public void ResortMessages(List<AuditMessage> msgs, string groupName)
		{
			msgs = RemoveIgnoredEntities(msgs);
			foreach (var messageGroup in msgs.GroupBy(x => x.DrawingID))
			{
				if (!ByDrawing.ContainsKey(messageGroup.Key))
					ByDrawing[messageGroup.Key] = new Dictionary<string, AuditGroup>();
				if (!ByDrawing[messageGroup.Key].ContainsKey(groupName))
					ByDrawing[messageGroup.Key][groupName] = new AuditGroup(groupName, new List<AuditMessage>());
				ByDrawing[messageGroup.Key][groupName].Messages.AddRange(messageGroup);
			}
		}

		/// <summary>
		/// Runs only when prodIDs is non-empty, bridges were found and nodes is non-null. A node is
		/// flagged when a bridge is among its ancestors or descendants. sender.Messages is replaced
		/// even when nothing is flagged.
		/// </summary>
		public void ForbiddenDeviceOnBridge(
			Audit sender,
			List<ConnectionNode> nodes,
			List<int> prodIDs,
			string warningText)
		{
			sender.Messages = new List<AuditMessage>();
			if (prodIDs != null && prodIDs.Count > 0 && SystemBridges != null && SystemBridges.Count > 0 && nodes != null)
			{
				foreach (ConnectionNode cn in nodes)
				{
					bool onBridge = false;
					// The || short-circuits, so bridgeDown is only walked when no ancestor is a
					// bridge.
					if (onBridge = bridgeUp(cn) || bridgeDown(cn))
					{
						AuditMessage audit =
							new AuditMessage(sender, IDs.GetNewID(), warningText + " on Bridge", cn.DrawingID, new List<Entity>() { cn.Product });
						audit.Description = "Cannot be on network";
						audit.Type = AuditMessage.MessageType.Error;
						AddForbiddenDeviceQuickFix(audit, cn);
						sender.Messages.Add(audit);
					}
				}
			}
		}

		/// <summary>
		/// Matches Control-type schedule products whose catalog contains catalogRoot, ignoring case
		/// ("abc" matches "XABC-1"), then collects the nodes of their inserts. Both lists are
		/// appended to, never cleared.
		/// </summary>
		public void GetNodesContainingCatalogPart(
			string catalogRoot,
			ref List<ConnectionNode> fcsnodes,
			ref List<int> frescoDefIDs)
		{
			foreach (Product fcs in IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Control))
			{
				if (fcs.Catalog != null && fcs.Catalog.ToLowerInvariant().Contains(catalogRoot.ToLower()))
				{
					frescoDefIDs.Add(fcs.ID);
				}
			}
			//generate a list of product inserts

			Dictionary<int, List<ProductInsert>> allProdInsertInFrescoDrawings = new Dictionary<int, List<ProductInsert>>();
			if (frescoDefIDs.Count > 0)
			{
				foreach (BaseDesignerData bdd in LayoutOrGroupSymbolInsertDrawDatas)
				{
					foreach (int defid in frescoDefIDs)
					{
						ProductInsert[] insts = bdd.EntMgr.GetProductsByProductID(defid);
						if (insts != null && insts.Length > 0)
						{
							if (allProdInsertInFrescoDrawings.ContainsKey(bdd.ID))
								allProdInsertInFrescoDrawings[bdd.ID].AddRange(insts);
							else
								allProdInsertInFrescoDrawings[bdd.ID] = insts.ToList();
						}
					}
				}
				foreach (int dkey in allProdInsertInFrescoDrawings.Keys)
				{
					if (DrawingProductLookup.ContainsKey(dkey))
					{
						foreach (ProductInsert inst in allProdInsertInFrescoDrawings[dkey])
						{
							if (DrawingProductLookup[dkey].ContainsKey(inst.ID))
							{
								fcsnodes.AddRange(DrawingProductLookup[dkey][inst.ID]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Assigned only during a pass where the manufacturer flag is set; otherwise it keeps the
		/// value from an earlier pass, or null.
		/// </summary>
		internal List<int> frescoDefIDs;

		/// <summary>
		/// Walks up the parent chain and stops at the first bridge found. List.Contains makes each
		/// step linear in the number of bridges.
		/// </summary>
		private bool bridgeUp(ConnectionNode start)
		{
			if (start.Parent != null)
			{
				if (SystemBridges.Contains(start.Parent))
				{
					return true;
				}
				return bridgeUp(start.Parent);
			}
			return false;
		}

		private bool bridgeDown(ConnectionNode start)
		{
			foreach (ConnectionNode child in start.Children)
			{
				if (SystemBridges.Contains(child))
					return true;
				if (bridgeDown(child))
					return true;
			}
			return false;
		}

		internal List<ConnectionNode> fcsnodes;

		/// <summary>
		/// This will give us the one with the highest priority(Info,Warning,Error) so we can use it for coloring in the DWG.
		/// </summary>
		public AuditMessage EntityHasAudit(int drawingID, int entityID)
		{
			if (Messages != null)
			{
				Messages = RemoveIgnoredEntities(Messages);
				foreach (AuditMessage msg in Messages.Where(x => x.DrawingID == drawingID).OrderByDescending(x => x.Type))
				{
					var ents = msg.Entities.Where(x => x.ID == entityID);
					if (ents != null && ents.Count() > 0)
					{
						return msg;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// This will give us all the audits for one product so we can color multiple mounting heights.
		/// </summary>
		/// <param name="drawingID">the drawing ID</param>
		/// <param name="entityID">the entity ID</param>
		/// <returns>List of found Audits.</returns>
		public List<AuditMessage> GetAllEntityAudits(int drawingID, int entityID)
		{
			if (Messages != null)
			{
				Messages = RemoveIgnoredEntities(Messages);
				return Messages.Where(x => x.DrawingID == drawingID)
					.Where(x => x.Entities.Any(y => y.ID == entityID)).ToList();
			}
			return null;
		}

		/// <summary>
		/// Grabs all the audits with the same description as the one provided
		/// </summary>
		/// <param name="drawingID">The DrawingID to filter to.</param>
		/// <param name="msg">The Msg which will be compaired.</param>
		/// <returns>A list of tha grouped messages.</returns>
		public List<AuditMessage> GetAllDrawingAuditsInSameGroup(int drawingID, AuditMessage msg)
		{
			if (ByDrawing.ContainsKey(drawingID))
			{
				foreach (var group in ByDrawing[drawingID])
				{
					if (group.Value.Messages.Contains(msg))
						return group.Value.Messages;
				}
			}
			return new List<AuditMessage>();
		}

		/// <summary>
		/// Used for Mounting Height Audits.
		/// </summary>
		/// <param name="drawingID"></param>
		/// <returns></returns>
		public List<AuditMessage> GetAllHeightAudits(int drawingID)
		{
			// Selects across all of Messages by AuditName containing "Height"; string.Contains is
			// case-sensitive here.
			List<AuditMessage> msgs = new List<AuditMessage>();
			if (Messages != null)
			{
				msgs.AddRange(Messages.Where(x => x.AuditName.Contains("Height")));
			}
			return msgs;
		}

		/// <summary>
		/// Uses the name of the Audit to get its metadata.
		/// </summary>
		/// <param name="name">The Audit name.</param>
		/// <returns>A metadata data type with the audits general settings.</returns>
		public IXRARIX.SharedData.Data.AuditMetaData GetAuditMetaData(string name)
		{
			return GetAuditMetaDatas().Where(x => x.Name == name).FirstOrDefault();
		}

		#endregion

		#region QuickFixes

		private void AddForbiddenDeviceQuickFix(AuditMessage msg, ConnectionNode node)
		{
			// A root node has no parent connection to erase, so it gets no quick fix.
			if (node.Parent != null)
				AuditQuickFix.AddEraseConnectionFixForNode(msg, node, node.Parent.Product, node.DrawingID);
		}
		/// <summary>
		/// The description equals the message text, and the warning is added to ByDrawing under
		/// "General" for drawingId, which defaults to -1.
		/// </summary>
		public void LogWarningAsAudit(Audit sender, string message, int drawingId = -1)
		{
			AuditMessage newMessage = new AuditMessage(sender, IDs.GetNewID(), message, drawingId, new List<Entity>());
			newMessage.Type = AuditMessage.MessageType.Warning;
			newMessage.Description = message;
			Messages.Add(newMessage);
			ResortMessages(new List<AuditMessage> { newMessage }, "General");
		}
		#endregion

		#region IgnoredAuditsProcessing
		/// <summary>
		/// A serialization failure is passed on to the caller instead of returning partial bytes.
		/// </summary>
		public byte[] ToByteArray()
		{
			// Serializes the HiddenEntities dictionary with ProtoBuf's default runtime model.
			var model = ProtoBuf.Meta.RuntimeTypeModel.Default;

			using (MemoryStream stream = new MemoryStream())
			{
				try
				{
					model.Serialize(stream, HiddenEntities);
				}
				catch (Exception)
				{
					throw;
				}
				return stream.ToArray();
			}
		}

		public void SerializeToFile(string path)
		{
			// Overwrites any existing file at path.
			File.WriteAllBytes(path, ToByteArray());
		}

		/// <summary>
		/// Stores the given dictionary by reference, so later hide and unhide calls change the
		/// caller's instance.
		/// </summary>
		public void SetHiddenEntities(Dictionary<string, HashSet<DrawingEntity>> fromSaveFile)
		{
			HiddenEntities = fromSaveFile;
		}
		#endregion
	}
}
