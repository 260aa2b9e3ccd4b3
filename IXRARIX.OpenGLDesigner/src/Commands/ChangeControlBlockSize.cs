using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Handles changing the scale of the entire project.  This would be when the user
    /// wants to change the scale from 96 DPI to some other scale.
    /// </summary>
    [DisplayName("Change Label Size")]
    public class ChangeControlBlockSize : baseOpenGLCommand
    {
        public string ScaleTxt = "I1/8"; //Scale to switch to in text, with initial 'I' indicating architectural scale
        string newScaleTxt = "";

        public ChangeControlBlockSize(OpenGLDesigner designer) : base(designer)
        {
            // Uses the MatchProperties command ID, not one of its own.
            _id = (int)CommandsOpenGL.MatchProperties;
            _name = "ChangeControlBlockSize";
            _shortcutKey = "tl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "CHANGE CONTROL BLOCK SIZE";
        }

        //Accessors
        public string NewScaleTxt { get { return newScaleTxt; } }

        //Methods
        public override void Start()
        {
            //Check if we have an original scale to pass
            if (!String.IsNullOrEmpty(OptionalParameter))
            {
                ScaleTxt = OptionalParameter;
            }
            //Execute
            Execute();
        }

        public override bool Execute()
        {
            bool arch = false;
            bool scale = false;
            bool metric = false;
            double newNum = 0;
            double newDenom = 0;
            double newScale = StringHelper.GetCustomScale(ScaleTxt, ref arch, ref scale, ref metric, ref newNum, ref newDenom);
           
            //generate scale text to return to user           
            if (newScale > 0)
            {
                //Generate text
                if (scale)
                {
                    // A ratio scale is shown as num/denom" for architectural or num:denom
                    // otherwise, e.g. 1 and 8 give 1/8".
                    newScaleTxt = newNum.ToString() + ((arch) ? "/" : ":") + newDenom.ToString() + ((arch) ? "\"" : "");
                }
                else if (metric)
                {
                    // Metric is shown as dots per centimetre: 96 per inch times 2.54 gives 243.84.
                    double DPICM = (double)(newScale * 2.54);
                    newScaleTxt = DPICM.ToString();
                }
                else
                {
                    // Architectural is shown as 12 divided by the scale with an inch mark, decimal
                    // as 1 divided by the scale; for example a scale of 96 gives 0.125".
                    double display = ((arch) ? 12d : 1d) / newScale; //in architectural feet or decimal feet
                    newScaleTxt = display.ToString() + ((arch) ? "\"" : "");
                }
            }
            else //If the scale has been disabled or set to 1:1
            {
                // Zero or a negative value from parsing falls back to 96, the 1:1 scale.
                newScale = 96; //Then set to 96 PPI (i.e. 1:1 scale)
                newScaleTxt = (arch ? "1/8\"" : "100");
            }

            //Set scale
            designer.EntManager.SetProductScale(newScale);

            //Update control blocks
            designer.EntManager.SensorPatternMgr.CreateAllLayoutProductBlocks();

            HashSet<int> modelProductIDs = new HashSet<int>();
            foreach(Product product in IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Control))
            {
                modelProductIDs.Add(product.ID);
            }

            //Update product values
            foreach (IXRARIX.BaseDesigner.Drawing.ProductInsert product in OGdesigner.EntManager.Products)
            {
                foreach (KeyValuePair<string, BlockAttribute> pair in product.Attributes)
                {
                    // Clearing UserMoved lets the reset below move labels the user had placed by
                    // hand.
                    pair.Value.UserMoved = false; //Allow the labels to be auto-dependent again
                    // set size for model tags
                    if (modelProductIDs.Contains(product.ProductID))
                    {
                        pair.Value.TextHeight = (float)(0.5);
                    }
                    else // set size for general label and sensor tags.
                    {
                        pair.Value.TextHeight = (float)(designer.EntManager.ProductLabelHeight);
                    }

                    //Re-adjust all label offsets
                    pair.Value.TextHeight = (float)(designer.EntManager.ProductLabelHeight);
                    product.ResetLableLocation(pair.Key, pair.Value.Alignment,
                    (pair.Value.Label == "Label") ? (designer.EntManager.SensorPatternMgr.GetProductBlockForCenteringLabel(product.ProductID)) : (designer.EntManager.SensorPatternMgr.GetProductBlockDef(product.ProductID)));
                }
            }

            // repeat block checking for general label and sensor tags
            EntityChanges labelRefreshEntityChanges = designer.EntManager.CheckProductsForRefreshFlag();
            EntityChanges patternEntityChanges = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false);

            // A set, so entities found in more than one source are remove-added only once.
            HashSet<Entity> remAddUpdEnts = new HashSet<Entity>();
            foreach (Entity ent in labelRefreshEntityChanges.CombinedModifiedAdded)
            {
                remAddUpdEnts.Add(ent);
            }
            foreach (Entity ent in patternEntityChanges.CombinedModifiedAdded)
            {
                remAddUpdEnts.Add(ent);
            }
            foreach (Entity ent in OGdesigner.EntManager.Products)
            {
                remAddUpdEnts.Add(ent);
            }

            // Panel locations are redrawn too, so they pick up the new scale.
            foreach (Entity iPanelLoc in OGdesigner.EntManager.BackgroundEntities.Where(x => x is PanelLoc))
            {
                remAddUpdEnts.Add(iPanelLoc);
            }

            OGdesigner.SceneRemove(remAddUpdEnts);
            OGdesigner.SceneAdd(remAddUpdEnts, true);

            //Redraw
            OGdesigner.Draw();

            //Clear selection
            selectedEntities.Clear();
            
            RaiseCommandStatusChanged(StatusTypes.Completed, "");

            return true;
        }
    }
}
