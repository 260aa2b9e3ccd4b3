using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Add Connection Point")]
    public class AddConnectionPoint : baseOpenGLCommand
    {
        private BasepointStep basepoint;
        private RepeatStep repeat;
        private AttributePoint previewPoint;
        List<Entity> created = new List<Entity>();

        public AddConnectionPoint(OpenGLDesigner designer) : base(designer)
        {
            _name = "AddConnectionPoint";
            _shortcutKey = "AddConnectionPoint";
            StatusBarName = "ADD CONNECTION POINT";
            DefineSteps();
        }

        private void DefineSteps()
        {
            //define step to pick the location of the connection point
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to place Connection Point", StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(basepoint, this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to place additional Connection Points or right-click to complete", StatusBarName), "GetBasepoint", 1);

            steps = new List<OperationStep>() { basepoint, repeat };
        }

        public AddConnectionPoint() : base()
        {
        }

        public override void Start()
        {
            //Allow only one connection point in a drawing
            var cp = this.designer.EntManager.GetAllEntities().FirstOrDefault(e => e is ConnectionPoint);
            if (cp != null)
            {
                designer.UI.ShowNotificationBar("Cannot have more than one connection point in a drawing.", IXRARIX.BaseDesigner.AppUIController.NotificationType.Help, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
                RaiseCommandStatusChanged(StatusTypes.Finished, "");
                return;
            }

            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));
            OGdesigner.Focus();//forces keystrokes to route to designer
            designer.PropertyPanel.SetCommandProperties(this); //tell UI we are only interested in certain property categories           
            //Set up starting step and begin
            currentStep = basepoint;
            currentStep.Begin();
        }

        public override bool HandleKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                return true;
            }
            return base.HandleKeyDown(e);
        }

        #region Events

        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                //finish the command
                return Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            //remove the dynamic preview of the previous point
            if (previewPoint != null)
                OGdesigner.PreviewDelete(previewPoint.ID);

            OGdesigner.PreviewStartFrame();

            //Get point under mouse
            OpenGLDesigner.PickPointData data = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints, null, new List<Vector3>());

            //Update display to indicate why we may have picked
            PickPointDisplay(data);

            CreatePreviewEntities();
            previewPoint.Basepoint = data.Point;

            OGdesigner.PreviewAdd(previewPoint);
            OGdesigner.Draw();

            return true;
        }

        #endregion

        public override void CreatePreviewEntities()
        {
            if (previewPoint == null)
            {
                previewPoint = new AttributePoint(OGdesigner.PreviewId(), new BaseDesigner.Drawing.Vector3());
                previewPoint.Color = this.previewColor;
                previewEntities = new Entity[] { previewPoint };
            }
        }

        /// <summary>
        /// Create the Connection point and reset so we can create another
        /// </summary>
        protected override void StepCompleted()
        {
            //Allow only one connection point in a drawing
            if (designer.EntManager.GetAllEntities().Any(e => e is ConnectionPoint))
            {
                designer.UI.ShowNotificationBar("Cannot have more than one connection point in a drawing.", IXRARIX.BaseDesigner.AppUIController.NotificationType.Help, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
                return;
            }

            var cp = designer.EntManager.AddConnectionPoint(new Vector3(basepoint.Location.X, basepoint.Location.Y, 255));
            created.Add(cp);
            OGdesigner.SceneAdd(new Entity[] { cp }, true);
            OGdesigner.Draw();
            basepoint.ReferencePoints.Add(basepoint.Location);
            Execute();
        }

        /// <summary>
        /// Remove anything created by the command when it is cancelled.
        /// </summary>
        public override void Cancel()
        {
            designer.EntManager.RemoveEntities(created);
            OGdesigner.SceneRemove(created);
            created = new List<Entity>();

            previewPoint = null;
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            if (created.Count > 0)
            {
                this.undoRedo.CreateUndo(null);
                this.undoRedo.CreateRedo(created);
                CreateUndoItem(null);
            }

            //done so reset and get ready for a new one
            int count = created.Count;
            created = new List<Entity>();
            previewPoint = null;
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();

            RaiseCommandStatusChanged(StatusTypes.Execute, $"Added {count} connecion points");

            return true;
        }
    }
}
