/*
 * Rebuilds the dropdown contents of a layout designer's ribbon buttons from the current project
 * state. Each public method looks up its buttons in designer.cmdBtnLookup by a command key, clears
 * their sub items and refills them with entries that share designer.designerCommand1.
 * CommandParameter and Tag on each entry tell that shared command which action and which target to
 * use. Data is read from the Project.Project.Instance singleton: drawings and their inserts, the
 * product schedule, keynotes, typicals, switch plates and units. The symbol-scale item lists are
 * stored on the designer, so InitializeSymbolScaleDropdown must fill them before
 * UpdateSymbolScaleDropdown can swap the imperial and metric entries.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.KeyNoteManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static IXRARIX.Project.ProductManager;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
	/// <summary>
	/// Holds only static methods and no fields, so every piece of state it reads or writes lives on
	/// the designer, its buttons or the project singleton.
	/// </summary>
	public class ToolBarUI
	{
		#region Bridge And Connectivity
		/// <summary>
		/// Scans every layout or symbol-group drawing for inserts that can have multiple children,
		/// then rebuilds each "ConnectBridge" button from them. It also enables
		/// "ConnectProductCrossDesigner" buttons only when more than one drawing was scanned.
		/// </summary>
		public static void UpdateRibbonBar(LayoutDesigner designer)
		{
			// Header template for each drawing's group of entries. ShortBridgeListDropDown clones
			// it once per drawing and sets the text. Apart from the text, it matches the style
			// from DefineLabelStyle.
			LabelItem format = new LabelItem();
			format.Text = "Connect To Bridge";
			format.BackColor = Color.FromArgb(221, 223, 238);
			format.ForeColor = Color.FromArgb(0, 21, 110);
			format.BorderType = eBorderType.SingleLine;
			format.BorderSide = eBorderSide.Bottom;
			format.Width = 175;

			int count = 0;
			// Every scanned drawing gets a key even when its list is empty, so
			// instances.Keys.Count counts drawings while count totals the inserts across all of
			// them.
			Dictionary<BaseDesignerData, List<ProductInsert>> instances = new Dictionary<BaseDesignerData, List<ProductInsert>>();
			var layouts = Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData();
			foreach (BaseDesignerData layout in layouts)
			{
				instances[layout] = layout.EntMgr.GetInsertsThatCanHaveMultipleChildren();
				count += instances[layout].Count();
			}

			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("ConnectBridge"))
			{
				foreach (ButtonItem bridges in designer.cmdBtnLookup["ConnectBridge"])
				{
					// The parameter and the old entries are cleared first, so a repeated refresh
					// replaces the dropdown instead of appending to it.
					bridges.CommandParameter = "";
					bridges.SubItems.Clear();
					// When no drawing has any qualifying insert, the button is disabled and keeps
					// an empty dropdown.
					if (count == 0)
					{
						bridges.Enabled = false;
					}
					else
					{
						bridges.Enabled = true;

						// With auto-expand on and split mode off, a click only opens the list, and
						// the command runs from the chosen entry.
						bridges.AutoExpandOnClick = true;
						bridges.SplitButton = false;

						// The nested long list is used for more than two drawings, or for two
						// drawings holding more than 10 inserts in total. For example, 3 drawings
						// with 3 inserts, or 2 drawings with 6+5=11, take the long form, while 2
						// drawings with 10, or 1 drawing with 40, take the flat form.
						if (instances.Keys.Count > 2 || (instances.Keys.Count > 1 && count > 10))
						{
							LongListDropDown(instances, designer, bridges, format);
						}
						else
						{
							ShortBridgeListDropDown(instances, designer, bridges, format);
						}
					}
				}
			}

			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("ConnectProductCrossDesigner"))
			{
				foreach (ButtonItem bridges in designer.cmdBtnLookup["ConnectProductCrossDesigner"])
				{
					// This depends on the number of drawing keys, not on insert count, so two
					// drawings with no qualifying inserts still enable it.
					bridges.Enabled = instances.Count > 1;
				}
			}
		}
		#endregion Bridge And Connectivity

		#region Keynote
		/// <summary>
		/// update notes dropdown selection
		/// </summary>
		public static void UpdateNoteDropdown(LayoutDesigner designer)
		{
			// Each "PlaceNoteCallout" button is rebuilt in a fixed order: the Add Keynote entry,
			// then the keynotes (flat or grouped by category), then the Use Labels toggle at the
			// bottom.
			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("PlaceNoteCallout"))
			{
				foreach (ButtonItem noteBtn in designer.cmdBtnLookup["PlaceNoteCallout"])
				{
					noteBtn.CommandParameter = "";
					noteBtn.AutoExpandOnClick = true;
					noteBtn.SplitButton = false;
					noteBtn.SubItems.Clear();

					// Add keynote definition first
					ButtonItem addKeyBtn = new ButtonItem();
					addKeyBtn.Text = "Add Keynote";
					addKeyBtn.OptionGroup = "LineType";
					addKeyBtn.Command = designer.designerCommand1;
					// The add entry and every keynote entry share this parameter. Only the keynote
					// entries carry a Tag, which holds the keynote ID as a string.
					addKeyBtn.CommandParameter = "PlaceNoteCallout";
					addKeyBtn.Image = RibbonXMLReader.IconHelper("addKeynote", 32);
					noteBtn.SubItems.Add(addKeyBtn);

					// This flag marks the first keynote or category entry with BeginGroup, so that
					// entry starts a new group below Add Keynote.
					bool first = false;
					var keyNotes = Project.Project.Instance.KeyNoteManager.GetKeyNotes();
					// Below 10 keynotes the list is flat; at 10 or more it is grouped. For
					// example, 9 keynotes give 9 direct entries, and 10 keynotes in two categories
					// give 2 category entries.
					if (keyNotes.Count < 10)
					{
						foreach (KeyNote keyNote in keyNotes)
						{
							ButtonItem subBtn = new ButtonItem();
							// The text uses DotNetBar markup: the label sits on the first line and
							// the content, cut to 25 characters, sits below it in smaller gray
							// text. The tooltip shows up to 100 characters.
							subBtn.Text = keyNote.Label + "<br/><font color='gray' size='-1'>" + StringHelper.TruncateLongString(keyNote.Content, 25) + "</font>";
							subBtn.Tooltip = StringHelper.TruncateLongString(keyNote.Content, 100);
							subBtn.Command = designer.designerCommand1;
							subBtn.CommandParameter = "PlaceNoteCallout";
							subBtn.Tag = keyNote.ID.ToString();

							if (!first)
							{
								subBtn.BeginGroup = true;
								first = true;
							}

							noteBtn.SubItems.Add(subBtn);
						}
					}
					else
					{
						// Using groups to create a more manageable dropdown selector
						var keysPerCat = from x in keyNotes
										 group x by x.Category;
						// Categories appear in the order of their first keynote, and each category
						// entry shows its key and size. For example, category "A" with 4 keynotes
						// shows "A (4)" and opens those 4 as sub entries.
						foreach (var cat in keysPerCat)
						{
							ButtonItem catBtn = new ButtonItem();
							catBtn.Text = $"{cat.Key} ({cat.Count()})";
							if (!first)
							{
								catBtn.BeginGroup = true;
								first = true;
							}

							foreach (KeyNote keyNote in cat)
							{
								ButtonItem subBtn = new ButtonItem();
								subBtn.Text = keyNote.Label + "<br/><font color='gray' size='-1'>" + StringHelper.TruncateLongString(keyNote.Content, 25) + "</font>";
								subBtn.Tooltip = StringHelper.TruncateLongString(keyNote.Content, 100);
								subBtn.Command = designer.designerCommand1;
								subBtn.CommandParameter = "PlaceNoteCallout";
								subBtn.Tag = keyNote.ID.ToString();
								catBtn.SubItems.Add(subBtn);
							}

							noteBtn.SubItems.Add(catBtn);
						}
					}

					ButtonItem updateBubbleBtn = new ButtonItem();
					updateBubbleBtn.Text = "Use Labels";
					updateBubbleBtn.Command = designer.designerCommand1;
					updateBubbleBtn.CommandParameter = "ToggleNoteDisplayStyle";
					updateBubbleBtn.AutoCheckOnClick = true;
					updateBubbleBtn.AutoCollapseOnClick = false;
					// The check state mirrors KeyNoteManager.ShowMarker. AutoCheckOnClick flips it
					// on each click, and turning off AutoCollapseOnClick keeps the dropdown open
					// after toggling.
					updateBubbleBtn.Checked = Project.Project.Instance.KeyNoteManager.ShowMarker;
					updateBubbleBtn.Image = RibbonXMLReader.IconHelper("KeynoteToggleBody", 32);
					noteBtn.SubItems.Add(updateBubbleBtn);

				}
			}
		}

		/// <summary>
		/// Invoke edit key notes widget
		/// </summary>
		private static void EditNotes_Click(object sender, EventArgs e)
		{
			// The keynote designer opens only when there is an active designer that has a UI. That
			// designer is passed in, with null as the second argument.
			if (Project.Project.Instance.ActiveDesigner != null && Project.Project.Instance.ActiveDesigner.UI != null)
			{
				Project.Project.Instance.ActiveDesigner.UI.ActivateKeyNoteDesigner(Project.Project.Instance.ActiveDesigner, null);
			}
		}
		#endregion Keynote

		#region Reps and length triggers
		/// <summary>
		/// For a clicked entry, every sibling ButtonItem in the same parent whose CommandParameter
		/// is a string is switched to "PhaseRectangle". The parent button also takes the clicked
		/// entry's image. Siblings with a null or non-string parameter keep theirs.
		/// </summary>
		private static void RecPhase_Click(object sender, EventArgs e)
		{
			ButtonItem bi = sender as ButtonItem;
			if (bi != null)
			{
				foreach (var item in bi.Parent.SubItems)
				{
					if (item is ButtonItem childBtn)
					{
						string param = childBtn.CommandParameter as string;
						if (param != null && param != null)
						{
							childBtn.CommandParameter = "PhaseRectangle";
							if (bi.Parent is ButtonItem parentBtn)
							{
								parentBtn.Image = bi.Image;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This mirrors RecPhase_Click but sets "PhasePolyline". Whichever handler ran last decides
		/// the parameter that every string-parameter sibling now carries.
		/// </summary>
		private static void PolyPhase_Click(object sender, EventArgs e)
		{
			ButtonItem bi = sender as ButtonItem;
			if (bi != null)
			{
				foreach (var item in bi.Parent.SubItems)
				{
					if (item is ButtonItem childBtn)
					{
						string param = childBtn.CommandParameter as string;
						if (param != null && param != null)
						{
							childBtn.CommandParameter = "PhasePolyline";
							if (bi.Parent is ButtonItem parentBtn)
							{
								parentBtn.Image = bi.Image;
							}
                        }
					}
				}
			}
		}
		#endregion Reps

		#region nLight Air Visibility
		/// <summary>
		/// Drawings are scanned and "ConnectAirRoom" dropdowns rebuilt only when the product
		/// schedule lists at least one access-point product. When it lists none, countAirBridge
		/// stays 0, the buttons are disabled below and their existing sub items are left as they
		/// were.
		/// </summary>
		public static void UpdatenLightAirPopUp(LayoutDesigner designer)
		{
            int countAirBridge = 0;
            List<Product> bridges = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            if (bridges != null && bridges.Count > 0)
            {
                Dictionary<BaseDesignerData, List<ProductInsert>> airRooms = new Dictionary<BaseDesignerData, List<ProductInsert>>();
                var layouts = Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData();
                foreach (BaseDesignerData layout in layouts)
                {
                    // Each drawing's access-point inserts are stored under its key, and their
                    // total decides whether the buttons are enabled.
                    airRooms[layout] = layout.EntMgr.GetInsertsThatAreNLightAirBridge();
                    countAirBridge += airRooms[layout].Count();
                }

                if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("ConnectAirRoom"))
                {
                    foreach (ButtonItem bridgeRooms in designer.cmdBtnLookup["ConnectAirRoom"])
                    {
                        bridgeRooms.CommandParameter = "";
                        bridgeRooms.AutoExpandOnClick = true;
                        bridgeRooms.SplitButton = false;
                        bridgeRooms.SubItems.Clear();

                        // Per-drawing rows come first, and the "DisconnectAirRoom" entry is always
                        // appended last.
                        AirBridgeListDropDown(airRooms, designer, bridgeRooms);
                        // Add Disconnect
                        ButtonItem disBtn = new ButtonItem();
                        disBtn.Text = "Disconnect Room";
                        disBtn.Command = designer.designerCommand1;
                        disBtn.CommandParameter = "DisconnectAirRoom";
                        bridgeRooms.SubItems.Add(disBtn);
                    }
                }
            }
            // The enabled state is set after any rebuild and regardless of whether access-point
            // products exist.
            if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("ConnectAirRoom"))
            {
                foreach (ButtonItem bridgeRooms in designer.cmdBtnLookup["ConnectAirRoom"])
                {
                    bridgeRooms.Enabled = countAirBridge > 0;
                }
            }
        }

		/// <summary>
		/// Walks each drawing, then each access-point product in sorted order, then that product's
		/// inserts in the drawing. It adds one button per insert whose product has
		/// ConnectivityProperties, preceded by a single header label for the drawing.
		/// </summary>
		private static void AirBridgeListDropDown(Dictionary<BaseDesignerData, List<ProductInsert>> instances, IXRARIX.BaseDesigner.BaseDesigner designer, ButtonItem bridges)
        {
            List<Product> bridgeProducts = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            Project.Project.Instance.ProductSchedule.GetUSBWireType();
            Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            if (bridgeProducts != null)
            {
                // A single styled template is cloned for each drawing header, so the headers share
                // a look but are separate items.
                LabelItem format = DefineLabelStyle();

                bridgeProducts.Sort();
                foreach (BaseDesignerData key in instances.Keys)
                {
                    int countBridgeInRoom = 0;
                    foreach (Product prod in bridgeProducts)
                    {
                        // ToList makes a new list, so sorting it does not reorder the drawing's
                        // own insert list.
                        List<ProductInsert> prodInserts = instances[key].Where(x => x.ProductID == prod.ID).ToList();
                        if (prodInserts != null)
                        {
                            prodInserts.Sort();
                            foreach (ProductInsert pin in prodInserts)
                            {
                                // This check depends only on the product. A product without
                                // ConnectivityProperties adds no rows and cannot trigger a header.
                                var check = prod.GetProperty<ConnectivityProperties>();
                                if (check != null)
                                {
                                    // countBridgeInRoom resets per drawing but counts across all
                                    // products. The header is therefore added once per drawing,
                                    // just before its first row, and a drawing with no rows gets
                                    // no header.
                                    if (countBridgeInRoom == 0)
                                    {
                                        LabelItem labelbridgeRooms = (LabelItem)format.Clone();
                                        bool placed = false;
                                        // For a symbol drawing, the header names the insert that
                                        // places its symbol group. If the insert is named "R1",
                                        // the text is "Connect to R1". If it has a blank name, a
                                        // product labelled "P" placed in drawing "Level 1" gives
                                        // "Connect to P in Level 1". Otherwise the drawing's own
                                        // name is used.
                                        if (key.KindOfDesigner == BaseDesignerData.Kind.SYMBOL)
                                        {
                                            var symGrp = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(key.ID);
                                            if (symGrp != null)
                                            {
                                                var insRef = symGrp.GetInsertForDrawingID(key.ID);
                                                if (insRef.HasValue)
                                                {
                                                    var linkedInsert = insRef.Value.Ent as ProductInsert;
                                                    if (linkedInsert != null)
                                                    {
                                                        if (!string.IsNullOrWhiteSpace(linkedInsert.Name))
                                                        {
                                                            labelbridgeRooms.Text = $"Connect to {linkedInsert.Name}";
                                                            placed = true;
                                                        }
                                                        else
                                                        {
                                                            var prd = Project.Project.Instance.ProductSchedule.GetProduct(symGrp.ProductID);
                                                            if (prd != null)
                                                            {
                                                                var linkedDesigner = Project.Project.Instance.GetDrawingData(insRef.Value.DrawingID);
                                                                labelbridgeRooms.Text = $"Connect to {prd.Label} in {linkedDesigner.Name}";
                                                                placed = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!placed)
                                        {
                                            labelbridgeRooms.Text = $"Connect to {key.Name}";
                                        }
                                        bridges.SubItems.Add(labelbridgeRooms);
                                    }

                                    //Button for bridge in room
                                    ButtonItem subBtn = new ButtonItem();
                                    // The text shows linked and maximum device counts. For
                                    // example, product label "X", insert "B1", 3 linked out of 8
                                    // gives "X B1 - 3/8 Linked".
                                    int countDev = Connection.GetGatewayDeviceCount(pin.ID, key.ID);
                                    int maxDev = Connection.GetMaxNecyDevices(key.ID, pin.ID);
                                    subBtn.Text = $"{prod.Label} {pin.Name} - {countDev}/{maxDev} Linked";
                                    subBtn.Command = designer.designerCommand1;
                                    subBtn.CommandParameter = "ConnectAirRoom";
                                    // The Tag packs drawing ID, insert ID and product ID as
                                    // comma-separated text, for example "12,45,7".
                                    subBtn.Tag = $"{key.ID},{pin.ID},{pin.ProductID}";
                                    subBtn.Image = Project.Project.Instance.ProductSchedule.GetThumbnail(prod.ID, true);
                                    bridges.SubItems.Add(subBtn);

                                    ++countBridgeInRoom;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion nLight Air Visibility
        #region Wires Visibility
        /// <summary>
        /// update wireLengthDropDown dropdown selection
        /// </summary>
        public static void UpdateWireLengthDropDown(LayoutDesigner designer)
		{
			// Each "WireLabelBtn" becomes a split button. Its main part toggles wire length labels
			// through its check state and the "ToggleWireLengthLabels" parameter, and its arrow
			// opens a per-wire-type list.
			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("WireLabelBtn"))
			{
				foreach (ButtonItem wireLengthDropDown in designer.cmdBtnLookup["WireLabelBtn"])
				{
					if (wireLengthDropDown != null)
					{
						ButtonItem bi = wireLengthDropDown;
						bi.SplitButton = true;
						bi.AutoExpandOnClick = false;
						// Build the drop down
						BuildWireLengthDropDown(bi, designer);
						bi.AutoCheckOnClick = true;
						// The check state starts from the designer's ShowWireLabels flag.
						bi.Checked = designer.EntManager.WireLengthLabels.ShowWireLabels;
						bi.CommandParameter = "ToggleWireLengthLabels";
						bi.ExpandChange += WireLengthExpand;
					}
				}
			}
		}

		/// <summary>
		/// ExpandChange fires on both opening and closing, so the list is rebuilt only when it
		/// opens. The rebuild uses the project's active designer if it is an OpenGLDesigner, not
		/// the designer that set the button up.
		/// </summary>
		private static void WireLengthExpand(object sender, EventArgs e)
		{
			if (sender is ButtonItem bi)
			{
				if (bi.Expanded)
				{
					if (Project.Project.Instance.ActiveDesigner is IXRARIX.OpenGLDesigner.OpenGLDesigner designer)
					{
						BuildWireLengthDropDown(bi, designer);
					}
				}
			}
		}

		/// <summary>
		/// Lists one checkable entry per non-custom wire product found in the grouped project
		/// quantities, plus a single "Custom" entry for all custom wires. Check states come from
		/// the designer's ShownWireLabelProductIDs.
		/// </summary>
		private static void BuildWireLengthDropDown(ButtonItem bi, IXRARIX.OpenGLDesigner.OpenGLDesigner designer)
		{
			bi.SubItems.Clear();
			var WireProducts = Project.Project.Instance.ProductSchedule.GetAllWireTypes().Where(x => !x.IsCustomWire()).OrderBy(x => x.Catalog).ToArray();
			var prod = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, SortingType.ByProduct, false, false, true, false,
				false, false, false, true, false, true, false, true, false, false, false, false);

			var customWires = false;
			// The set collapses a product that appears in several groups into one entry.
			var types = new HashSet<Product>();
			foreach (var group in prod.Keys)
			{
				foreach (var item in prod[group])
				{
					if (!item.product.IsCustomWire())
					{
						types.Add(item.product);
					}
					else
					{
						customWires = true;
					}
				}
			}

			// If only custom wires are present, types stays empty and the "No Wires In Project"
			// label is shown instead of a lone Custom entry.
			if (types.Count > 0)
			{
				foreach (var item in types)
				{
					// A null Catalog is shown as empty text, and the Tag stores the product ID as
					// an int for WireButtonClick.
					bi.SubItems.Add(WireButton(item.Catalog?? "", designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs.Contains(item.ID), item.ID));
				}

				if (customWires)
				{
					// -1 serves as the shared ID for all custom wires, both in the Tag and in the
					// shown-ID set.
					bi.SubItems.Add(WireButton("Custom", designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs.Contains(-1), -1));
				}
			}
			else
			{
				bi.SubItems.Add(new LabelItem("NoWires", "No Wires In Project"));
			}
		}

		/// <summary>
		/// Builds a checkbox entry that flips on click and keeps the dropdown open. Its int Tag is
		/// the product ID that WireButtonClick reads back.
		/// </summary>
		static ButtonItem WireButton(string name, bool check, int tag)
		{
			ButtonItem btn = new ButtonItem();
			btn.Text = name;
			btn.AutoCheckOnClick = true;
			btn.Checked = check;
			btn.Tag = tag;
			btn.AutoCollapseOnClick = false;
			btn.Click += WireButtonClick;
			return btn;
		}

		/// <summary>
		/// Reads the state of the whole list rather than just the clicked entry. It then starts an
		/// UpdateWireLabelVisibilites command on the active OpenGLDesigner with the full set of
		/// checked IDs.
		/// </summary>
		private static void WireButtonClick(object sender, EventArgs e)
		{
			HashSet<int> newValues = new HashSet<int>();
			// If the sender has no ButtonItem parent, the set stays empty and the command still
			// runs with it.
			if (sender is ButtonItem btn)
			{
				if (btn.Parent is ButtonItem par)
				{
					foreach (var BTN in par.SubItems)
					{
						if (BTN is ButtonItem bi)
						{
							if (bi.Checked)
							{
								// Only checked entries with an int Tag contribute, so the
								// "NoWires" label and any entry with another Tag type are skipped.
								// For example, a checked entry tagged 5 plus a checked Custom
								// entry give {5, -1}.
								var prodID = bi.Tag;
								if (prodID is int)
								{
                                    prodID = ((int)prodID);
                                    prodID = bi.Tag;
                                    if (prodID is int)
                                    {
                                        int val = (int)prodID;
                                        newValues.Add(val);
                                    }
                                }
							}
						}
					}
				}
			}

			if (Project.Project.Instance.ActiveDesigner is IXRARIX.OpenGLDesigner.OpenGLDesigner designer)
			{
				UpdateWireLabelVisibilites wireCmd = new UpdateWireLabelVisibilites(designer);
				wireCmd.newSelectedWireIDs = newValues;
				designer.StartCommand(wireCmd);
			}
		}
		#endregion Wires Visibility

		#region Gateway Pops
		/// <summary>
		/// Searches for the nearest node whose product is a gateway, starting with the node itself.
		/// Going up, it follows only the parent chain; going down, it searches children depth first
		/// and returns the first match.
		/// </summary>
		private static ConnectionNode FindGatewayNode(ConnectionNode node, bool goingDown)
		{
			if (node == null)
			{
				return null;
			}

			// A node with no product, or with a product ID the schedule does not know, ends the
			// search on that branch. An ancestor or descendant beyond it is not reached through
			// it.
			if (node.Product == null)
			{
				return null;
			}

			var product = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
			if (product == null)
			{
				return null;
			}

			if (product.IsGateway())
			{
				return node;
			}

			ConnectionNode found = null;
			if (node.Parent != null && !goingDown)
			{
				found = FindGatewayNode(node.Parent, goingDown);
				if (found != null)
				{
					return found;
				}
			}

			if (node.HasChildren && goingDown)
			{
				foreach (var child in node.Children)
				{
					found = FindGatewayNode(child, goingDown);
					if (found != null)
					{
						return found;
					}
				}
			}

			return null;
		}
		#endregion Gateway Pops
		#region Keynote Format
		/// <summary>
		/// Returns a header template with the same look as the one in UpdateRibbonBar. Its
		/// single-space text is a placeholder that callers replace after cloning.
		/// </summary>
		static LabelItem DefineLabelStyle()
		{
			LabelItem format = new LabelItem();
			format.Text = " ";
			format.BackColor = Color.FromArgb(221, 223, 238);
			format.ForeColor = Color.FromArgb(0, 21, 110);
			format.BorderType = eBorderType.SingleLine;
			format.BorderSide = eBorderSide.Bottom;
			format.Width = 175;
			return format;
		}
		#endregion Keynote Format
		#region Fixtures
		/// <summary>
		/// Fills each "nppManyToOne" button with the luminaire products whose catalog starts with
		/// "arp" or "npanel", ignoring case. For example, "ARP-12" matches but "XARP" does not. The
		/// Enabled state is not changed here.
		/// </summary>
		public static void SetupNppToPanel(LayoutDesigner designer)
		{
			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("nppManyToOne"))
			{
				foreach (ButtonItem nppBtn in designer.cmdBtnLookup["nppManyToOne"])
				{
					nppBtn.SubItems.Clear();

					nppBtn.AutoExpandOnClick = true;
					nppBtn.SplitButton = false;
					nppBtn.CommandParameter = "";
					var products = Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Luminaire);
					foreach (Product prod in products)
					{
						if (!string.IsNullOrEmpty(prod.Catalog))
						{
							if ((prod.Catalog.ToLower().StartsWith("arp") || prod.Catalog.ToLower().StartsWith("npanel")))
							{
								ButtonItem subBtn = new ButtonItem();
								subBtn.Text = prod.Catalog;
								subBtn.Command = designer.designerCommand1;
								subBtn.CommandParameter = "nppManyToOne";
								// The Tag carries the product ID as a string, and entries follow
								// the order returned by GetSchedule.
								subBtn.Tag = prod.ID.ToString();
								nppBtn.SubItems.Add(subBtn);
							}
						}
					}
				}
			}
		}
		#endregion Fixtures

		#region Typicals
		/// <summary>
		/// Each "InsertTypical" button starts disabled and is enabled only once a typical name is
		/// added. Without a TypicalsManager or without names, it stays disabled with an empty list.
		/// </summary>
		public static void SetupTypicals(LayoutDesigner designer)
		{
			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("InsertTypical"))
			{
				foreach (ButtonItem btn in designer.cmdBtnLookup["InsertTypical"])
				{
					btn.SubItems.Clear();

					btn.AutoExpandOnClick = true;
					btn.SplitButton = false;
					btn.CommandParameter = "";
					btn.Enabled = false;
					if (Project.Project.Instance.TypicalsManager != null)
					{
						Project.Project.Instance.TypicalsManager.GetTypicalNames();
						var names = Project.Project.Instance.TypicalsManager.GetTypicalNames();
						foreach (string typ in names)
						{
							ButtonItem subBtn = new ButtonItem();
							subBtn.Text = typ;
							subBtn.Command = designer.designerCommand1;
							subBtn.CommandParameter = "InsertTypical";
							// Both Text and Tag hold the typical name, and the tooltip lists that
							// typical's catalogs.
							subBtn.Tag = typ;
                            subBtn.Tooltip = Project.Project.Instance.TypicalsManager.GetTypicalCatalogs(typ);
							btn.SubItems.Add(subBtn);
							btn.Enabled = true;
						}
					}
				}
			}
        }
        #endregion Typicals

        #region Switch Assoc
        /// <summary>
        /// Every "AssoicateSwitchToInsert" button is enabled and rebuilt with switch plates sorted
        /// by name, followed by the add, edit and remove actions. If SwitchSchedule is null, the
        /// button stays enabled with an empty list.
        /// </summary>
        public static void SetupSwitchAssign(LayoutDesigner designer)
		{
			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("AssoicateSwitchToInsert"))
			{
				foreach (ButtonItem btn in designer.cmdBtnLookup["AssoicateSwitchToInsert"])
				{
					btn.SubItems.Clear();

					btn.AutoExpandOnClick = true;
					btn.SplitButton = false;
					btn.CommandParameter = "";
					btn.Enabled = true;
					if (Project.Project.Instance.SwitchSchedule != null)
					{
						foreach (SwitchPlateManager.SwitchPlate item in Project.Project.Instance.SwitchSchedule.GetSwitchPlates().OrderBy(x=> x.Name))
						{
							ButtonItem subBtn = new ButtonItem();
							subBtn.Text = item.Name;
							// The count suffix appears only when it is above zero. For example,
							// plate "SP1" with 3 drawings on it shows "SP1 (3)", and with 0 shows
							// just "SP1".
							int countChildren = Project.Project.Instance.SwitchSchedule.GetDrawingCountOnSwitch(designer.DesignerID, item.ID);
							if (countChildren > 0)
							{
								subBtn.Text += $" ({countChildren})";
							}
							subBtn.Command = designer.designerCommand1;
							subBtn.CommandParameter = "AssoicateSwitchToInsert";
							subBtn.Tag = item.ID;
							subBtn.Tooltip = $"Assign switch locations the switch plate of {item.Name}";
							btn.SubItems.Add(subBtn);
						}

						var subBtn3 = new ButtonItem();
						subBtn3.Text = "Add Switch Schedule";
						subBtn3.Command = designer.designerCommand1;
						subBtn3.CommandParameter = "AssoicateSwitchToInsert";
						// The add and remove entries share the plate entries' parameter, so the
						// Tag separates them: a plate ID for a plate, -1 to add a schedule, and -2
						// to remove an assignment.
						subBtn3.Tag = -1;
						subBtn3.Tooltip = $"Add a new switch schedule definition and then assign locations to it";
						subBtn3.BeginGroup = true;
						btn.SubItems.Add(subBtn3);

						var subBtn2 = new ButtonItem();
						subBtn2.Text = "Edit Switch Schedules";
						subBtn2.Command = designer.designerCommand1;
						// The edit entry uses its own parameter and carries no Tag.
						subBtn2.CommandParameter = "OpenSwitchSchedule";
						subBtn2.Tooltip = $"Add/Edit Switch Schedules";
						btn.SubItems.Add(subBtn2);

						var subBtn4 = new ButtonItem();
						subBtn4.BeginGroup = true;
						subBtn4.Text = "Remove Switch Schedule";
						subBtn4.Command = designer.designerCommand1;
						subBtn4.CommandParameter = "AssoicateSwitchToInsert";
						subBtn4.Tag = -2;
						subBtn4.Tooltip = $"Remove Switch Schedule Assignment from switch locations";
						btn.SubItems.Add(subBtn4);
					}
				}
			}
		}
		#endregion Switch Assoc

		#region Bridge Format
		/// <summary>
		/// Builds the flat bridge list: one header per drawing, then one entry per insert showing
		/// its free ports. Products that have a catalog and report IsNecyAir are dropped first.
		/// </summary>
		static void ShortBridgeListDropDown(Dictionary<BaseDesignerData, List<ProductInsert>> instances, IXRARIX.BaseDesigner.BaseDesigner designer, ButtonItem bridges, LabelItem lbl)
		{
			List<Product> bridgeProducts = Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();
			// The list is walked backwards so that RemoveAt does not shift entries that have not
			// been checked yet.
			for (int i = bridgeProducts.Count - 1; i >= 0; --i)
			{
				if (bridgeProducts[i].Catalog != null && bridgeProducts[i].IsNecyAir())
				{
					bridgeProducts.RemoveAt(i);
				}
			}
			if (bridgeProducts != null)
			{
				bridgeProducts.Sort();
				foreach (BaseDesignerData key in instances.Keys)
				{
					// The name defaults to the drawing's name. A symbol drawing whose group,
					// product, placing insert and holding drawing all resolve gets "[insert name
					// ]product label in drawing name". For example, "B2 P in Level 1", or "P in
					// Level 1" when the insert name is blank.
					string layoutName = key.Name;
					if (key.KindOfDesigner == BaseDesignerData.Kind.SYMBOL)
					{
						var symGrp = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(key.ID);
						if (symGrp != null)
						{
							var prod = Project.Project.Instance.ProductSchedule.GetProduct(symGrp.ProductID);
							var insRef = symGrp.GetInsertForDrawingID(key.ID);
							if (prod != null && insRef.HasValue)
							{
								var linkedDesigner = Project.Project.Instance.GetDrawingData(insRef.Value.DrawingID);
								if (linkedDesigner!= null && linkedDesigner.EntMgr != null)
								{
									if (insRef.Value.Ent is ProductInsert linkedInsert)
									{
										layoutName = $"{(string.IsNullOrWhiteSpace(linkedInsert.Name) ? "" : $"{linkedInsert.Name} ")}{prod.Label} in {linkedDesigner.Name}";
									}
								}
							}
						}
					}
					int countBridgeInRoom = 0;
					foreach (Product prod in bridgeProducts)
					{
						List<ProductInsert> prodInserts = instances[key].Where(x => x.ProductID == prod.ID).ToList();
						if (prodInserts != null)
						{
							prodInserts.Sort();
							foreach (ProductInsert pin in prodInserts)
							{
								if (prod.GetProperty<ConnectivityProperties>() is ConnectivityProperties bridgeConnProps)
								{
									if (countBridgeInRoom == 0)
									{
										LabelItem labelbridgeRooms = (LabelItem)lbl.Clone();
										labelbridgeRooms.Text = $"Connect to {layoutName}";
										bridges.SubItems.Add(labelbridgeRooms);
									}
									ButtonItem subBtn = new ButtonItem();
									// Both counts subtract one from the available ports, for the
									// default wire type and the ethernet wire type respectively.
									int usbPortsFree = Project.Project.Instance.Connections.NumberOfAvailablePorts(pin, key.ID, Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID) - 1;
									int defaultPortsFree = Project.Project.Instance.Connections.NumberOfAvailablePorts(pin, key.ID, Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID) - 1;
									// The lookup finds this insert's connection on the default
									// wire type. It drives the upstream adjustment and the
									// device-count line.
									var usbCheck = Project.Project.Instance.Connections.FindProductConnection(pin.ID, key.ID, Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);

									// For a non-gateway product with a parent connection, the one
									// subtracted above is given back and the tooltip says the port
									// is in use. Otherwise the subtraction stays and the tooltip
									// says the port is reserved. Gateways keep the subtraction and
									// get no tooltip.
									if (!prod.IsGateway())
									{
										if (usbCheck != null && usbCheck.Parent != null)
										{
											subBtn.Tooltip = $"1 Port used for upstream";
											usbPortsFree += 1;
										}
										else
										{
											subBtn.Tooltip = $"1 Port reserved for upstream";
										}
									}
									// The product part is the Label when RemoveTextFromSymbols is
									// set and the Catalog otherwise, with line breaks removed,
									// followed by the insert name.
									subBtn.Text = $"{StringHelper.RemoveLineBreaks(Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols ? prod.Label : prod.Catalog)} {((ProductInsert)pin).Name} - ";
									// When the default and ethernet wire types differ, both counts
									// can be shown, each only if positive. For example, 3 and 2
									// give both joined by ", ", 0 and 2 give only the ethernet
									// count, and 0 and 0 give "0 Ports Free". When the types are
									// the same, a single count is shown.
									if ((Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID != Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID))
									{
										if (usbPortsFree > 0)
										{
											subBtn.Text += $"{usbPortsFree} nLight Ports Free";
											if (defaultPortsFree > 0)
											{
												subBtn.Text += ", ";
											}
										}
										if (defaultPortsFree > 0)
										{
											subBtn.Text +=  $"{defaultPortsFree} Ethernet Ports Free";
										}
										else if (usbPortsFree <= 0)
										{
											subBtn.Text += $"0 Ports Free";
										}
									}
									else
									{
										subBtn.Text += $"{usbPortsFree} Ports Free";
									}
									// A second line with the gateway device count is added only
									// when a default-wire connection exists and the product's
									// rules include a USB connection.
									if (usbCheck != null && bridgeConnProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.USB))
									{
										int countDev = Connection.GetGatewayDeviceCount(pin.ID, key.ID);
										subBtn.Text += $"\r\n({countDev} devices)";
									}
									subBtn.Command = designer.designerCommand1;
									subBtn.CommandParameter = "ConnectBridge";
									// The Tag has the same "drawing,insert,product" form as the
									// air-room entries, for example "12,45,7".
									subBtn.Tag = $"{key.ID},{pin.ID},{pin.ProductID}";
									subBtn.Image = Project.Project.Instance.ProductSchedule.GetThumbnail(prod.ID, true);
									bridges.SubItems.Add(subBtn);

									++countBridgeInRoom;
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds the nested bridge list. Each drawing gets an "On &lt;name&gt;" button holding its
		/// insert entries, and drawings with no entries are left out. Unlike the flat list, no
		/// products are filtered out and there is no upstream adjustment or tooltip.
		/// </summary>
		static void LongListDropDown(Dictionary<BaseDesignerData, List<ProductInsert>> instances, IXRARIX.BaseDesigner.BaseDesigner designer, ButtonItem bridges, LabelItem lbl)
		{
			List<Product> bridgeProducts = Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();
			if (bridgeProducts != null)
			{
				bridgeProducts.Sort();
				foreach (BaseDesignerData key in instances.Keys)
				{
					ButtonItem bridgeLayout = new ButtonItem();
					string layoutName = key.Name; 
					if (key.KindOfDesigner == BaseDesignerData.Kind.SYMBOL)
					{
						var symGrp = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(key.ID);
						if (symGrp != null)
						{
							var prod = Project.Project.Instance.ProductSchedule.GetProduct(symGrp.ProductID);
							var insRef = symGrp.GetInsertForDrawingID(key.ID);
							if (prod != null && insRef.HasValue)
							{
								var linkedDesigner = Project.Project.Instance.GetDrawingData(insRef.Value.DrawingID);
								if (linkedDesigner != null && linkedDesigner.EntMgr != null)
								{
									if (insRef.Value.Ent is ProductInsert linkedInsert)
									{
										layoutName = $"{(string.IsNullOrWhiteSpace(linkedInsert.Name) ? "" : $"{linkedInsert.Name} ")}{prod.Label} in {linkedDesigner.Name}";
									}
								}
							}
						}
					}
					// The layout name is worked out as in ShortBridgeListDropDown. For example, a
					// plain layout named "Level 1" becomes "On Level 1".
					bridgeLayout.Text = $"On {layoutName}";
					foreach (Product prod in bridgeProducts)
					{
						List<ProductInsert> prodInserts = instances[key].Where(x => x.ProductID == prod.ID).ToList();
						if (prodInserts != null)
						{
							prodInserts.Sort();
							foreach (ProductInsert pin in prodInserts)
							{
								if (prod.GetProperty<ConnectivityProperties>() is ConnectivityProperties bridgeConnProps)
								{
									int defaultPortsFree = Project.Project.Instance.Connections.NumberOfAvailablePorts(pin, key.ID, Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID) - 1;
									int ethernetPortsFree = Project.Project.Instance.Connections.NumberOfAvailablePorts(pin, key.ID, Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID) - 1;
									ButtonItem subBtn = new ButtonItem();
									// This lookup passes no wire type, and it only decides whether
									// the device-count line is added.
									var usbCheck = Project.Project.Instance.Connections.FindProductConnection(pin.ID, key.ID);
									subBtn.Text = $"{StringHelper.RemoveLineBreaks(Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols ? prod.Label : prod.Catalog)} {((ProductInsert)pin).Name} - ";
									// The free-port text follows the same rules as the flat list.
									// For example, 2 and 0 give "2 ... Ports Free", and a single
									// wire type gives one count.
									if ((Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID != Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID))
									{
										if (defaultPortsFree > 0)
										{
											subBtn.Text += $"{defaultPortsFree} nLight Ports Free";
											if (ethernetPortsFree > 0)
											{
												subBtn.Text += ", ";
											}
										}
										if (ethernetPortsFree > 0)
										{
											subBtn.Text += $"{ethernetPortsFree} Ethernet Ports Free";
										}
										else if (defaultPortsFree <= 0)
										{
											subBtn.Text += $"0 Ports Free";
										}
									}
									else
									{
										subBtn.Text += $"{defaultPortsFree} Ports Free";
									}
									if (usbCheck != null && bridgeConnProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.USB))
									{
										int countDev = Connection.GetGatewayDeviceCount(pin.ID, key.ID);
										subBtn.Text += $"\r\n({countDev} devices)";
									}
									subBtn.Command = designer.designerCommand1;
									subBtn.CommandParameter = "ConnectBridge";
									subBtn.Tag = $"{key.ID},{pin.ID},{pin.ProductID}";
									subBtn.Image = Project.Project.Instance.ProductSchedule.GetThumbnail(prod.ID, true);
									bridgeLayout.SubItems.Add(subBtn);
								}
							}
						}
					}

					// A drawing button is added only if at least one insert entry was placed in
					// it, so drawings without connectable inserts do not appear.
					if (bridgeLayout.SubItems.Count > 0)
					{
						bridges.SubItems.Add(bridgeLayout);
					}
				}
			}
		}
		#endregion Bridge Format
        #region DimButton
        /// <summary>
        /// Only the first "SymbolScale" button is set up, because the loop returns after its first
        /// pass. The four item lists are replaced with fresh lists on the designer, and the First
        /// list is left empty here.
        /// </summary>
        public static void InitializeSymbolScaleDropdown(LayoutDesigner designer)
		{
			if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("SymbolScale"))
			{
				foreach (ButtonItem btn in designer.cmdBtnLookup["SymbolScale"])
				{
					//Clear out lists
					designer.SymbolScaleDropdownFirst = new List<BaseItem>();
					designer.SymbolScaleDropdownImperial = new List<BaseItem>();
					designer.SymbolScaleDropdownMetric = new List<BaseItem>();
					designer.SymbolScaleDropdownLast = new List<BaseItem>();

					//Make Imperial button
					ButtonItem imperButton = new ButtonItem();
					imperButton.Name = "Imperial";
					imperButton.Text = "Imperial";

					// Exactly one of the two unit buttons starts checked: Imperial when
					// LayoutUnits is FEET, and Metric in every other case. They are given to
					// AddEventHandlersForSymbolScale but not placed in any list here.
					imperButton.Checked = (Project.Project.Instance.Units.LayoutUnits == BaseDesigner.Project.Units.Length.FEET);
					imperButton.Tooltip = "Use imperial scales";

					//Make Metric button
					ButtonItem metricButton = new ButtonItem();
					metricButton.Name = "Metric";
					metricButton.Text = "Metric";

					metricButton.Checked = (Project.Project.Instance.Units.LayoutUnits == BaseDesigner.Project.Units.Length.FEET) == false;
					metricButton.Tooltip = "Use metric scales";

					//Make list of Imperial Units in string format.
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/128\"", "I1/128", "1/128\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/64\"", "I1/64", "1/64\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/32\"", "I1/32", "1/32\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/16\"", "I1/16", "1/16\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "3/32\"", "I3/32", "3/32\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/8\"", "I1/8", "1/8\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "3/16\"", "I3/16", "3/16\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/4\"", "I1/4", "1/4\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "3/8\"", "I3/8", "3/8\" = 1'"));
					designer.SymbolScaleDropdownImperial.Add(MakeButton(designer, "ChangeControlBlockSize", "1/2\"", "I1/2", "1/2\" = 1'"));

					//Make list of Metric Units in string format.
					designer.SymbolScaleDropdownMetric.Add(MakeButton(designer, "ChangeControlBlockSize", "1:20", "M20"));
					designer.SymbolScaleDropdownMetric.Add(MakeButton(designer, "ChangeControlBlockSize", "1:50", "M50"));
					designer.SymbolScaleDropdownMetric.Add(MakeButton(designer, "ChangeControlBlockSize", "1:100", "M100"));
					designer.SymbolScaleDropdownMetric.Add(MakeButton(designer, "ChangeControlBlockSize", "1:150", "M150"));
					designer.SymbolScaleDropdownMetric.Add(MakeButton(designer, "ChangeControlBlockSize", "1:200", "M200"));

					//Make List of last items such as the separator
					Separator sep = new Separator();
					sep.SeparatorOrientation = eDesignMarkerOrientation.Vertical;
					designer.SymbolScaleDropdownLast.Add(sep);

					LabelItem lbl = new LabelItem();
					lbl.Text = "        Custom scale:";
					designer.SymbolScaleDropdownLast.Add(lbl);

					TextBoxItem tbi = new TextBoxItem();
					// UpdateSymbolScaleDropdown finds the text box by this name to clear it and
					// set its tooltip.
					tbi.Name = "txtCustomScale";
					tbi.Text = "";
					designer.SymbolScaleDropdownLast.Add(tbi);

					//Set Event handelers
					designer.AddEventHandlersForSymbolScale(btn, imperButton, metricButton, tbi);

					//Initialize list.
					UpdateSymbolScaleDropdown(designer, btn);
					// The lists are filled now and handed over along with this button.
					return;
				}
			}
		}

		/// <summary>
		/// Update the list of the buttons in the SymbolScale dropdown to reflect a change to metric or imperial.
		/// </summary>
		public static void UpdateSymbolScaleDropdown(LayoutDesigner designer, ButtonItem btn = null)
		{
			//Check to see if dropdown lists are set and if button is set.
			if (designer.SymbolScaleDropdownFirst == null || designer.SymbolScaleDropdownImperial == null || designer.SymbolScaleDropdownMetric == null || designer.SymbolScaleDropdownLast == null)
			{
				// If any list is missing, initialization runs instead. It fills the lists and
				// calls back here with the button. When no "SymbolScale" button exists, nothing is
				// built and the lists stay as they were.
				InitializeSymbolScaleDropdown(designer);
				return;
			}

			//If button is not set, then find it.
			if (btn == null)
			{
				if (designer.cmdBtnLookup != null && designer.cmdBtnLookup.ContainsKey("SymbolScale"))
				{
					foreach (ButtonItem tempBtn in designer.cmdBtnLookup["SymbolScale"])
					{
						// Only the first registered "SymbolScale" button is used.
						btn = tempBtn;
						break;
					}
				}
				if (btn == null)
				{
					return;
				}
			}

			//Clear out the old buttons
			btn.SubItems.Clear();

			//Add list of first items
			btn.SubItems.AddRange(designer.SymbolScaleDropdownFirst.ToArray());

			//Add list of either Imperial or Metric items.
			if (Project.Project.Instance.Units.IsImperial)
			{
				// Imperial or metric entries are chosen by Units.IsImperial. The same item objects
				// are re-added on each update after the clear.
				btn.SubItems.AddRange(designer.SymbolScaleDropdownImperial.ToArray());
			}
			else
			{
				btn.SubItems.AddRange(designer.SymbolScaleDropdownMetric.ToArray());
			}

			//Add last items
			List<BaseItem> customScaleItems = designer.SymbolScaleDropdownLast.Where(x => x.Name == "txtCustomScale").ToList();
			// The text box is cleared and its format tooltip updated only if the named item is
			// exactly a TextBoxItem.
			if (customScaleItems != null && customScaleItems.Count > 0 && customScaleItems[0].GetType() == typeof(TextBoxItem))
			{
				TextBoxItem tbi = (TextBoxItem)customScaleItems[0];
				tbi.Text = "";
				if (Project.Project.Instance.Units.IsImperial)
				{
					tbi.Tooltip = $"Enter in format of \"X/X\" or \"X.XX\" where \"X\" represents numbers";
				}
				else
				{
					tbi.Tooltip = $"Enter in format of \"X:X\" or \"X.XX\" where \"X\" represents numbers";
				}
			}
			btn.SubItems.AddRange(designer.SymbolScaleDropdownLast.ToArray());
		}

		/// <summary>
		/// Make Sub Buttons for dropdown
		/// </summary>
		static ButtonItem MakeButton(LayoutDesigner designer, string cmd, string lbl, string tag, string tool_tip = "")
		{
			// Every entry shares the designer command, with cmd as its parameter and tag as its
			// Tag.
			ButtonItem btn = new ButtonItem();
			btn.Command = designer.designerCommand1;
			btn.CommandParameter = cmd;
			btn.Tag = tag;
			btn.Text = lbl;
			// An empty tool_tip falls back to the label text. For example, "1:20" gets tooltip
			// "1:20", while "1/8\"" keeps its given "1/8\" = 1'".
			if (tool_tip == "")
			{
				btn.Tooltip = btn.Text;
			}
			else
			{
				btn.Tooltip = tool_tip;
			}
			return btn;
		}
		#endregion DimButton
	}
}
