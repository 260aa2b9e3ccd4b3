/*
 * Edits the plan symbol or the riser symbol of one product in an OpenGL drawing view and writes
 * the result back to that product. SetSymbol loads the chosen linework into a fresh entity
 * manager: a deep copy for the plan symbol, the stored entities plus attribute texts for the
 * riser. It then attaches the product's layers and rebuilds the view. SaveSymbol copies the edited
 * entities back and flags every insert of the product in layout and symbol-group designs for a
 * rebuild; it runs from the Close button or when the designer is deactivated. ExecuteCommand hands
 * ribbon commands to the active drawing command, with its own handling of undo, redo and line-edit
 * mode, and ApplyMemento restores undo snapshots. SourceProduct, SymbolType, Attributes,
 * startedWithLineWork and dontSaveOnDeactivate carry state between these steps, so SetSymbol must
 * run before activation or saving.
 */
using DevComponents.DotNetBar;
using ips = global::IXRARIX.BaseDesigner.Information;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Display;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.ControlsDesigner.UndoRedo;
using IXRARIX.Project;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.Commands;
using System.IO;

namespace IXRARIX.ControlsDesigner.Schedule
{
    /// <summary>
    /// Each instance edits one product symbol at a time. SetSymbol can be called again to switch
    /// products, because it replaces the entity manager and view each time.
    /// </summary>
    public class SymbolDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        #region utility

        /// <summary>
        /// The ribbon is read from SymbolRibbon.xml before SetupDesignerBtns runs, so the bars and
        /// buttons it searches for by name can already be among the form's controls. The
        /// ImportCADSymbol command is registered last, once the ribbon and property panel exist.
        /// </summary>
        public SymbolDesigner(string title, string summary, int id, Project.Design design)
          : base(title, summary, id, design)
        {
            InitializeComponent();
            DesignerName = "symbol";
            showAttributePoints = true;
            this.Title = title;
            BaseDesigner.DesignerClasses.RibbonXMLReader.Read(this, "SymbolRibbon.xml");
            SetupDesignerBtns();

            // The property panel receives this designer so it can work on the designer's own
            // selection and entities.
            PropertyPanel = new LayoutPropertiesPanel(this);

            // The same icon lookup used for ribbon images supplies the 16-pixel form icon.
            designerIcon16 = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Symbol");
            SetFormIcon(designerIcon16);

            // Registered as hidden, so it is reached by name rather than from the ribbon.
            CMDController.RegisterCMD(new ImportCADSymbol(this), CommandCategory.Hidden, "ImportCADSymbol");
        }

        /// <summary>
        /// The search goes three levels deep: merge containers on the form, the ribbon bars inside
        /// them, and the direct items of each bar. Buttons nested as sub-items of another item are
        /// not visited, so they would not be found by name. If a name appears more than once, the
        /// last match overwrites the field.
        /// </summary>
        private void SetupDesignerBtns()
        {
            foreach (Control item in Controls)
            {
                var rbmc = item as RibbonBarMergeContainer;
                if (rbmc == null) continue;
                foreach (Control rbcControl in rbmc.Controls)
                {
                    var rb = rbcControl as RibbonBar;
                    if (rb == null) continue;
                    // The wipeout bar is found by a case-insensitive match on its text. If no bar
                    // or button matches, the corresponding field stays null and later code checks
                    // for that.
                    if (rb.Text != null && rb.Text.ToLower().Contains("wipeout"))
                    {
                        rWipeout = rb;
                    }
                    foreach (var sub in rb.Items)
                    {
                        var b = sub as ButtonItem;
                        if (b == null) continue;
                        // Buttons not named in the cases below are left untouched.
                        switch (b.Name)
                        {
                            case "btnSaveSymbol":
                                bSave = b;
                                // Relabelled Close because saving also happens when the designer
                                // is deactivated.
                                bSave.Text = "Close";
                                bSave.Click += new System.EventHandler(btnSaveSymbol_Click);
                                break;
                            case "btnWipeout":
                                bWipeout = b;
                                // With AutoCheckOnClick the button flips its own Checked state
                                // when clicked, and btnWipeout_Click copies that state straight
                                // onto the product.
                                bWipeout.AutoCheckOnClick = true;                                
                                bWipeout.Click += new System.EventHandler(btnWipeout_Click);
                                break;
                            case "btnImportSymbol":
                                bImportSymbol = b;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base settings are applied first, so the dot grid chosen here replaces whatever grid
        /// mode the base class set from the user settings.
        /// </summary>
        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            base.ApplyDesignerSettings(settings);
            GridType(Display.Enum.GridMode.Dots);
            var c = settings.User.DesignerBackColor;
            // Grays are inverted only when all three channels are below 50. For example,
            // (30,30,30) inverts, while (30,30,60) does not.
            InvertGrays = c.R < 50 && c.G < 50 && c.B < 50;
        }

        #endregion

        #region Symbol Management

        protected IXRARIX.BaseDesigner.Drawing.Entity[] Symbol
        {
            // Reading this property removes every attribute Text from the entity manager as a side
            // effect, so attribute labels never end up in the saved linework. After any read they
            // are gone from the scene until CreateAttributeEnts runs again, which is why
            // ActivateDesigner rebuilds them for risers.
            get
            {
                if (Attributes != null && Attributes.Count > 0)
                {
                    EntManager.RemoveEntities(Attributes.Values.ToArray()); //removes attributes so they dont get included
                }
                // What remains after the attribute texts are removed is the linework that
                // SaveSymbol writes to the product.
                return EntManager.GetAllEntities();
            }
            set
            {
                // The setter swaps in a fresh EntityManager, so layers, attribute texts and the
                // ViewManager must all be attached after it runs. SetSymbol assigns them later for
                // this reason.
                OverrideEntityManager(new EntityManager());//gets rid of old ents
                EntManager.SetEntities(value);
            }
        }

        /// <summary>
        /// A pass-through to the current EntManager. Reading it before the Symbol setter runs
        /// returns the layers of the manager that is about to be discarded.
        /// </summary>
        protected LayerManager SymbolLayers
        {
            get { return EntManager.Layers; }
            set { EntManager.Layers = value; }
        }

        /// <summary>
        /// The product being edited. It is null until SetSymbol runs, and while it is null
        /// SaveSymbol writes nothing.
        /// </summary>
        public ips.Product SourceProduct { get; set; }
        /// <summary>
        /// Chooses between the plan model and the riser model in both SetSymbol and SaveSymbol, so
        /// the two must not change between loading and saving.
        /// </summary>
        public ProductManager.SymbolVariation SymbolType { get; set; }
        /// <summary>
        /// When false, SaveSymbol still updates the product but does not flag or rebuild its
        /// inserts in any layout or symbol group.
        /// </summary>
        public bool UpdateDesigners { get; set; } = true;
        /// <summary>
        /// The designer that opened this one. Deactivation and unload refresh it when it is a
        /// BaseScheduleDesigner. Unload also starts a placement command when it is a
        /// LayoutDesigner.
        /// </summary>
        protected IXRARIX.BaseDesigner.BaseDesigner ParentSchedule { get; set; }

        /// <summary>
        /// These stay null when the ribbon has no button with the matching name, so every use
        /// checks for null first.
        /// </summary>
        public ButtonItem bSave { get; set; }
        public ButtonItem bWipeout { get; set; }
        public ButtonItem bImportSymbol { get; set; }

        /// <summary>
        /// The ribbon bar whose text contains "wipeout"; it is shown only for the plan symbol.
        /// </summary>
        private RibbonBar rWipeout { get; set; }

        /// <summary>
        /// Maps each riser block attribute label to the Text entity that shows it in the editor.
        /// The dictionary is null until the first CreateAttributeEnts call and is not used for plan
        /// symbols.
        /// </summary>
        protected Dictionary<string, Text> Attributes { get; set; }
        /// <summary>
        /// The previous attribute texts are removed first so repeated activation does not duplicate
        /// them. Attributes are keyed by label, so with duplicate labels the last one wins. With no
        /// block attributes the dictionary is left empty.
        /// </summary>
        private void CreateAttributeEnts(BlockDefinition bd)
        {
            if (Attributes == null)
            {
                Attributes = new Dictionary<string, Text>();
            }
            else
            {
                EntManager.RemoveEntities(Attributes.Values.ToArray());
                Attributes.Clear();
            }
            if (bd.Attributes != null)
            {
                foreach (var item in bd.Attributes.Values)
                {
                    // ConvertAttribute creates the text through EntManager, which is why this
                    // method must run after the Symbol setter has installed the manager that will
                    // be drawn.
                    Attributes[item.Label] = ConvertAttribute(item);
                }
            }

        }

        /// <summary>
        /// Builds the editable Text for one block attribute from its base point, value, height and
        /// alignments. Width is not a CreateText argument, so it is assigned afterwards.
        /// </summary>
        private Text ConvertAttribute(BlockAttribute attribute)
        {
            // Attribute texts are always created in black, whatever colour is stored on the
            // attribute.
            var t = EntManager.CreateText(attribute.Basepoint, attribute.Value, Color.Black, attribute.TextHeight, attribute.HorizontalAlignment,
                attribute.VerticalAlignment);
            t.Width = attribute.Width;
            return t;
        }
        /// <summary>
        /// Copies the layout of one edited attribute text back onto the block attribute with the
        /// same label. SaveSymbol calls it for each entry in Attributes when a riser is saved.
        /// </summary>
        private void UpdateAttributeFromTxt(BlockDefinition bd, string lbl, Text txt)
        {
            // A label is updated only when it exists both here and on the block. Other labels are
            // skipped without notice.
            if (Attributes != null && Attributes.ContainsKey(lbl))
            {
                if (bd.Attributes != null && bd.Attributes.ContainsKey(lbl))
                {
                    var a = bd.Attributes[lbl];
                    a.Basepoint = txt.Basepoint;
                    a.Width = txt.Width;
                    a.HorizontalAlignment = txt.HorizontalAlignment;
                    a.VerticalAlignment = txt.VerticalAlignment;
                    // The height is taken from the font size, so the text's Font is expected to be
                    // set.
                    a.TextHeight = txt.Font.Size;
                }
            }
        }
        #endregion
        #region Symbol Methods

        /// <summary>
        /// Does nothing when no wipeout bar was found. Otherwise it shows the bar only for the plan
        /// symbol and syncs the button check from product.UseWipeoutPlan.
        /// </summary>
        private void SetWipeoutUI(ips.Product product, ProductManager.SymbolVariation type)
        {
            if (rWipeout != null)
            {
                // Wipeout applies only to the plan symbol. The check state mirrors the product's
                // current setting.
                if (type == ProductManager.SymbolVariation.Symbol)
                {
                    rWipeout.Visible = true;
                    if (bWipeout != null) bWipeout.Checked = product.UseWipeoutPlan;
                }
                else
                {
                    rWipeout.Visible = false;
                }
            }
        }

        /// <summary>
        /// Loads a product's plan or riser linework into this designer. The steps run in this
        /// order: record the product and type, update the ribbon, convert occupancy-sensor
        /// properties, replace the entity manager, attach layers, rebuild the view, then redraw.
        /// Only the sensor conversion and the title are guarded against a null product, so callers
        /// pass a product whenever type is Symbol or Riser.
        /// </summary>
        public void SetSymbol(ips.Product product, ProductManager.SymbolVariation type, IXRARIX.BaseDesigner.BaseDesigner schedule)
        {
            ParentSchedule = schedule;
            SelectedClear();            

            SourceProduct = product;
            SymbolType = type;

            // The wipeout controls are set before any linework is loaded and do not depend on it.
            SetWipeoutUI(product,type);

            if (product != null)
            {
                //if the product is a motion sensor then it should have the inbuilt properties
                // converted into this symbol so the user can edit it
                // when the motionsensor is deployed into the layout it will refer back
                // to the OccupancySensorProperties.No properties are lost only added
                var osp = product.GetProperty<OccupancySensorProperties>();
                // This runs before the copy below, so the added sensor point is part of the
                // editable symbol. Removing the property afterwards makes the conversion happen
                // only once per product.
                if (osp != null && product.Model2D != null)
                {
                    // The new point takes the next ID after the highest existing one. For example,
                    // IDs 3, 7 and 12 give 13, and an empty symbol gives 1. Because max starts at
                    // 0, negative IDs are never counted.
                    int max = 0;
                    foreach (var ent in product.Model2D.Symbol)
                    {
                        if (ent.ID > max) max = ent.ID;
                    }
                    // The sensor point is placed at the symbol origin, and its custom coverage
                    // ring and field of view are taken from the occupancy sensor properties.
                    var sp = new SensorPoint(max + 1, new Vector3(0, 0, 0));
                    sp.LensType = "Custom";
                    sp.CustomCoverageRing = osp.RingSymbols;
                    sp.CustomCoverageFOV = osp.FieldOfViewSymbols;
                    var ents = new List<Entity>();
                    // A new array is built because the existing Symbol array has a fixed length.
                    // The original entities keep their order, and the sensor point goes last.
                    ents.AddRange(product.Model2D.Symbol);
                    ents.Add(sp);
                    product.Model2D.Symbol = ents.ToArray();
                    product.RemoveProperty<OccupancySensorProperties>();
                }
            }

            // Without a label, the title passed to the constructor stays in place.
            if(product != null &&  !string.IsNullOrEmpty(product.Label))
                Title = $"{product.Label.RemoveLineBreaks()}";


            if (bImportSymbol != null)
            {
                // The import button is shown only when debugging is enabled in the user settings.
                // Its Tag holds the product ID while the button is visible and an empty string
                // while it is hidden.
                if (Project.Project.Instance.settings.User.DebugEnabled)
                {
                    bImportSymbol.Visible = true;
                    bImportSymbol.Tag = product.ID;
                }
                else
                {
                    bImportSymbol.Visible = false;
                    bImportSymbol.Tag = "";
                }
            }

            if (type == ProductManager.SymbolVariation.Symbol)
            {
                if (product.Model2D == null)
                {
                    // A missing plan model is replaced with an empty block with ID -1, so the
                    // editor opens blank and SaveSymbol has a Model2D to write into.
                    product.Model2D = new BlockDefinition(-1);
                    product.Model2D.Symbol = new Entity[] { };
                }
                if (product.Model2DLayers == null)
                {
                    product.Model2DLayers = new LayerManager();
                    // New layer managers are seeded with sample layers, so the first entities
                    // drawn have layers to land on.
                    product.Model2DLayers.CreateSampleLayers();
                }
                // The plan symbol is edited on a deep copy, so the product's Model2D keeps its old
                // linework until SaveSymbol writes it back.
                Symbol = (product.Model2D.DeepCopy() as BlockDefinition).Symbol;
                // The length is read from the product's own model. It matches the deep copy just
                // loaded.
                if (product.Model2D.Symbol.Length > 0)
                {
                    startedWithLineWork = true;
                }
                // This must follow the Symbol assignment, because SymbolLayers writes to
                // EntManager.Layers and the setter has just replaced EntManager.
                SymbolLayers = product.Model2DLayers;
            }
            else if (type == ProductManager.SymbolVariation.Riser)
            {
                // A riser model that exists but has a null Symbol is replaced as a whole, which
                // discards any attributes it held.
                if (product.RiserModel == null || product.RiserModel.Symbol == null)
                {
                    product.RiserModel = new BlockDefinition(-1);
                    product.RiserModel.Symbol = new Entity[] { };
                }
                if (product.ModelRiserLayers == null)
                {
                    product.ModelRiserLayers = new LayerManager();
                    product.ModelRiserLayers.CreateSampleLayers();
                }
                // Unlike the plan branch, the riser linework is passed to the setter without a
                // DeepCopy.
                Symbol = product.RiserModel.Symbol;
                if (product.RiserModel.Symbol.Length > 0)
                {
                    startedWithLineWork = true;
                }
                // This must run after Symbol is set so the attribute texts are created in the new
                // entity manager rather than the discarded one.
                CreateAttributeEnts(product.RiserModel);
                SymbolLayers = product.ModelRiserLayers;
            }

            // The view is rebuilt around the current EntManager because the Symbol setter replaced
            // the manager the old view pointed at.
            var data = new BaseDesignerData(-1, Guid.NewGuid(), "symbolPlaceHolder");
            data.EntMgr = EntManager ;
            ViewManager = new ViewManager(data);

            // All entities are pushed to the scene before ZoomAll, so the zoom fits the loaded
            // symbol.
            RefreshAllEnts();
            ZoomAll();




            Draw();
        }

        /// <summary>
        /// Saving the designer state saves the symbol. The bool result of SaveSymbol is not used
        /// here.
        /// </summary>
        public override void SaveDesignerState()
        {
            SaveSymbol();
        }

        /// <summary>
        /// Nothing is written and false is returned when there is no product or the symbol has no
        /// entities. An emptied symbol therefore leaves the product's previous linework in place.
        /// Each use of Symbol re-reads the entity manager.
        /// </summary>
        private bool SaveSymbol()
        {
            if (SourceProduct != null && Symbol != null && Symbol.Length > 0)
            {
                if (SymbolType == ProductManager.SymbolVariation.Symbol)
                {
                    // The full entity list, text included, is written first. Text may be stripped
                    // from it below.
                    SourceProduct.Model2D.Symbol = Symbol;
                    SourceProduct.Model2DLayers = SymbolLayers;
                    // Text entities are split out of the current entities so their content can be
                    // kept apart from the linework.
                    var txt = Symbol.Where(x => x is Text);
                    if (txt != null)
                    {
                        SourceProduct.Model2DText = txt.ToArray();
                        SourceProduct.Model2dTextContent = EntityManager.GetStringFromTextEntities(txt.Cast<Text>().ToList());
                        if (Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                        {
                            if (SourceProduct.Type != ips.Product.ObjectType.Luminaire)
                            {
                                // The text is already stored in Model2DText and
                                // Model2dTextContent, so removing it from the linework keeps it.
                                // Luminaires keep their text in the linework (ChangeSymbolStyle
                                // moves the text of controls only).
                                SourceProduct.Model2D.Symbol = Symbol.Except(txt).ToArray();
                            }
                        }
                    }

                    // The cached thumbnail is dropped so it is regenerated from the new linework.
                    Project.Project.Instance.ProductSchedule.ClearThumbnail(SourceProduct.ID);
                }
                else if (SymbolType == ProductManager.SymbolVariation.Riser)
                {
                    // The riser branch writes all entities, with the attribute texts already
                    // removed by the Symbol getter, and then copies attribute positions back by
                    // label.
                    SourceProduct.RiserModel.Symbol = Symbol;
                    SourceProduct.ModelRiserLayers = SymbolLayers;
                    if (Attributes != null)
                    {
                        foreach (var item in Attributes)
                        {
                            // Only position, width, alignment and height are copied back to the
                            // block attributes. The attribute value text is left as it was.
                            UpdateAttributeFromTxt(SourceProduct.RiserModel, item.Key, item.Value);
                        }
                    }
                }
                // Refreshes every layout or symbol-group design that holds inserts of this
                // product.
                if (UpdateDesigners)
                {
                    foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                    {
                        // Every insert of this product in every layout or symbol group is flagged
                        // first, so CheckProductsForRefreshFlag below rebuilds all of them in one
                        // pass.
                        foreach (ProductInsert p in data.EntMgr.GetProductsByProductID(SourceProduct.ID))
                        {
                            p.refreshSymbol = true;
                            p.ResetLableLocation("Label", BlockAttribute.Position.Center);
                        }

                        // Connection end points are refreshed per design, because the rebuilt
                        // symbol can move where connections attach.
                        Project.Project.Instance.Connections.UpdateConnectionEndPoints(data.ID);
                        data.EntMgr.CheckProductsForRefreshFlag();
                    }
                }
                // True means the product was written, whether or not other designers were
                // refreshed.
                return true;
            }
            return false;
        }

        #endregion Symbol Methods

        /// <summary>
        /// Set only when SetSymbol opens a non-empty symbol. It is never cleared in this class, so
        /// it lets the empty-symbol warning apply only to symbols that started with content.
        /// </summary>
        bool startedWithLineWork = false;
        #region DesignerCommand

        /// <summary>
        /// Set by the Close button so that a deactivation during unload skips saving.
        /// ActivateDesigner and DeActivateDesigner both clear it.
        /// </summary>
        public bool dontSaveOnDeactivate;

        /// <summary>
        /// Builds only the form controls. The ribbon, buttons, property panel and import command
        /// stay unset.
        /// </summary>
        public SymbolDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the constructor title, or the product label once SetSymbol has set one.
        /// </summary>
        public override string GetDesignerTitle()
        {
            return Title;
        }

        public override void ActivateDesigner()
        {
            // Cleared on every activation, so leaving the designer afterwards saves again unless
            // Close is pressed.
            dontSaveOnDeactivate = false;
            // Drawing is switched off while the scene is rebuilt and back on before a single
            // redraw.
            DrawOff();
            base.ActivateDesigner();
            IsPage = false;//make sure file tab context acts right
            if (SymbolType == ProductManager.SymbolVariation.Riser)
            {
                // Riser attribute texts are recreated because earlier reads of Symbol removed them
                // from the entity manager.
                CreateAttributeEnts(SourceProduct.RiserModel);
            }
            // The full scene is rebuilt here so the recreated attribute texts are drawn along with
            // the linework.
            RefreshAllEnts();

            DrawOn();
            Draw();
        }

        /// <summary>
        /// Pending additions are sent to the scene before pending removals.
        /// </summary>
        protected void PushEntitiesToOpenGL()
        {
            // This pushes only pending additions and removals, whereas RefreshAllEnts clears and
            // re-adds everything.
            EntManager.GetChanges(out Entity[] add, out Entity[] remove);
            SceneAdd(add, true);
            SceneRemove(remove);
        }

        /// <summary>
        /// Clears the render scene and re-adds every entity of the current manager.
        /// </summary>
        void RefreshAllEnts()
        {
            // With no entity manager the scene is left empty.
            SceneClear();
            if (EntManager != null)
                SceneAdd(EntManager.GetAllEntities(), true);
        }

        /// <summary>
        /// When the render window is not valid, neither the scene nor the project tools in the tool
        /// box are refreshed.
        /// </summary>
        public override void RefreshDesigner()
        {
            if (!IsRenderWindowValid()) return;
            RefreshAllEnts();
            ToolBoxPanel.UpdateProjectTools();

        }

        /// <summary>
        /// Looks the command up by OptionalCommandArgs.Name; CommandID is only passed on to the
        /// base class. View-only commands come first, then undo and redo inside the active command,
        /// then line-edit mode changes, and finally the switch to a new command, which can carry
        /// the selection over.
        /// </summary>
        public override bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            bool handled = false;
            var calledCommand = CMDController.GetCMDByName(OptionalCommandArgs.Name);

            // View-only commands run on their own and leave the active command and its selection
            // untouched.
            if (calledCommand != null && calledCommand.ViewOnly)
            {
                return calledCommand.Execute();
            }

            // This branch runs only while a command is active, so undo, redo and command switching
            // are handled here.
            if (currentCommand != null)
            {
                if (calledCommand != null)
                {
                    // Undo and redo act on the active command's own steps first. Only when there
                    // is nothing to undo does Undo cancel the command. Undo while Select is active
                    // falls through and starts the Undo command in its place.
                    if (calledCommand.Name == "Undo" && currentCommand.HasUndoableSteps)
                    {
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.UndoStep();
                        return true;
                    }
                    else if (calledCommand.Name == "Redo" && currentCommand.HasRedoableSteps)
                    {
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.RedoStep();
                        return true;
                    }
                    else if (calledCommand.Name == "Undo" && currentCommand.Name != "Select")
                    {
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.Cancel();
                        return true;
                    }

                    //not undo or redo drop current command and replace with new command
                    //if a line edit control point is changing mode
                    //do not reset command
                    if (currentCommand is LineEdit lec && calledCommand is LineEdit)
                    {
                        // If the parameter does not parse as an EditMode, the mode stays as it
                        // was, but the request still counts as handled.
                        if (Enum.TryParse(OptionalCommandArgs.OptionalParameter, out LineEdit.EditMode opennum))
                        {
                            lec.Mode = opennum;
                        }
                        return true;
                    }

                    // The selection is carried into the next command only when the outgoing
                    // command chains selection. Otherwise the new command starts with an empty
                    // set.
                    HashSet<Entity> oldSelection = new HashSet<Entity>();
                    // The entities are copied into a new set before Cancel is called, so the set
                    // handed on does not depend on what Cancel does to the old command's
                    // collection.
                    if (currentCommand.ChainSelection)
                    {                        
                        foreach (Entity ent in currentCommand.selectedEntities)
                        {
                            oldSelection.Add(ent);
                        }
                    }

                    // The old command is cancelled before the new one is assigned, so only one
                    // command is ever active.
                    currentCommand.Cancel();
                    currentCommand = calledCommand;
                    if (currentCommand != null)
                    {
                        OpenGLCtl.Focus();//changes focus so lost focus wont be called
                        // The new command gets this designer, its parameter, the status-changed
                        // handler and the carried selection before Start runs.
                        currentCommand.designer = this;
                        currentCommand.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                        currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;
                        currentCommand.selectedEntities = oldSelection;
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.Start();
                        handled = true;
                    }
                }
                else
                {
                    // An unknown command name is refused while a command is active and is not
                    // passed to the base class.
                    return handled;
                }
            }
            else if (calledCommand != null)
            {
                // With no active command, the new command starts on an empty selection. handled
                // stays false on this path, so the base class still receives the call below.
                OpenGLCtl.Focus();//changes focus so lost focus wont be called
                currentCommand = calledCommand;
                currentCommand.designer = this;
                currentCommand.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;
                currentCommand.FocusOpenGLStartCheck();
                currentCommand.Start();
            }

            // The base class is called only when handled is still false, and its result does not
            // change the value that is returned.
            if (!handled && !base.ExecuteCommand(CommandID, OptionalCommandArgs))
            {
                handled = false;
            }
            return handled;
        }

        /// <summary>
        /// Reports every command as complete at once.
        /// </summary>
        public override bool ExecuteCommandComplete(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        /// <summary>
        /// Accepts every command, so ExecuteCommand decides what actually runs.
        /// </summary>
        public override bool CanExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        #endregion DesignerCommand

        #region UndoRedo

        /// <summary>
        /// Undo snapshots are LayoutMemento objects holding the given entities and this designer.
        /// ApplyMemento casts to that type.
        /// </summary>
        public override Memento CreateMemento(ICollection<Entity> ents)
        {
            return new LayoutMemento(ents, this);
        }

        /// <summary>
        /// changeTo is the state being restored. Its entities replace those of changeFrom, and its
        /// zone and layer snapshots are decoded from bytes.
        /// </summary>
        public override void ApplyMemento(Memento changeTo, Memento changeFrom)
        {
            var oldValues = (LayoutMemento)changeTo;
            var newValues = (LayoutMemento)changeFrom;

            var removeEnts = new Entity[] { };
            var addEnts = new List<Entity>();
            if (changeTo.Ents != null)
            {
                addEnts.AddRange(changeTo.Ents);
            }

            if (changeTo != null && changeFrom != null)
            {


                if (EntManager != null)
                {
                    // RemoveEntities returns the entities it actually removed, and these are later
                    // passed on as the scene removals.
                    removeEnts = EntManager.RemoveEntities(changeFrom.Ents);
                    EntManager.TakeUndoRedoEnts(changeTo.Ents);
                }

                // The zone and layer snapshots are decoded with this model, so entity, connection,
                // zone and product definitions are registered on it first.
                var typeModel = ProtoBuf.Meta.TypeModel.Create();
                // Each definition is registered at its CurrentVersion, so the snapshot bytes are
                // read with the current schema.
                EntityManager.DefineEntityMetaInfo(typeModel,EntityManager.CurrentVersion);
                Connection.DefineConnectionMetaInfo(typeModel,Connection.CurrentVersion);
                ZoneController.DefineZoneManagerMetaInfo(typeModel,ZoneController.CurrentVersion);
                ProductManager.DefineProductMetaInfo(typeModel,ProductManager.CurrentVersion);
                // Zones are restored into the project-wide ZoneManager, not just this designer.
                if (oldValues.ZoneMgr != null)
                    Project.Project.Instance.ZoneManager.SetZoneList(
                        ProtobufHelper<ZoneController>.ByteToObject(oldValues.ZoneMgr, typeModel), this);

                // The restored layers are loaded into the existing layer manager through
                // SetLayers, so the manager object itself is kept.
                if (oldValues.LayerMgr != null)
                    EntManager.Layers.SetLayers(ProtobufHelper<LayerManager>.ByteToObject(oldValues.LayerMgr, typeModel));

                // Product blocks are refreshed before the redraw so the inserts show the restored
                // entities.
                var blocks = EntManager.RefreshProductBlocks();
                // The refreshed product blocks, the restored entities and the removed entities are
                // drawn in a single refresh.
                RefreshDesigner(blocks, addEnts.ToArray(), removeEnts);
            }
        }
        #endregion UndoRedo

        private void btnSaveSymbol_Click(object sender, EventArgs e)
        {
            // The warning appears only when saving failed on an empty symbol that was opened with
            // linework. A symbol that started empty closes without a warning and without being
            // saved.
            if (!SaveSymbol() && this.Symbol.Length == 0 && startedWithLineWork)
            {
                UI.ShowMessageBox("Unable to Save Symbol", "Symbol must have at least one entity. Please add some line work or cancel", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            // This is set before unloading so that, if DeActivateDesigner runs while closing, it
            // skips its own save and schedule refresh.
            dontSaveOnDeactivate = true;
            // UnloadDesigner cancels the active command, closes the designer and hands focus back
            // to the parent designer.
            UnloadDesigner();
        }

        /// <summary>
        /// The symbol is saved whatever the parent is. Only a schedule parent also marks the
        /// project dirty and is refreshed.
        /// </summary>
        public override void DeActivateDesigner()
        {
            // Switching away from the designer saves as well, which is why the save button is
            // labelled Close.
            if (!dontSaveOnDeactivate)//if button not clicked
            {
                SaveSymbol();
                // A parent that is not a BaseScheduleDesigner gets the save but no refresh.
                var lbsd = ParentSchedule as BaseScheduleDesigner;
                if (lbsd != null)
                {
                    Project.Project.Instance.IsDirty = true;
                    Project.Project.Instance.UI.SetIsDirty();
                    lbsd.RefreshAfterSymbolChange();
                }
            }
            // The flag is cleared so the next deactivation saves again. ActivateDesigner also
            // clears it.
            dontSaveOnDeactivate = false;
            base.DeActivateDesigner();
        }

        /// <summary>
        /// The order is: cancel the active command, unload through the base class, raise the
        /// close-and-activate event for the parent, then refresh the parent.
        /// </summary>
        public override void UnloadDesigner()
        {
            currentCommand.Cancel();
            base.UnloadDesigner();
            // ParentSchedule is the designer passed to SetSymbol, and this event reactivates it
            // along with closing this one.
            UI.RaiseCloseAndActivateDesigner(ParentSchedule, this);
            // While the project is closing, the parent is not refreshed and no placement command
            // is started.
            if (Project.Project.Instance.isClosing == false)//avoid cross thread
            {
                var l = ParentSchedule as LayoutDesigner;
                if (l != null)
                {
                    // When opened from a layout, closing goes straight back to placing the edited
                    // product there.
                    var command = new PlaceOrientProduct(l);
                    command.product = SourceProduct;
                    // The placement command receives SourceProduct, so the user continues placing
                    // the same product in the layout.
                    l.StartCommand(command);
                }
                var lbsd = ParentSchedule as BaseScheduleDesigner;
                if (lbsd != null)
                {
                    // A schedule parent is marked dirty and refreshed here as well, because the
                    // Close button suppresses this work in DeActivateDesigner.
                    Project.Project.Instance.IsDirty = true;
                    Project.Project.Instance.UI.SetIsDirty();
                    lbsd.RefreshAfterSymbolChange();
                }
            }


        }

        /// <summary>
        /// Has no effect when no product is loaded. Otherwise the change is written to the product
        /// and recorded in both the local log and the event log.
        /// </summary>
        private void btnWipeout_Click(object sender, EventArgs e)
        {
            if (SourceProduct != null)
            {
                // The wipeout flag is written to the product at once, not deferred to SaveSymbol.
                SourceProduct.UseWipeoutPlan = bWipeout.Checked;
                UI.AddLogEntry("", "ToggleSymbolWipeout", "");
                UI.AppCenterAddLogEntry("Toggle Symbol Wipeout", "Product Events");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit dispose, but the base class is called in
            // every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(SymbolDesigner));
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem223 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem224 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem225 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem226 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem227 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem13 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem26 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.btnArray = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem7 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem17 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem57 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem66 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem58 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem39 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem62 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem63 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem60 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem61 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem59 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem65 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem64 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem23 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem34 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem37 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem71 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem36 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem40 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer6 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem41 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem42 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem43 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer10 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem44 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem45 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem46 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer11 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem47 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem48 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem51 = new DevComponents.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // bar1
            this.bar1.Size = new System.Drawing.Size(1224, 29);
            // labelItem1
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 10;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem1.Text = "labelItem1";
            // buttonItem223
            this.buttonItem223.Name = "buttonItem223";
            this.buttonItem223.Text = "buttonItem223";
            // buttonItem224
            this.buttonItem224.Name = "buttonItem224";
            this.buttonItem224.Text = "buttonItem224";
            // buttonItem225
            this.buttonItem225.Name = "buttonItem225";
            this.buttonItem225.Text = "buttonItem225";
            // labelItem2
            this.labelItem2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem2.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingBottom = 1;
            this.labelItem2.PaddingLeft = 10;
            this.labelItem2.PaddingTop = 1;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem2.Text = "labelItem2";
            // buttonItem226
            this.buttonItem226.Name = "buttonItem226";
            this.buttonItem226.Text = "buttonItem226";
            // buttonItem227
            this.buttonItem227.Name = "buttonItem227";
            this.buttonItem227.Text = "buttonItem227";
            // buttonItem13
            this.buttonItem13.Command = this.designerCommand1;
            this.buttonItem13.CommandParameter = "MoveBlockLabel";
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "Move Labels";
            // buttonItem25
            this.buttonItem25.Command = this.designerCommand1;
            this.buttonItem25.CommandParameter = "ChangeLabelSize";
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "Change Size";
            // buttonItem26
            this.buttonItem26.Command = this.designerCommand1;
            this.buttonItem26.CommandParameter = "ToggleLabel";
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Toggle Visibility";
            // buttonItem18
            this.buttonItem18.Command = this.designerCommand1;
            this.buttonItem18.CommandParameter = "ResetLabel";
            this.buttonItem18.Name = "buttonItem18";
            this.buttonItem18.Text = "Reset Locations";
            // btnArray
            this.btnArray.AutoExpandOnClick = true;
            this.btnArray.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnArray.CommandParameter = " ";
            this.btnArray.Image = ((System.Drawing.Image)(resources.GetObject("btnArray.Image")));
            this.btnArray.ImagePaddingHorizontal = 12;
            this.btnArray.ImagePaddingVertical = 4;
            this.btnArray.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnArray.Name = "btnArray";
            this.btnArray.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem5,
            this.buttonItem7});
            this.btnArray.Text = "Array";
            // buttonItem5
            this.buttonItem5.Command = this.designerCommand1;
            this.buttonItem5.CommandParameter = "Array";
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.Text = "By Spacing";
            // buttonItem7
            this.buttonItem7.Command = this.designerCommand1;
            this.buttonItem7.CommandParameter = "ArrayByQuantity";
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "By Quantity";
            // buttonItem17
            this.buttonItem17.AutoExpandOnClick = true;
            this.buttonItem17.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem17.CommandParameter = "";
            this.buttonItem17.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem17.Image")));
            this.buttonItem17.ImagePaddingHorizontal = 10;
            this.buttonItem17.ImagePaddingVertical = 4;
            this.buttonItem17.Name = "buttonItem17";
            this.buttonItem17.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem4,
            this.buttonItem1});
            this.buttonItem17.SubItemsExpandWidth = 14;
            this.buttonItem17.Text = "Scale";
            // buttonItem4
            this.buttonItem4.Command = this.designerCommand1;
            this.buttonItem4.CommandParameter = "Scale";
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.Text = "Scale";
            // buttonItem1
            this.buttonItem1.Command = this.designerCommand1;
            this.buttonItem1.CommandParameter = "ScaleByReference";
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "By Reference";
            // buttonItem57
            this.buttonItem57.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem57.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem57.Image")));
            this.buttonItem57.ImagePaddingHorizontal = 12;
            this.buttonItem57.ImagePaddingVertical = 4;
            this.buttonItem57.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.Text = "Group";
            // buttonItem66
            this.buttonItem66.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem66.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem66.Image")));
            this.buttonItem66.ImagePaddingHorizontal = 12;
            this.buttonItem66.ImagePaddingVertical = 4;
            this.buttonItem66.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem66.Name = "buttonItem66";
            this.buttonItem66.Text = "Ungroup";
            // buttonItem58
            this.buttonItem58.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem58.Command = this.designerCommand1;
            this.buttonItem58.CommandParameter = "Arc";
            this.buttonItem58.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem58.Image")));
            this.buttonItem58.ImagePaddingHorizontal = 12;
            this.buttonItem58.ImagePaddingVertical = 4;
            this.buttonItem58.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem58.Name = "buttonItem58";
            this.buttonItem58.Text = "Arc";
            // buttonItem39
            this.buttonItem39.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem39.Command = this.designerCommand1;
            this.buttonItem39.CommandParameter = "line";
            this.buttonItem39.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem39.Image")));
            this.buttonItem39.ImagePaddingHorizontal = 12;
            this.buttonItem39.ImagePaddingVertical = 4;
            this.buttonItem39.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem39.Name = "buttonItem39";
            this.buttonItem39.Text = "Line";
            // buttonItem62
            this.buttonItem62.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem62.Command = this.designerCommand1;
            this.buttonItem62.CommandParameter = "Circle";
            this.buttonItem62.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem62.Image")));
            this.buttonItem62.ImagePaddingHorizontal = 12;
            this.buttonItem62.ImagePaddingVertical = 4;
            this.buttonItem62.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem62.Name = "buttonItem62";
            this.buttonItem62.Text = "Circle";
            // buttonItem63
            this.buttonItem63.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem63.Command = this.designerCommand1;
            this.buttonItem63.CommandParameter = "Text";
            this.buttonItem63.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem63.Image")));
            this.buttonItem63.ImagePaddingHorizontal = 12;
            this.buttonItem63.ImagePaddingVertical = 4;
            this.buttonItem63.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem63.Name = "buttonItem63";
            this.buttonItem63.Text = "Text";
            // buttonItem60
            this.buttonItem60.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem60.Command = this.designerCommand1;
            this.buttonItem60.CommandParameter = "Rectangle";
            this.buttonItem60.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem60.Image")));
            this.buttonItem60.ImagePaddingHorizontal = 12;
            this.buttonItem60.ImagePaddingVertical = 4;
            this.buttonItem60.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem60.Name = "buttonItem60";
            this.buttonItem60.Text = "Rectangle";
            // buttonItem61
            this.buttonItem61.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem61.Command = this.designerCommand1;
            this.buttonItem61.CommandParameter = "ClosedPolyline";
            this.buttonItem61.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem61.Image")));
            this.buttonItem61.ImagePaddingHorizontal = 12;
            this.buttonItem61.ImagePaddingVertical = 4;
            this.buttonItem61.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.Text = "Polygon";
            // buttonItem59
            this.buttonItem59.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem59.Command = this.designerCommand1;
            this.buttonItem59.CommandParameter = "nGon";
            this.buttonItem59.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem59.Image")));
            this.buttonItem59.ImagePaddingHorizontal = 10;
            this.buttonItem59.ImagePaddingVertical = 4;
            this.buttonItem59.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Text = "Shape";
            // buttonItem65
            this.buttonItem65.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem65.Command = this.designerCommand1;
            this.buttonItem65.CommandParameter = "402";
            this.buttonItem65.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem65.Image")));
            this.buttonItem65.ImagePaddingHorizontal = 10;
            this.buttonItem65.ImagePaddingVertical = 4;
            this.buttonItem65.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem65.Name = "buttonItem65";
            this.buttonItem65.Text = "Callout";
            this.buttonItem65.Visible = false;
            // buttonItem64
            this.buttonItem64.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem64.Command = this.designerCommand1;
            this.buttonItem64.CommandParameter = "402";
            this.buttonItem64.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem64.Image")));
            this.buttonItem64.ImagePaddingHorizontal = 10;
            this.buttonItem64.ImagePaddingVertical = 4;
            this.buttonItem64.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem64.Name = "buttonItem64";
            this.buttonItem64.Text = "Note";
            this.buttonItem64.Visible = false;
            // buttonItem23
            this.buttonItem23.ClickAutoRepeat = true;
            this.buttonItem23.Command = this.designerCommand1;
            this.buttonItem23.CommandParameter = "302";
            this.buttonItem23.GlobalName = "zoomin";
            this.buttonItem23.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem23.Image")));
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "Zoom In";
            this.buttonItem23.Tooltip = "Zoom In (MOUSE SCROLL, PAGE UP)";
            // buttonItem24
            this.buttonItem24.ClickAutoRepeat = true;
            this.buttonItem24.Command = this.designerCommand1;
            this.buttonItem24.CommandParameter = "303";
            this.buttonItem24.GlobalName = "zoomout";
            this.buttonItem24.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem24.Image")));
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "Zoom Out";
            this.buttonItem24.Tooltip = "Zoom Out (MOUSE SCROLL, PAGE DOWN)";
            // buttonItem34
            this.buttonItem34.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem34.Command = this.designerCommand1;
            this.buttonItem34.CommandParameter = "Array";
            this.buttonItem34.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem34.Image")));
            this.buttonItem34.ImagePaddingHorizontal = 10;
            this.buttonItem34.ImagePaddingVertical = 4;
            this.buttonItem34.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem34.Name = "buttonItem34";
            this.buttonItem34.Text = "Array";
            // buttonItem22
            this.buttonItem22.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem22.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem22.Image")));
            this.buttonItem22.ImagePaddingHorizontal = 10;
            this.buttonItem22.ImagePaddingVertical = 4;
            this.buttonItem22.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem22.Name = "buttonItem22";
            this.buttonItem22.Text = "Group";
            // buttonItem21
            this.buttonItem21.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem21.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem21.Image")));
            this.buttonItem21.ImagePaddingHorizontal = 10;
            this.buttonItem21.ImagePaddingVertical = 4;
            this.buttonItem21.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem21.Name = "buttonItem21";
            this.buttonItem21.Text = "Ungroup";
            // buttonItem2
            this.buttonItem2.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.ImagePaddingHorizontal = 10;
            this.buttonItem2.ImagePaddingVertical = 4;
            this.buttonItem2.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "Trim";
            // buttonItem37
            this.buttonItem37.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem37.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem37.Image")));
            this.buttonItem37.ImagePaddingHorizontal = 10;
            this.buttonItem37.ImagePaddingVertical = 4;
            this.buttonItem37.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem37.Name = "buttonItem37";
            this.buttonItem37.Text = "Extend";
            // buttonItem20
            this.buttonItem20.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem20.Command = this.designerCommand1;
            this.buttonItem20.CommandParameter = "Offset";
            this.buttonItem20.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem20.Image")));
            this.buttonItem20.ImagePaddingHorizontal = 10;
            this.buttonItem20.ImagePaddingVertical = 4;
            this.buttonItem20.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "Offset";
            // buttonItem71
            this.buttonItem71.ForeColor = System.Drawing.Color.White;
            this.buttonItem71.Name = "buttonItem71";
            this.buttonItem71.Symbol = "\uF067";
            this.buttonItem71.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.buttonItem71.SymbolSize = 14F;
            this.buttonItem71.Text = "buttonItem4";
            // itemContainer3
            this.itemContainer3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.BeginGroup = true;
            this.itemContainer3.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem36,
            this.buttonItem38,
            this.buttonItem40});
            this.itemContainer3.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // buttonItem36
            this.buttonItem36.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem36.Command = this.designerCommand1;
            this.buttonItem36.CommandParameter = "Array";
            this.buttonItem36.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem36.Image")));
            this.buttonItem36.ImagePaddingHorizontal = 10;
            this.buttonItem36.ImagePaddingVertical = 4;
            this.buttonItem36.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem36.Name = "buttonItem36";
            this.buttonItem36.Text = "Array";
            // buttonItem38
            this.buttonItem38.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem38.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem38.Image")));
            this.buttonItem38.ImagePaddingHorizontal = 10;
            this.buttonItem38.ImagePaddingVertical = 4;
            this.buttonItem38.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem38.Name = "buttonItem38";
            this.buttonItem38.Text = "Group";
            // buttonItem40
            this.buttonItem40.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem40.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem40.Image")));
            this.buttonItem40.ImagePaddingHorizontal = 10;
            this.buttonItem40.ImagePaddingVertical = 4;
            this.buttonItem40.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem40.Name = "buttonItem40";
            this.buttonItem40.Text = "Ungroup";
            // itemContainer6
            this.itemContainer6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer6.BeginGroup = true;
            this.itemContainer6.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer6.Name = "itemContainer6";
            this.itemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem41,
            this.buttonItem42,
            this.buttonItem43});
            this.itemContainer6.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer6.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // buttonItem41
            this.buttonItem41.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem41.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem41.Image")));
            this.buttonItem41.ImagePaddingHorizontal = 10;
            this.buttonItem41.ImagePaddingVertical = 4;
            this.buttonItem41.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem41.Name = "buttonItem41";
            this.buttonItem41.Text = "Trim";
            // buttonItem42
            this.buttonItem42.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem42.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem42.Image")));
            this.buttonItem42.ImagePaddingHorizontal = 10;
            this.buttonItem42.ImagePaddingVertical = 4;
            this.buttonItem42.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem42.Name = "buttonItem42";
            this.buttonItem42.Text = "Extend";
            // buttonItem43
            this.buttonItem43.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem43.Command = this.designerCommand1;
            this.buttonItem43.CommandParameter = "Offset";
            this.buttonItem43.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem43.Image")));
            this.buttonItem43.ImagePaddingHorizontal = 10;
            this.buttonItem43.ImagePaddingVertical = 4;
            this.buttonItem43.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem43.Name = "buttonItem43";
            this.buttonItem43.Text = "Offset";
            // itemContainer10
            this.itemContainer10.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer10.BeginGroup = true;
            this.itemContainer10.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer10.Name = "itemContainer10";
            this.itemContainer10.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem44,
            this.buttonItem45,
            this.buttonItem46});
            this.itemContainer10.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer10.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // buttonItem44
            this.buttonItem44.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem44.Command = this.designerCommand1;
            this.buttonItem44.CommandParameter = "Array";
            this.buttonItem44.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem44.Image")));
            this.buttonItem44.ImagePaddingHorizontal = 10;
            this.buttonItem44.ImagePaddingVertical = 4;
            this.buttonItem44.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem44.Name = "buttonItem44";
            this.buttonItem44.Text = "Array";
            // buttonItem45
            this.buttonItem45.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem45.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem45.Image")));
            this.buttonItem45.ImagePaddingHorizontal = 10;
            this.buttonItem45.ImagePaddingVertical = 4;
            this.buttonItem45.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem45.Name = "buttonItem45";
            this.buttonItem45.Text = "Group";
            // buttonItem46
            this.buttonItem46.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem46.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem46.Image")));
            this.buttonItem46.ImagePaddingHorizontal = 10;
            this.buttonItem46.ImagePaddingVertical = 4;
            this.buttonItem46.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem46.Name = "buttonItem46";
            this.buttonItem46.Text = "Ungroup";
            // itemContainer11
            this.itemContainer11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer11.BeginGroup = true;
            this.itemContainer11.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer11.Name = "itemContainer11";
            this.itemContainer11.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem47,
            this.buttonItem48,
            this.buttonItem51});
            this.itemContainer11.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer11.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // buttonItem47
            this.buttonItem47.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem47.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem47.Image")));
            this.buttonItem47.ImagePaddingHorizontal = 10;
            this.buttonItem47.ImagePaddingVertical = 4;
            this.buttonItem47.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem47.Name = "buttonItem47";
            this.buttonItem47.Text = "Trim";
            // buttonItem48
            this.buttonItem48.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem48.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem48.Image")));
            this.buttonItem48.ImagePaddingHorizontal = 10;
            this.buttonItem48.ImagePaddingVertical = 4;
            this.buttonItem48.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem48.Name = "buttonItem48";
            this.buttonItem48.Text = "Extend";
            // buttonItem51
            this.buttonItem51.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem51.Command = this.designerCommand1;
            this.buttonItem51.CommandParameter = "Offset";
            this.buttonItem51.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem51.Image")));
            this.buttonItem51.ImagePaddingHorizontal = 10;
            this.buttonItem51.ImagePaddingVertical = 4;
            this.buttonItem51.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem51.Name = "buttonItem51";
            this.buttonItem51.Text = "Offset";
            // SymbolDesigner
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1224, 532);
            this.Name = "SymbolDesigner";
            this.Text = "frmCADPage";
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The component container that Dispose releases when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.ButtonItem buttonItem21;
        private DevComponents.DotNetBar.ButtonItem buttonItem22;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem223;
        private DevComponents.DotNetBar.ButtonItem buttonItem224;
        private DevComponents.DotNetBar.ButtonItem buttonItem225;
        private DevComponents.DotNetBar.LabelItem labelItem2;
        private DevComponents.DotNetBar.ButtonItem buttonItem226;
        private DevComponents.DotNetBar.ButtonItem buttonItem227;
        /// <summary>
        /// The zoom buttons are internal rather than private, so other code in the same assembly
        /// can reach them.
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem buttonItem23;
        internal DevComponents.DotNetBar.ButtonItem buttonItem24;
        /// <summary>
        /// The Array, Group, Ungroup, Trim, Extend and Offset items below appear in more than one
        /// container set up in InitializeComponent. The items without a Command do nothing on click
        /// through designerCommand1.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem34;
        private DevComponents.DotNetBar.ButtonItem buttonItem71;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        private DevComponents.DotNetBar.ButtonItem buttonItem37;
        private DevComponents.DotNetBar.ButtonItem buttonItem20;
        private DevComponents.DotNetBar.ItemContainer itemContainer3;
        private DevComponents.DotNetBar.ButtonItem buttonItem36;
        private DevComponents.DotNetBar.ButtonItem buttonItem38;
        private DevComponents.DotNetBar.ButtonItem buttonItem40;
        private DevComponents.DotNetBar.ItemContainer itemContainer6;
        private DevComponents.DotNetBar.ButtonItem buttonItem41;
        private DevComponents.DotNetBar.ButtonItem buttonItem42;
        private DevComponents.DotNetBar.ButtonItem buttonItem43;
        private DevComponents.DotNetBar.ItemContainer itemContainer10;
        private DevComponents.DotNetBar.ButtonItem buttonItem44;
        private DevComponents.DotNetBar.ButtonItem buttonItem45;
        private DevComponents.DotNetBar.ButtonItem buttonItem46;
        private DevComponents.DotNetBar.ItemContainer itemContainer11;
        private DevComponents.DotNetBar.ButtonItem buttonItem47;
        private DevComponents.DotNetBar.ButtonItem buttonItem48;
        private DevComponents.DotNetBar.ButtonItem buttonItem51;
        private DevComponents.DotNetBar.ButtonItem buttonItem13;
        private DevComponents.DotNetBar.ButtonItem buttonItem25;
        private DevComponents.DotNetBar.ButtonItem buttonItem26;
        private DevComponents.DotNetBar.ButtonItem buttonItem18;
        /// <summary>
        /// A drop-down whose two sub-items start the Array command either by spacing or by
        /// quantity.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnArray;
        private DevComponents.DotNetBar.ButtonItem buttonItem5;
        private DevComponents.DotNetBar.ButtonItem buttonItem7;
        /// <summary>
        /// A drop-down whose two sub-items start either a plain scale or a scale by reference.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem17;
        private DevComponents.DotNetBar.ButtonItem buttonItem4;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem57;
        private DevComponents.DotNetBar.ButtonItem buttonItem66;
        private DevComponents.DotNetBar.ButtonItem buttonItem58;
        private DevComponents.DotNetBar.ButtonItem buttonItem39;
        private DevComponents.DotNetBar.ButtonItem buttonItem62;
        private DevComponents.DotNetBar.ButtonItem buttonItem63;
        private DevComponents.DotNetBar.ButtonItem buttonItem60;
        private DevComponents.DotNetBar.ButtonItem buttonItem61;
        private DevComponents.DotNetBar.ButtonItem buttonItem59;
        /// <summary>
        /// The Callout and Note buttons are hidden in InitializeComponent, so they do not appear
        /// unless other code makes them visible.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem65;
        private DevComponents.DotNetBar.ButtonItem buttonItem64;
    }
}
