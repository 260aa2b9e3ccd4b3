/*
 * Builds and maintains a page schedule for one hub entity that lives in another drawing.
 * GenerateSchedule looks up the hub, its product and its group drawing, then sorts project
 * products into port, outlet-box and fixture sets. It walks the DC2DC wire connection tree from
 * each port to gather load, DALI counts, fixture names and emergency flags, and merges ports that
 * are wired to each other into one row. It lays those rows out as grid lines and text, followed by
 * two summary text blocks. Update turns the result into a block at Basepoint, or removes the page
 * item when GenerateSchedule returns null. _MinWidth is set during generation and limits
 * corner-drag resizing.
 */
#region using

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace IXRARIX.PrintPageDesigner.PageItems
{
	/// <summary>
	/// Page item that draws the schedule for one hub entity and supports width resizing by corner
	/// drag through GrabEditInterface.
	/// </summary>
	public class DCHubSchedule : BasePageItem, GrabEditInterface
	{
		#region Constructor

		/// <summary>
		/// The hub entity's DrawingID and EntityID are what GenerateSchedule, Equals and
		/// GetHashCode read, so DCHub must be set before any of them run.
		/// </summary>
		public DCHubSchedule(PageItemController controller, DrawingEntity dcHub)
			: base(controller)
		{
			DCHub = dcHub;
		}

		/// <summary>
		/// Leaves DCHub null until it is assigned.
		/// </summary>
		private DCHubSchedule() { }

		#endregion

		#region Public Properties

		/// <summary>
		/// Hidden from the property grid; GoToDesign exposes the same entity for navigation.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DisplayName("DC2DC Hub")]
		public DrawingEntity DCHub { get; set; }

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DisplayName("Text Height")]
		[System.ComponentModel.Category("DCHUB Schedule")]
		public float TextHeight
		{
			get
			{
				return _TextHeight;
			}
			set
			{
				// Zero or negative values are ignored and keep the previous height.
				if (value > 0)
				{
					_TextHeight = value;
					// Resets any dragged width: a height of 0.125 gives a width of 5. The next
					// GenerateSchedule still raises Width to at least _MinWidth.
					Width = 40.0f * _TextHeight;
				}
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DisplayName("Design")]
		[System.ComponentModel.Category("Navigation")]
		[System.ComponentModel.Description("Navigate to the corresponding DC2DC Hub")]
		public virtual DrawingEntity GoToDesign { get { return DCHub; } }

		#endregion

		#region Public Methods

		/// <summary>
		/// Rebuilds the block from scratch on every call. It removes the previous block,
		/// regenerates the entities and re-creates the block definition and instance.
		/// </summary>
		public override void Update()
		{
			// Base update runs before the old entities are removed.
			base.Update();

			// Records whether this item's entities were in the current command selection, so they
			// can be added back at the end once the new block exists.
			bool hasCommandEnts = RemoveSelectedCommandEnts();

			//remove existing drawing entities associated to this schedule
			if (DrawData != null)
			{
				// Takes the live instance position first, so a block that was moved keeps its
				// place after regeneration.
				if (BlockInstance != null)
				{
					Basepoint = BlockInstance.Basepoint;
				}
				// Removes the previous block definition and instance stored in DrawData.
				controller.data.EntMgr.RemoveEntities(DrawData);
			}

			//generate the schedule
			Entity[] result = GenerateSchedule();
			// Null means the hub, its drawings, its product, its port inserts or a consistent
			// outlet-box count could not be found. The item is then removed from the page instead
			// of being drawn empty.
			if (result == null)      //something went wrong
			{
				controller.RemovePageItem(this);
				return;
			}
			else
			{
				//create the block instance
				BlockDefinition newBlock = controller.data.EntMgr.CreateBlock(result, true);
				// Places the new instance at Basepoint, which step 75 has already refreshed.
				BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, newBlock);

				//remember the entities created
				DrawData = new Entity[] { newBlock, BlockInstance };

				//add the block instance to the undo and redo managers
				if (hasCommandEnts)
				{
					// Restores the selection membership that RemoveSelectedCommandEnts reported.
					AddToSelectedCommandEnts();
				}
			}
		}

		/// <summary>
		/// Replaces the schedule with loose entities. It removes this page item and explodes its
		/// block onto the default system layer at scale 1.0. Without a controller it returns an
		/// empty array and changes nothing.
		/// </summary>
		public Entity[] Explode()
		{
			List<Entity> result = new List<Entity>();

			if (controller == null)
			{
				return result.ToArray();
			}

			// DrawData is expected to hold the block definition and instance that Update stored.
			result = DrawData.ToList();

			// The page item is removed before the block parts are checked, so the item is gone
			// even when the empty array below is returned.
			controller.RemovePageItem(this);

			BlockDefinition def = null;
			BlockInsert inst = null;

			foreach (Entity ent in result)
			{
				if (ent is BlockDefinition)
				{
					def = (BlockDefinition)ent;
				}
				else if (ent is BlockInsert)
				{
					inst = (BlockInsert)ent;
				}
			}

			// Both the definition and the insert are needed to explode; if either is missing,
			// nothing is returned.
			if (inst == null || def == null)
			{
				return new Entity[0];
			}

			// The exploded entities are placed at the instance's current basepoint, so they stay
			// where the schedule was drawn.
			return controller.data.EntMgr.ExplodeBlockDefinition(def, inst, inst.Basepoint, false, controller.data.EntMgr.Layers.GetSystemLayerByType(BaseDesigner.EntityManager.LayerManager.SystemLayers.Default).ID, 1.0);
		}

		/// <summary>
		/// Two schedules are equal when they point at the same hub, compared by hub DrawingID and
		/// EntityID.
		/// </summary>
		public override bool Equals(object other)
		{
			DCHubSchedule o = other as DCHubSchedule;
			if (o != null)
			{
				return DCHub.DrawingID == o.DCHub.DrawingID && DCHub.EntityID == o.DCHub.EntityID;
			}

			return false;
		}

		public override int GetHashCode() { return DCHub.GetHashCode(); }

		/// <summary>
		/// Returns the schedule entities with the heading at the origin and the table growing in
		/// negative Y. It returns null on any missing lookup. It also sets _MinWidth and may raise
		/// Width as a side effect.
		/// </summary>
		public Entity[] GenerateSchedule()
		{
			List<Entity> result = new List<Entity>();

			//find the DD References

			Project.Project theProj = Project.Project.Instance;

            // The hub is resolved in its own drawing; any missing link in this chain returns null
            // so that Update drops the item.
            var ddData = theProj.GetDrawingData(DCHub.DrawingID);
			if (ddData == null)
			{
				return null;
			}

			if (ddData.EntMgr == null)
			{
				return null;
			}

			var ddEnts = ddData.EntMgr;
            var ddHub = ddEnts.GetEntity(DCHub.EntityID) as BaseDesigner.Drawing.ProductInsert;

			if (ddHub == null)
			{
				return null;
			}

            // The hub's product definition supplies the catalog text used for the heading and the
            // mounting, colour-temperature and voltage lines.
            var ddHubProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(ddHub.ProductID);

            if (ddHubProd == null)
            {
                return null;
            }

            // Drawing data of the hub's group insert; its products are searched below for port
            // inserts and outlet boxes.
            var dcData = Project.Project.Instance.SymGroupManager.GetDrawDataForGroupInsert(DCHub.DrawingID, DCHub.EntityID);

            if (dcData == null)
            {
    			return null;
            }

            if (dcData.EntMgr == null)
            {
    			return null;
            }

            // Room of the hub, used only for the Location line; it may be null.
            var ddRoom = ddData.EntMgr.GetProductRoom(ddHub);

			// Wire product for DC2DC connections. When it is null no wiring is explored, so each
			// port row shows empty load, DALI and fixture cells.
			BaseDesigner.Information.Product cateDcWire = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(BaseDesigner.Products.WireConnectionRule.ConnectionWire.DC2DC);

            // Lookup tables keyed by product ID, filled in one pass over the project product
            // schedule and consulted during the connection walk.
            var dcWatts = new HashSet<int>();
			var neios = new HashSet<int>();
			var ezph = new HashSet<int>();
			var fixts = new HashSet<int>();
			var fixtToName = new Dictionary<int, string>();
			var fixtToWattage = new Dictionary<int, double>();
			var fixtSCZ = new Dictionary<int, int>();
			var fixtToV = new Dictionary<int, double>();
			var fixtToEM = new HashSet<int>();

			foreach (var p in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
			{
				if (p.Type == BaseDesigner.Information.Product.ObjectType.Control)
				{
					// Hidden controls are classified by lowercase catalog. An exact "dd" marks a
					// port product. A "nio" prefix with " ezph" inside goes to ezph; any other
					// "nio" prefix marks an outlet box.
					if (p.Hidden)
					{
						string cat = p.Catalog.ToLowerInvariant();
						if (cat == "dd")
						{
							dcWatts.Add(p.ID);
						}
						else if (cat.StartsWith("nio"))
						{
							if (cat.Contains(" ezph"))
							{
								ezph.Add(p.ID);
							}
							else
							{
								neios.Add(p.ID);
							}
						}
					}
					else if (p.IsNPS80DALI())
					{
						fixtToWattage.Add(p.ID, 8.0);
					}
				}
                else if (p.Type == BaseDesigner.Information.Product.ObjectType.Luminaire)
				{
                    BaseDesigner.Products.LuminaireProperties l = p.GetProperty<BaseDesigner.Products.LuminaireProperties>();
                    BaseDesigner.Products.ConnectivityProperties c = p.GetProperty<BaseDesigner.Products.ConnectivityProperties>();

					if (l != null && c != null)
					{
						if (l.LuminaireEditorValues != null)
						{
							if (c.WireConnectionRules != null)
							{
                                // A luminaire counts as a fixture only when it has luminaire and
                                // connectivity properties, editor values, and a DC2DC wire rule.
                                if (c.WireConnectionRules.ContainsKey(BaseDesigner.Products.WireConnectionRule.ConnectionWire.DC2DC))
								{
                                    fixts.Add(p.ID);
                                    // Display name precedence is the label without line breaks,
                                    // then the catalog, then "Unnamed". Fixtures that share a name
                                    // are grouped into one quantity entry.
                                    if (!string.IsNullOrWhiteSpace(p.Label))
                                    {
                                        fixtToName[p.ID] = IXRARIX.Common.StringHelper.RemoveLineBreaks(p.Label);
                                    }
                                    else if (!string.IsNullOrWhiteSpace(p.Catalog))
                                    {
                                        fixtToName[p.ID] = p.Catalog;
                                    }
                                    else
                                    {
                                        fixtToName[p.ID] = "Unnamed";
                                    }
                                    fixtToV[p.ID] = p.Voltage;
                                    fixtToWattage[p.ID] = p.Wattage;
                                    fixtSCZ[p.ID] = c.DaliAddressCount;
                                    // A fixture is emergency when its "emergency" editor value
                                    // exists and is anything other than "none", compared
                                    // case-insensitively.
                                    if (l.LuminaireEditorValues.ContainsKey("emergency"))
                                    {
                                        if (l.LuminaireEditorValues["emergency"].ToLowerInvariant() != "none")
                                        {
                                            fixtToEM.Add(p.ID);
                                        }
                                    }
								}
							}
						}
					}
				}
			}

			// Without any port product type there are no ports to schedule.
			if (dcWatts.Count <= 0)
			{
				return null;
			}

			var dds = new Dictionary<int, BaseDesigner.Drawing.ProductInsert>();
			var outletBoxes = new Dictionary<int, BaseDesigner.Drawing.ProductInsert>();
			// Port inserts are keyed by the positive number parsed from their Name, and a later
			// insert with the same number replaces the earlier one. Outlet boxes are keyed by the
			// number before the hyphen in their SwitchZone attribute.
			foreach (var ins in dcData.EntMgr.GetAllProducts())
			{
				if (dcWatts.Contains(ins.ProductID))
				{
					int portNum = Common.StringHelper.IntFromDirtyString(ins.Name);
					if (portNum > 0)
					{
						dds[portNum] = ins;
					}
				}
				else if (neios.Contains(ins.ProductID))
				{
					if (ins.Attributes.ContainsKey("SwitchZone"))
					{
						int hyphIdx = ins.Attributes["SwitchZone"].Value.IndexOf('-');
						// A hyphen at index 0 or a missing hyphen leaves the box out.
						if (hyphIdx > 0)
						{
							int num = Common.StringHelper.IntFromDirtyString(ins.Attributes["SwitchZone"].Value.Substring(0, hyphIdx));
							if (num > 0)
							{
								outletBoxes.Add(num, ins);
							}
						}
					}
				}
			}

			if (dds.Count <= 0)
			{
				return null;
			}

			// With several outlet boxes, each box must account for exactly two ports: three boxes
			// need six ports, otherwise generation fails. With zero or one box, any port count is
			// accepted.
			if (outletBoxes.Count > 1)
			{
				if (outletBoxes.Count * 2 != dds.Count)
				{
					return null;
				}
			}

			var portToFixtNames = new Dictionary<int, HashSet<string>>();
			var portToLoad = new Dictionary<int, double>();
			var portToVolt = new Dictionary<int, double>();
			var portToDALI = new Dictionary<int, int>();
			var portToFixtQty = new Dictionary<int, Dictionary<string, int>>();
			var portToFixtIDs = new Dictionary<int, HashSet<string>>();
			var emPorts = new HashSet<int>();

			// Each set holds port numbers found wired to one another; such a set becomes one table
			// row. A port in no set gets its own row.
			var connectedPorts = new List<HashSet<int>>();
			if (cateDcWire != null)
			{
				foreach (int portNum in dds.Keys)
				{
					// A port that an earlier walk already placed in a set is not walked itself.
					// Its per-port totals are never created, and the group sums below skip it
					// through ContainsKey.
					if (connectedPorts.FirstOrDefault(p => p.Contains(portNum)) == null)
					{
						var dd = dds[portNum];
                        portToFixtNames.Add(portNum, new HashSet<string>());
                        portToLoad.Add(portNum, 0.0);
                        portToVolt.Add(portNum, 0.0);
                        portToDALI.Add(portNum, 0);
                        portToFixtQty.Add(portNum, new Dictionary<string, int>());

                        // The port's node on the DC2DC wire is walked twice: down through all
                        // descendants, then up through the parent chain. Both walks add into this
                        // port's totals.
                        var node = IXRARIX.Project.Project.Instance.Connections.FindProductNode(dd.ID, dcData.ID, cateDcWire.ID);
                        ExploreNode(node, portNum, true, ref dds, ref fixtToName, ref fixtToWattage, ref fixtSCZ, ref fixtToV, ref fixtToEM, ref fixts, ref portToFixtNames, ref portToLoad, ref portToVolt, ref portToDALI, ref portToFixtQty, ref emPorts, ref connectedPorts, ref portToFixtIDs);
						ExploreNode(node, portNum, false, ref dds, ref fixtToName, ref fixtToWattage, ref fixtSCZ, ref fixtToV, ref fixtToEM, ref fixts, ref portToFixtNames, ref portToLoad, ref portToVolt, ref portToDALI, ref portToFixtQty, ref emPorts, ref connectedPorts, ref portToFixtIDs);
					}
				}
			}

			// Cells are table[column][row], with columns 1 to 6 and rows from 1. The row after the
			// last port row holds the totals.
			var table = new Dictionary<int, Dictionary<int, string>>();
			int nIOCol = 1, portCol = 2, normEMCol = 3, fixtsCol = 4, loadCol = 5, daliCol = 6;
			double totalLoad = 0.0;
			double totalDali = 0.0;
			for (int i = 1; i <= 6; i++)
			{
				table.Add(i, new Dictionary<int, string>());
			}

            var portsExplored = new HashSet<int>();
			int rowNum = 1;
			// Rows are produced only for port numbers 1 up to the number of ports found, in
			// ascending order, skipping ports already shown in a group row.
			for (int num = 1; num <= dds.Count; num++)
			{
				if (!portsExplored.Contains(num) && dds.ContainsKey(num))
				{
                    var hs = connectedPorts.FirstOrDefault(p => p.Contains(num));
                    if (hs != null)
                    {
                        foreach (int portNum in hs)
                        {
                            portsExplored.Add(portNum);
                        }

						var relatedOutlets = new HashSet<int>();
						// One box serves every row. With several boxes, box n serves ports n and
						// n+1, so box 3 relates to a group containing port 3 or port 4.
						if (outletBoxes.Count == 1)
						{
							relatedOutlets.Add(outletBoxes.Keys.First());
						}
						else
						{
							foreach (int outletNum in outletBoxes.Keys)
							{
								if (hs.Contains(outletNum) || hs.Contains(outletNum + 1))
								{
									relatedOutlets.Add(outletNum);
								}
							}
						}

						if (relatedOutlets.Count == 0)
						{
							table[nIOCol][rowNum] = "";
						}
						else if (relatedOutlets.Count == 1)
						{
							// A group related to exactly one box shows the fixed text "nIO1".
							table[nIOCol][rowNum] = "nIO1";
						}
						else
						{
                            var ports = new HashSet<int>();
                            foreach (int outletPortNum in relatedOutlets)
                            {
                                //calculate which output port of the Outlet Box was used
                                //that the DC 2 DC Wire connected to
                                int nIONum = Common.StringHelper.IntFromDirtyString(outletBoxes[outletPortNum].Name);
                                ports.Add(nIONum);
                            }

                            // Box numbers come from the box names and are sorted, so names giving
                            // 2 and 1 produce "nIO1, 2".
                            var ports2 = ports.OrderBy(n => n).ToArray();
                            var ports3 = "nIO";
                            for (int i = 0; i < ports2.Length; i++)
                            {
                                if (i != 0)
                                {
                                    ports3 += ", " + ports2[i].ToString();
                                }
                                else
                                {
                                    ports3 += ports2[i].ToString();
                                }
                            }

							table[nIOCol][rowNum] = ports3;
						}

						// The group's ports are listed ascending: the set {4, 3} shows as "3, 4".
						var ints = hs.OrderBy(n => n).ToArray();
						string ports4 = "";
						for (int i = 0; i < ints.Length; i++)
						{
							if (i != 0)
							{
								ports4 += ", " + ints[i].ToString();
							}
							else
							{
								ports4 += ints[i].ToString();
							}
						}

						table[portCol][rowNum] = ports4;

						//compile the combined fixture lists
						var qtysSum = new Dictionary<string, int>();
                        var names = new HashSet<string>();
                        double wattSum = 0;
                        int daliSum = 0;
                        foreach (int portNum in hs)
                        {
                            if (portToFixtQty.ContainsKey(portNum))
                            {
                                foreach (var prodName in portToFixtQty[portNum].Keys)
                                {
                                    if (!qtysSum.ContainsKey(prodName))
                                    {
                                        qtysSum[prodName] = portToFixtQty[portNum][prodName];
                                    }
                                    else
                                    {
                                        qtysSum[prodName] = qtysSum[prodName] + portToFixtQty[portNum][prodName];
                                    }
                                }
                            }

                            if (portToFixtNames.ContainsKey(portNum))
                            {
                                foreach (var fixtName in portToFixtNames[portNum])
                                {
                                    names.Add(fixtName);
                                }
                            }

                            if (portToLoad.ContainsKey(portNum))
                            {
                                wattSum += portToLoad[portNum];
                            }

							if (portToDALI.ContainsKey(portNum))
							{
								daliSum += portToDALI[portNum];
							}
                        }

						//determine if have EM fixtures
						bool hasEM = false;
						// The whole row is EM when any port in the group reached an emergency
						// fixture.
						foreach (int portNum in hs)
						{
							if (emPorts.Contains(portNum))
							{
								hasEM = true;
								break;
							}
						}

						table[normEMCol][rowNum] = hasEM ? "EM" : "Normal";

						var sortedNames = qtysSum.Keys.ToList();
						sortedNames.Sort();
						string fixts2 = "";
						// When the hub drawing shows product IDs, the fixture cell lists display
						// IDs instead of quantities. It falls back to quantities if no IDs were
						// collected.
						if (ddData.EntMgr.ShowPID)
						{
							foreach (int portNum in hs)
							{
								if (portToFixtIDs.ContainsKey(portNum))
								{
									foreach (string fixtID in portToFixtIDs[portNum])
									{
										if (fixts2 != "")
										{
											fixts2 += ", " + fixtID;
										}
										else
										{
											fixts2 = fixtID;
										}
									}
								}
							}
						}
						if (fixts2 == "")
						{
							for (int i = 0; i < sortedNames.Count; i++)
							{
								if (i != 0)
								{
									// Quantity text is sorted by name and formatted like "x2 A, x1
									// B".
									fixts2 += $", x{qtysSum[sortedNames[i]]} {sortedNames[i]}";
								}
								else
								{
									fixts2 += $"x{qtysSum[sortedNames[i]]} {sortedNames[i]}";
								}
							}
						}

						table[fixtsCol][rowNum] = fixts2;

						double load = wattSum;
						// Load is written in the default double format and added to the table
						// total.
						table[loadCol][rowNum] = load.ToString();
						totalLoad += wattSum;

						table[daliCol][rowNum] = daliSum.ToString();
						totalDali += daliSum;
					}
					else
					{
						// Single port that is in no group; it only gets values if it was walked.
						portsExplored.Add(num);

						if (outletBoxes.Count == 0)
						{
							table[nIOCol][rowNum] = "";
						}
						else if (outletBoxes.Count == 1)
						{
							table[nIOCol][rowNum] = "nIO1";
						}
						else
						{
							// Finds the box covering this port, keyed num or num-1, so port 4 maps
							// to box 3 or box 4. The label then uses the number parsed from that
							// box's name.
							var oldNum = outletBoxes.Keys.FirstOrDefault(n => n == num || (n + 1) == num);
                            int nIONum = Common.StringHelper.IntFromDirtyString(outletBoxes[oldNum].Name);
							//calculate which output port of the Outlet Box was used
							//that the DC 2 DC Wire connected to
							table[nIOCol][rowNum] = $"nIO{nIONum}";
						}

						table[portCol][rowNum] = num.ToString();

						table[normEMCol][rowNum] = emPorts.Contains(num) ? "EM" : "Normal";

						string fixts2 = "";
						if (ddData.EntMgr.ShowPID)
						{
							if (portToFixtIDs.ContainsKey(num))
							{
								foreach (string fixtID in portToFixtIDs[num])
								{
									if (fixts2 != "")
									{
										fixts2 += ", " + fixtID;
									}
									else
									{
										fixts2 = fixtID;
									}
								}
							}
						}

						// Quantities exist only for ports that were walked.
						if (fixts2 == "" && portToFixtQty.ContainsKey(num))
						{
							var sortedNames = portToFixtQty[num].Keys.ToList();
							sortedNames.Sort();
							for (int i = 0; i < sortedNames.Count; i++)
							{
								if (i != 0)
								{
									fixts2 += $", x{portToFixtQty[num][sortedNames[i]]} {sortedNames[i]}";
								}
								else
								{
									fixts2 += $"x{portToFixtQty[num][sortedNames[i]]} {sortedNames[i]}";
								}
							}
						}

						table[fixtsCol][rowNum] = fixts2;

						// An unwalked port shows blank load and DALI cells and adds nothing to the
						// totals.
						string load = "";
						if (portToLoad.ContainsKey(num))
						{
							load = portToLoad[num].ToString();
							totalLoad += portToLoad[num];
						}

						table[loadCol][rowNum] = load;

						string dali = "";
						if (portToDALI.ContainsKey(num))
						{
							dali = portToDALI[num].ToString();
							totalDali += portToDALI[num];
						}

						table[daliCol][rowNum] = dali;
					}

					rowNum++;
				}
			}

			// Totals row: only the first, load and DALI columns carry text.
			table[nIOCol][rowNum] = "Total:";
			table[portCol][rowNum] = "";
			table[normEMCol][rowNum] = "";
			table[fixtsCol][rowNum] = "";
			table[loadCol][rowNum] = totalLoad.ToString();
			table[daliCol][rowNum] = totalDali.ToString();

			//determine the heading text
			string headText;
			// Heading is "hub name - catalog", or whichever of the two is present, or "DCHUB" when
			// both are blank.
			if (!string.IsNullOrWhiteSpace(ddHub.Name))
			{
				if (!string.IsNullOrWhiteSpace(ddHubProd.Catalog))
				{
                    headText = IXRARIX.Common.StringHelper.RemoveLineBreaks($"{ddHub.Name} - {ddHubProd.Catalog}");
                }
				else
				{
					headText = IXRARIX.Common.StringHelper.RemoveLineBreaks(ddHub.Name);
				}
			}
			else if (!string.IsNullOrWhiteSpace(ddHubProd.Catalog))
			{
				headText = IXRARIX.Common.StringHelper.RemoveLineBreaks(ddHubProd.Catalog);
			}
			else
			{
				headText = "DCHUB";
			}

			var headings = new Dictionary<int, string>();
			headings[nIOCol] = "nIO";
			headings[portCol] = "Port";
			headings[normEMCol] = "Norm/EM";
			headings[fixtsCol] = "Fixtures";
			headings[loadCol] = "Load (W)";
			headings[daliCol] = "Dali Addresses";

			// Each column is as wide as its widest heading or cell text. Their sum, or the heading
			// width if larger, becomes _MinWidth.
			var columnWidths = new Dictionary<int, double>();
			_MinWidth = 0.0;
			foreach (int colNum in table.Keys)
			{
                HashSet<string> colContent = new HashSet<string>();
                colContent.Add(headings[colNum]);
				foreach (int rNum in table[colNum].Keys)
				{
                    colContent.Add(table[colNum][rNum]);
				}

                columnWidths[colNum] = DetermineColumnWidth(colContent);
                _MinWidth += columnWidths[colNum];
			}

			//determine the width of the heading text
            double minHeadingWidth = DetermineColumnWidth(new string[] { headText });
            double origMinWidth = _MinWidth;
			if (minHeadingWidth > _MinWidth)
			{
				_MinWidth = minHeadingWidth;
			}

			if (Width < _MinWidth)
			{
				Width = _MinWidth;
			}

			// Spare width is spread evenly across the columns: columns summing to 10 with Width 16
			// get 1 extra each across six columns.
			if (origMinWidth < Width)
			{
				//make the width of the schedule match the set width
				var extra = (Width - origMinWidth) / columnWidths.Count;
				foreach (int colNum in columnWidths.Keys.ToArray())
				{
					columnWidths[colNum] = columnWidths[colNum] + extra;
				}
			}

			//create the entities of the table
			Text drawText = controller.data.EntMgr.CreateText(new Vector3(0, TextHeight * 0.5, 0), IXRARIX.Common.StringHelper.RemoveLineBreaks(headText));
			drawText.HorizontalAlignment = Text.HAlign.Left;
			drawText.VerticalAlignment = Text.VAlign.Bottom;
			drawText.Font = new System.Drawing.Font("Arial", TextHeight);
			result.Add(drawText);

			// With the default 0.125 height, rows are 0.1875 tall, and gap centres text halfway
			// down a row.
			double rowHeight = TextHeight * 1.5;
			double gap = rowHeight / 2.0;
			double x = 0;
			double y = 0;

			// Because x is still 0, this is the left edge of the heading row.
			result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(0, 0, 0), new Vector3(x, -rowHeight, 0) }, lineColor));

			// Headings are drawn in column order 1 to 6, each with top, bottom and right borders
			// and centred text.
			foreach (int colNum in headings.Keys)
			{
				var textX = columnWidths[colNum] / 2.0;

				result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x, y, 0), new Vector3(x + columnWidths[colNum], y, 0) }, lineColor));
				result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x, y - rowHeight, 0), new Vector3(x + columnWidths[colNum], y - rowHeight, 0) }, lineColor));
				result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x + columnWidths[colNum], y, 0), new Vector3(x + columnWidths[colNum], y - rowHeight, 0) }, lineColor));

				drawText = controller.data.EntMgr.CreateText(new Vector3(x + textX, y - gap, 0), headings[colNum]);
				drawText.HorizontalAlignment = Text.HAlign.Center;
				drawText.VerticalAlignment = Text.VAlign.Center;
				drawText.Font = new System.Drawing.Font("Arial", TextHeight);
				result.Add(drawText);

				x += columnWidths[colNum];
			}

			x = 0;
			y = -rowHeight;

			// In the first column, consecutive rows with the same nIO text merge into one tall
			// cell: three rows of "nIO1" become one cell three rows high.
			int rowCount = table[nIOCol].Count;
			for (int rNum = 1; rNum <= rowCount; rNum++)
			{
				double totalRowHeight = rowHeight;

				var val = table[nIOCol][rNum];

				while (rNum < rowCount && table[nIOCol][rNum + 1] == val)
				{
					rNum++;
					totalRowHeight += rowHeight;
				}

				result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x, y - totalRowHeight, 0), new Vector3(x + columnWidths[nIOCol], y - totalRowHeight, 0) }, lineColor));
				result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x, y, 0), new Vector3(x, y - totalRowHeight, 0) }, lineColor));

				// The totals row gets no right border here, so "Total:" runs into the next cells.
				if (rNum != rowCount)
				{
					result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x + columnWidths[nIOCol], y, 0), new Vector3(x + columnWidths[nIOCol], y - totalRowHeight, 0) }, lineColor));
				}

				drawText = controller.data.EntMgr.CreateText(new Vector3(x + columnWidths[nIOCol] / 2.0, y - totalRowHeight / 2.0, 0), val);
				drawText.HorizontalAlignment = Text.HAlign.Center;
				drawText.VerticalAlignment = Text.VAlign.Center;
				drawText.Font = new System.Drawing.Font("Arial", TextHeight);
				result.Add(drawText);

				y -= totalRowHeight;
			}

			// Remaining columns are drawn cell by cell starting right of the first column, with no
			// merging.
			x = columnWidths[nIOCol];
			y = -rowHeight;
			int colCount = table.Count;
			for (int rNum = 1; rNum <= rowCount; rNum++)
			{
				for (int colNum = 2; colNum <= colCount; colNum++)
				{
					result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x, y - rowHeight, 0), new Vector3(x + columnWidths[colNum], y - rowHeight, 0) }, lineColor));
					// In the totals row, only the fixtures, load and DALI cells get a right
					// border, leaving the label area open.
					if (rNum != rowCount || colNum == loadCol || colNum == daliCol || colNum == fixtsCol)
					{
						result.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(x + columnWidths[colNum], y, 0), new Vector3(x + columnWidths[colNum], y - rowHeight, 0) }, lineColor));
					}

					drawText = controller.data.EntMgr.CreateText(new Vector3(x + columnWidths[colNum] / 2.0, y - rowHeight / 2.0, 0), table[colNum][rNum]);
					drawText.HorizontalAlignment = Text.HAlign.Center;
					drawText.VerticalAlignment = Text.VAlign.Center;
					drawText.Font = new System.Drawing.Font("Arial", TextHeight);
					result.Add(drawText);

					x += columnWidths[colNum];
				}

				x = columnWidths[nIOCol];
				y -= rowHeight;
			}

			//create the output lines
			var name = (ddHubProd.Catalog ?? "").ToLowerInvariant();
			var location = ddRoom == null ? "" : ddRoom.Label;
			string normSupply = "";
			if (ddHub.Attributes.ContainsKey("NormalSupplyCircuit"))
			{
				normSupply = ddHub.Attributes["NormalSupplyCircuit"].Value;
			}

			string emSupply = "";
			if (ddHub.Attributes.ContainsKey("EMSupplyCircuit"))
			{
				emSupply = ddHub.Attributes["EMSupplyCircuit"].Value;
			}

			string outputV = "";
			if (ddHub.Attributes.ContainsKey("OutputVoltage"))
			{
				outputV = ddHub.Attributes["OutputVoltage"].Value;
			}

			string hubMounting;
			// Checks run in order, so a catalog containing both "srf pln" and "grd pln" is Surface
			// Plenum. The fallback is plain Surface.
			if (name.Contains("srf pln"))
			{
				hubMounting = "Surface Plenum";
			}
			else if (name.Contains("grd pln"))
			{
				hubMounting = "T-Grid Plenum";
			}
			else if (name.Contains("srf rec"))
			{
				hubMounting = "Surface Recessed";
			}
			else
			{
				hubMounting = "Surface";
			}

			string hubColorTemp = name.Contains("zcct") ? "TUWH" : "Static";
			string voltageIn;
			// The leading space matters: " 120" must follow other text. Anything else is treated
			// as 277 VAC.
			if (name.Contains(" 120"))
			{
				voltageIn = "120 VAC (80W per port)";
			}
			else
			{
				voltageIn = "277 VAC (90W per port)";
			}

			string nIOConfig;
			if (outletBoxes.Count == 0)
			{
				nIOConfig = "No nIOs";
			}
			else if (outletBoxes.Count == 1)
			{
				nIOConfig = "nIO per Hub";
			}
			else
			{
				nIOConfig = "nIO per PS";
			}

            // Minimum input is 125% of total load rounded up: 73 W becomes 91.25 and then 92.
            double minSizeWatts = Math.Ceiling(totalLoad * 1.25);

            var outline1 = $"Location:   {location}\r\n" +
                $"Normal Supply Circuit:   {normSupply}\r\n" +
                $"EM Supply Circuit:   {emSupply}\r\n" +
                $"Mounting:   {hubMounting}\r\n" +
                $"Minimum Hub Input Power:   {minSizeWatts} VA";

            // The leading line break starts the second block one line lower than the first block.
            var outline2 = $"\r\nVoltage Input:   {voltageIn}\r\n" +
				$"Voltage Output:   {outputV}\r\n" +
				$"nIO Config:   {nIOConfig}\r\n" +
				$"Color Temp:   {hubColorTemp}";

            // The summary blocks go one row below the last table row, top-aligned, and the second
            // is offset by the first block's width plus one text height.
            x = 0;
			y -= rowHeight;
            drawText = controller.data.EntMgr.CreateText(new Vector3(x, y, 0), outline1);
            drawText.HorizontalAlignment = Text.HAlign.Left;
            drawText.VerticalAlignment = Text.VAlign.Top;
            drawText.Font = new System.Drawing.Font("Arial", TextHeight);
            result.Add(drawText);

            x += Project.Project.Instance.TextBoundsHelper.GetTextBounds(drawText).Width + TextHeight;

            drawText = controller.data.EntMgr.CreateText(new Vector3(x, y, 0), outline2);
			drawText.HorizontalAlignment = Text.HAlign.Left;
			drawText.VerticalAlignment = Text.VAlign.Top;
			drawText.Font = new System.Drawing.Font("Arial", TextHeight);
            result.Add(drawText);

			// _MinWidth also covers the summary text, so dragging cannot make the item narrower
			// than it. Width was already settled above and is not raised here.
			var tempTextWidth = x + Project.Project.Instance.TextBoundsHelper.GetTextBounds(drawText).Width;
			if (tempTextWidth > this._MinWidth)
			{
				this._MinWidth = tempTextWidth;
			}

            // Created entities are taken back out of the entity manager, so they exist only in the
            // returned array that Update passes to CreateBlock.
            controller.data.EntMgr.RemoveEntities(result);

            return result.ToArray();
		}

		/// <summary>
		/// Measures each string with a temporary Text in Arial at TextHeight and adds one
		/// TextHeight of padding. The result is never below 5 × TextHeight, which is 0.625 at the
		/// default height.
		/// </summary>
		private double DetermineColumnWidth(IEnumerable<string> values)
		{
			BaseDesigner.Drawing.Text t = new BaseDesigner.Drawing.Text(-1);
			t.Font = new System.Drawing.Font("Arial", TextHeight);
			t.Width = 0;
			double result = TextHeight * 5;
			foreach (string s in values)
			{
				t.Content = s;
				double w = Project.Project.Instance.TextBoundsHelper.GetTextBounds(t).Width + TextHeight;
				if (w > result)
				{
					result = w;
				}
			}

			return result;
		}

		/// <summary>
		/// Recursive walk of the connection tree. The caller's tables arrive here under different
		/// names: room labels go into the per-port name set, and quantities into the per-port
		/// fixture-quantity map. A null node or missing drawing data ends the branch.
		/// </summary>
		private void ExploreNode(BaseDesigner.Information.ConnectionNode node, int portNum, bool goingDown,
			ref Dictionary<int, BaseDesigner.Drawing.ProductInsert> dds, ref Dictionary<int, string> fixtNames,
			ref Dictionary<int, double> wattagePerProd, ref Dictionary<int, int> fixtDalis, ref Dictionary<int, double> fixtVolts,
			ref HashSet<int> emFixts, ref HashSet<int> fixtProdIDs, ref Dictionary<int, HashSet<string>> portRooms,
            ref Dictionary<int, double> portLoad, ref Dictionary<int, double> portVoltage, ref Dictionary<int, int> portDalis,
            ref Dictionary<int, Dictionary<string, int>> portFixtQty, ref HashSet<int> emPorts, ref List<HashSet<int>> connectedPorts,
            ref Dictionary<int, HashSet<string>> portFixtIDs)
		{
            if (node != null)
            {
                var inst = IXRARIX.Project.Project.Instance.GetDrawingData(node.DrawingID);
                if (inst == null)
                {
                    return;
                }
                if (inst.EntMgr == null)
                {
                    return;
                }

                // Load counts for any product with a wattage entry, which includes fixtures and
                // the 8 W controls.
                if (wattagePerProd.ContainsKey(node.Product.ProductID))
                {
                    portLoad[portNum] = portLoad[portNum] + wattagePerProd[node.Product.ProductID];
                }

                // Rooms, quantities, IDs, voltage, DALI and emergency flags are collected only for
                // fixtures.
                if (fixtProdIDs.Contains(node.Product.ProductID))
                {
                    var room = inst.EntMgr.GetProductRoom(node.Product);
                    if (room != null)
                    {
                        //ensure this is not a DD, which can technically "contain" a room, although we don't want to include this
                        bool isDD = dds.Values.FirstOrDefault(x => x.ID == node.Product.ID) != null;
                        if (!isDD && !string.IsNullOrWhiteSpace(room.Label))
                        {
                            portRooms[portNum].Add(room.Label);
                        }
                    }

                    if (fixtNames.ContainsKey(node.Product.ProductID))
                    {
                        if (!portFixtQty[portNum].ContainsKey(fixtNames[node.Product.ProductID]))
                        {
                            portFixtQty[portNum].Add(fixtNames[node.Product.ProductID], 1);
                        }
                        else
                        {
                            portFixtQty[portNum][fixtNames[node.Product.ProductID]] = portFixtQty[portNum][fixtNames[node.Product.ProductID]] + 1;
                        }
                    }

                    // Display IDs depend on the ShowPID setting of the node's own drawing, while
                    // the caller checks the hub drawing's setting before showing them.
                    if (inst.EntMgr.ShowPID)
                    {
                        if (!portFixtIDs.ContainsKey(portNum))
                        {
                            portFixtIDs.Add(portNum, new HashSet<string>());
                        }
                        portFixtIDs[portNum].Add(IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(node.DrawingID, node.Product.ID));
                    }

                    if (fixtVolts.ContainsKey(node.Product.ProductID))
                    {
                        portVoltage[portNum] = portVoltage[portNum] + fixtVolts[node.Product.ProductID];
                    }

                    if (fixtDalis.ContainsKey(node.Product.ProductID))
                    {
                        portDalis[portNum] = portDalis[portNum] + fixtDalis[node.Product.ProductID];
                    }

                    if (emFixts.Contains(node.Product.ProductID))
                    {
                        emPorts.Add(portNum);
                    }
                }

                // If the node is another port's insert, the two ports are joined.
                int connectedPortNum = -1;
                foreach (int num in dds.Keys)
                {
                    if (num != portNum)
                    {
                        if (dds[num].ID == node.Product.ID)
                        {
                            connectedPortNum = num;
                            break;
                        }
                    }
                }

                // If neither port is in a set, a new set is made. If one is, the other joins it.
                // If both are in different sets, those sets merge. Reaching port 2 from port 1
                // gives {1, 2}; then reaching 2 from 3 gives {1, 2, 3}.
                if (connectedPortNum > 0)
                {
                    var portHS = connectedPorts.FirstOrDefault(x => x.Contains(portNum));
                    var connPortHS = connectedPorts.FirstOrDefault(x => x.Contains(connectedPortNum));
                    if (portHS != null)
                    {
                        if (connPortHS != null)
                        {
                            connectedPorts.Remove(connPortHS);
                            foreach (int num in connPortHS)
                            {
                                portHS.Add(num);
                            }
                        }
                        else
                        {
                            portHS.Add(connectedPortNum);
                        }
                    }
                    else
                    {
                        if (connPortHS != null)
                        {
                            connPortHS.Add(portNum);
                        }
                        else
                        {
                            portHS = new HashSet<int>() { portNum, connectedPortNum };
                            connectedPorts.Add(portHS);
                        }
                    }
                }

                // Walking down visits every child recursively; walking up follows only the parent
                // chain.
                if (goingDown)
                {
                    foreach (var node2 in node.Children)
                    {
                        ExploreNode(node2, portNum, goingDown, ref dds, ref fixtNames, ref wattagePerProd,
                            ref fixtDalis, ref fixtVolts, ref emFixts, ref fixtProdIDs, ref portRooms, ref portLoad,
                            ref portVoltage, ref portDalis, ref portFixtQty, ref emPorts, ref connectedPorts, ref portFixtIDs);
                    }
                }
                else
                {
                    ExploreNode(node.Parent, portNum, goingDown, ref dds, ref fixtNames, ref wattagePerProd, ref fixtDalis,
                        ref fixtVolts, ref emFixts, ref fixtProdIDs, ref portRooms, ref portLoad, ref portVoltage, ref portDalis,
                        ref portFixtQty, ref emPorts, ref connectedPorts, ref portFixtIDs);
                }
            }
		}

		#endregion

		#region GrabEditInterface

		/// <summary>
		/// Resizes from a dragged corner and returns whether Width changed. Corners 0 and 3 are
		/// treated as the left side.
		/// </summary>
		public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
		{
			Vector3 selected = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);

			bool left = (command.selectedCorner == 0 || command.selectedCorner == 3);
			double requestWidth = 0.0;
			double requestXUpdate = X;
			// origWidth is the offset between Width and the span from corner 0 to corner 1, so the
			// new width keeps that offset.
			double origWidth = Width - (command.Corners[1].X - command.Corners[0].X);
			if (left)
			{
				// Left drag keeps the right edge fixed and moves X to the pointer: corners at 0
				// and 10 with offset 0 and pointer at 2 give width 8.
				requestWidth = command.Corners[1].X + origWidth - selected.X;
				requestXUpdate = selected.X;
			}
			else
			{
				requestWidth = (selected.X + origWidth - command.Corners[0].X);
			}

			if (requestWidth < MinWidth())
			{
				if (left)
				{
					// When clamped, the left edge moves to keep the right edge fixed at exactly
					// MinWidth from it.
					requestXUpdate = command.Corners[1].X + origWidth - MinWidth();
				}

				requestWidth = MinWidth();
			}

			if (requestWidth != Width)
			{
				Width = requestWidth;

				if (left)
				{
					double xDiff = requestXUpdate - X;
					X = requestXUpdate;
					if (BlockInstance != null)
					{
						// The drawn block shifts by the same X change, so it follows the edge
						// before the next regeneration.
						BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + xDiff, BlockInstance.Basepoint.Y, BlockInstance.Basepoint.Z);
					}
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Value from the most recent GenerateSchedule; it is 0 before the first one.
		/// </summary>
		public double MinWidth()
		{
			return _MinWidth;
		}

		/// <summary>
		/// Quick updates do a full regeneration, since this item keeps no cheaper path.
		/// </summary>
		public void QuickUpdate()
		{
			Update();
		}

		#endregion

		#region Private Data Members

		/// <summary>
		/// Set only during GenerateSchedule; it limits dragging and raises Width.
		/// </summary>
		private double _MinWidth;
		/// <summary>
		/// The default does not set Width; only the TextHeight setter ties the two together.
		/// </summary>
		private float _TextHeight = 0.125f;
		/// <summary>
		/// Colour of every grid line in the table.
		/// </summary>
		private System.Drawing.Color lineColor = System.Drawing.Color.DarkGray;

		#endregion

	}
}
