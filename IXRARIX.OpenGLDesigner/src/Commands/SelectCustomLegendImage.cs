/*
 * Crops part of an image frame and saves it as a chosen product's custom legend PNG in that
 * product's data folder. The steps run select, repeat, pt1, pt2; once an ImageFrame is among the
 * selected entities, CheckForSelectedImage jumps straight to pt1. After the first corner, mouse
 * moves draw a rubber-band rectangle. Execute checks the corners against the image, asks for a
 * product, crops through CropImagePoly and ImageHelper, replaces any previous legend file and
 * records the new file name on the product.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.OpenGLDesigner.Commands
{
	[DisplayName("Select Custom Legend Image")]
	public class SelectCustomLegendImage : baseOpenGLCommand
	{
		/// <summary>
		/// Nothing in this class resets this field, so a later Start on the same instance finds it
		/// set and goes straight to corner picking.
		/// </summary>
		private ImageFrame imgToCrop;
		private SelectionStep select;
		private RepeatStep repeat;
		private BasepointStep pt1;
		private BasepointStep pt2;


		public SelectCustomLegendImage(OpenGLDesigner designer) : base(designer)
		{
			_id = 153;
			_name = "SelectCustomLegendImage";
			_shortcutKey = "";
			StatusBarName = "SELECT CUSTOM LEGEND IMAGE";

			showEndButton = true;
			DefineSteps();
		}

		private void DefineSteps()
		{
			steps = new List<OperationStep>();

			select = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click the image or background to get the custom legend image from", StatusBarName), "Select");
			// The selection ignores global and layer filters, so an image can be picked wherever
			// it sits.
			select.UseGlobalFilters = false;
			select.UseLayerFilters = false;

			repeat = new RepeatStep(select, this, StatusTypes.Prompt, string.Format("{0} - Left-click the image or background to get the custom legend image from", StatusBarName), "GetBasepoint");

			pt1 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click first corner of image or backround", StatusBarName), "GetBasepoint");
			pt2 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click second corner", StatusBarName), "GetBasepoint");
			// With snapping off, the corners are the raw click positions.
			pt2.UseSnap = pt1.UseSnap = false;

			// CheckForSelectedImage jumps to index 2, so pt1 must stay third in this list.
			steps = new List<OperationStep>() { select, repeat, pt1, pt2 };
		}

		protected override void StepCompleted()
		{
			// Completing a corner step does nothing here; only the two selection steps trigger the
			// image check.
			if (currentStep == select || currentStep == repeat)
			{
				CheckForSelectedImage();
			}
		}

		public bool CheckForSelectedImage()
		{
			if (selectedEntities.Count > 0)
			{
				// If several image frames are selected, the last one in the list is used.
				foreach (var ent in selectedEntities)
				{
					if (ent is ImageFrame img)
					{
						imgToCrop = img;
					}
				}
			}
			if (imgToCrop != null)
			{
				// Jumps to the first corner step and marks both selection steps complete so they
				// are treated as done.
				stepID = 2;
				currentStep = steps[stepID];
				select.Complete = true;
				repeat.Complete = true;
				currentStep.Begin();
				return true;
			}
			return false;
		}

		public override bool HandleMouseMove(MouseEventArgs e)
		{
			if (pt1.Complete)
			{
				OGdesigner.PreviewStart();

				Vector3 p = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);

				List<Vector3> pts = new List<Vector3>();
				// Example: pt1 (1,1) and mouse at (4,3) give the closed outline (1,1), (1,3),
				// (4,3), (4,1), (1,1).
				pts.Add(pt1.Location);
				pts.Add(new Vector3(pt1.Location.X, p.Y, 0));
				pts.Add(p);
				pts.Add(new Vector3(p.X, pt1.Location.Y, 0));
				pts.Add(pt1.Location);

				Polyline rect = new Polyline(OGdesigner.PreviewId(), pts.ToArray()) { Color = previewColor };

				OGdesigner.PreviewAdd(rect);
				OGdesigner.Draw();
				return true;
			}
			// Before the first corner exists, mouse moves get the base handling.
			return base.HandleMouseMove(e);
		}

		public override bool HandleMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// A right-click cancels, but the event is still passed to the base handler.
				Cancel();
			}
			return base.HandleMouseUp(e);
		}

		public override void Start()
		{
			// The command refuses to start when the project has no product schedule or no items.
			if (Project.Project.Instance.ProductSchedule == null || Project.Project.Instance.ProductSchedule.Items == null)
			{
				designer.UI.ShowNotificationBar("There are no products in this project to choose a legend image for", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);
				return;
			}
			else
			{
				bool hasProducts = false;
				// Stops at the first luminaire product; without one the command does not start.
				foreach (var p in Project.Project.Instance.ProductSchedule.Items)
				{
					if (p.Type == Product.ObjectType.Luminaire || p.Type == Product.ObjectType.Luminaire)
					{
						hasProducts = true;
						break;
					}
				}
				if (!hasProducts)
				{
					designer.UI.ShowNotificationBar("There are no products in this project to choose a legend image for", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);
					return;
				}
			}


			// If an image is already known, CheckForSelectedImage has already moved to pt1;
			// otherwise selection starts from the first step.
			if (!CheckForSelectedImage())
			{
				currentStep = steps[0];
				currentStep.Begin();
				RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Left-click the image or background to get the custom legend image from", StatusBarName));
			}
		}

		public override void Cancel()
		{
			// Only raises a Cancelled status; every failed check in Execute calls this and then
			// returns true.
			RaiseCommandStatusChanged(StatusTypes.Cancelled, string.Format("{0} - Command Canceled", StatusBarName));
		}

		public override bool Execute()
		{
			OGdesigner.PreviewEnd();

			OGdesigner.HiLiteClear();

			// A missing corner or image ends the command with a cancel.
			if (!pt1.Complete || !pt2.Complete || imgToCrop == null)
			{
				Cancel();
				return true;
			}
			else
			{
				// Equal X or Y values, such as (2,3) and (2,7), would give a zero-area crop.
				if (pt1.Location.X == pt2.Location.X || pt1.Location.Y == pt2.Location.Y)
				{
					designer.UI.ShowNotificationBar("Cannot choose same X or Y values for both points", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);
					Cancel();
					return true;
				}

				//check the image and make sure the crop shape is inside the bg
				//cast our ImageFrame to a rectangle so we can get it's vertices quickly
				Vector3[] imgVertices = ((BaseDesigner.Drawing.Rectangle)imgToCrop).GetVertices();

				//figure out if the user selected corners fit in the image
				if (!GeometryUtilities.IsPointInPolygon(imgVertices, pt1.Location) || !GeometryUtilities.IsPointInPolygon(imgVertices, pt2.Location))
				{
					designer.UI.ShowNotificationBar("Search image must be within background image", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);
					Cancel();
					return true;
				}

				IXRARIX.BaseDesigner.Information.Product selectedProd = null;
				//ask the user what product to choose
				using (frmSelectProduct frmProd = new frmSelectProduct())
				{
					// A product is taken only when the dialog closes with OK.
					if (frmProd.ShowDialog(designer) == DialogResult.OK) selectedProd = frmProd.selectedProduct;
				}
				// DataPath is needed because the save folder is built from it.
				if (selectedProd == null || selectedProd.DataPath == null)
				{
					Cancel();
					return true;
				}

				//now that a product is chosen, we can crop
				//create the points
				List<Vector3> cropCorners = new List<Vector3>();
				// With a zero offset, the corners are exactly the picked points; the list closes
				// the loop by repeating pt1.
				Vector3 cropPointOffset = new Vector3(0, 0, 0);
				cropCorners.Add(pt1.Location + cropPointOffset);
				cropCorners.Add(new Vector3(pt1.Location.X, pt2.Location.Y, 0) + cropPointOffset);
				cropCorners.Add(pt2.Location + cropPointOffset);
				cropCorners.Add(new Vector3(pt2.Location.X, pt1.Location.Y, 0) + cropPointOffset);
				cropCorners.Add(pt1.Location + cropPointOffset);

				//convert the crop points into an object we can use for the ImageHelper.PerformCrop method.  These points are measured in
				//percentages based off the size of the image bounds
				RectangleF finalBounds = new RectangleF(0, 0, 1, 1);
				BaseDesigner.Drawing.Rectangle boundRect = new BaseDesigner.Drawing.Rectangle(-1);
				// finalBounds starts as the whole unit rectangle and is passed by reference so the
				// conversion can update it alongside the returned percentage points.
				List<PointF> imgPointsF = CropImagePoly.ConvertBoundaryToPercentage(imgToCrop, cropCorners, ref finalBounds, ref boundRect);

				//get the file name of the iamge
				FileInfo fi = new FileInfo(imgToCrop.Filename);

				//finally, lets crop the image
				Bitmap croppedBMP = ImageHelper.PerformCrop(imgToCrop.GetActiveImagePath, finalBounds, imgPointsF);

				//check to make sure the crop worked and didn't produce a null image
				if (croppedBMP == null)
				{
					designer.UI.ShowNotificationBar("Failed to update product image due to error cropping image", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime);
					Cancel();
					return true;
				}

				//next we need to delete the old file AND set the image filenames correctly
				string imgName = "CustomLegendImg.png";
				
				// Every product uses the same file name, kept apart by each product's own folder
				// under the project products path.
				string savePath = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, selectedProd.DataPath);
				string fullFileName = Path.Combine(savePath, imgName);

				//try to delete the old file
				try
				{
					// A missing folder is just created; an existing one first has the product's
					// previous legend file and any file with the fixed name deleted.
					if (!Directory.Exists(savePath)) Directory.CreateDirectory(savePath);
					else
					{
						//clear out old file IF exists
						if (selectedProd.CustomLegendImageFile != null)
						{
							if (File.Exists(Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, Path.Combine(selectedProd.DataPath, selectedProd.CustomLegendImageFile))))
							{
								File.Delete(Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, Path.Combine(selectedProd.DataPath, selectedProd.CustomLegendImageFile)));
							}
							// The reference is cleared before saving, so if the save then fails
							// the product is left with no custom legend file.
							selectedProd.CustomLegendImageFile = null;
						}
						if (File.Exists(fullFileName))
						{
							File.Delete(fullFileName);
						}
					}
					croppedBMP.Save(fullFileName, ImageFormat.Png);
					// The file name is recorded only after the PNG has been written.
					selectedProd.CustomLegendImageFile = imgName;
				}
				catch
				{
					// Any exception while creating, deleting or saving shows this warning and
					// cancels.
					designer.UI.ShowNotificationBar("Failed to update product image due to error saving file", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime);
					Cancel();
					return true;
				}


				//now that everything is saved, we need to alert the user
				designer.UI.ShowNotificationBar("Custom legend image set for product.", AppUIController.NotificationType.Success, AppUIController.ShortNotificationTime);

				RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Custom legend image selected for product", StatusBarName));
				return true;
			}
		}
	}
}
