/*
 * Routes the base designer's display settings through the render window. Each setter stores the
 * value and forwards it only when IsRenderWindowValid returns true. Otherwise the write is dropped
 * and not queued. Each getter returns the stored value while the window is valid, or a fixed
 * default otherwise: an empty vector, false, or 21. SelectionWindow converts the base designer's
 * corners and mode into the render window's types before forwarding them.
 */
using Display;
using Display.Math;
using static Display.Picking;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EntityManager1 = IXRARIX.BaseDesigner.EntityManager.EntityManager;

#nullable enable
namespace IXRARIX.OpenGLDesigner
{
    
    public partial class OpenGLDesigner : IXRARIX.BaseDesigner.BaseDesigner
    {
      
        int previewId = 1000000;
        Dictionary<int, HashSet<int>> SceneBlockDefLookup = new Dictionary<int, HashSet<int>>();
        Dictionary<int, int> BlkDefSize = new Dictionary<int, int>();
        private Random clsRandom = new Random();
        private Vector2 lastMouse = new Vector2(0, 0);


        public OpenGLDesigner()
        {
            // Builds the form's designer-generated controls, as is standard for a Windows Forms
            // partial class.
            InitializeComponent();
                   }

        public new Vector2 PageSize
        {
            get
            {
                if (IsRenderWindowValid() == true)
                    return pageSize;                    
                else
                    return new Vector2();
            }
            set
            {
                if (IsRenderWindowValid() == true)
                {
                    // The field is updated before the render window call, so the getter reports
                    // the new size even if that call throws.
                    pageSize = value;
                   renderWindow.SetPageSize(value);
                }
            }
        }                

        protected bool IncludeOffsetsForOpenGLCtlBounds = true;

        public new bool MouseDisplay
        {
            get
            {
                if (IsRenderWindowValid() == true)
                   return mouseDisplay;                                               
                else
                    return false;
            }
            set
            {
                if (IsRenderWindowValid() == true)
                {
                    mouseDisplay = value;
                   renderWindow.SetMouseDisplay(value);
                }
            }
        }
        public new void SelectionWindow(IXRARIX.BaseDesigner.Drawing.Vector3 corner1, IXRARIX.BaseDesigner.Drawing.Vector3 corner2, int windowMode)
        {
            if (IsRenderWindowValid() == true)
            {
                // Only X and Y are kept; the Z of each corner is discarded, and the corners are
                // passed in the order given.
                Vector2 corner1Temp = new Vector2(corner1.X, corner1.Y);
                Vector2 corner2Temp = new Vector2(corner2.X, corner2.Y);
                // A C# cast from int to an enum does no range check, so any integer reaches the
                // render window unchanged.
                var selectionWindowMode = (WindowMode)windowMode;
               renderWindow.SelectionWindow(corner1Temp, corner2Temp, selectionWindowMode);
            }
        }

        public new bool SelectionWindowDisplay
        {
            get
            {
                if (IsRenderWindowValid() == true)
                   return selectionWindowDisplay;                    
                else
                    return false;
            }
            set
            {
                if (IsRenderWindowValid() == true)
                {
                    selectionWindowDisplay = value;  
                   renderWindow.SetSelectionWindowDisplay(value);
                }
            }
        }        
               
        public new int ApertureSize
        {
            get
            {
                if ( IsRenderWindowValid() == true)
                   return apertureSize;
                 else
                    return 21;
            }
            set
            {
                if (IsRenderWindowValid() == true)
                {
                    apertureSize = value;
                    renderWindow.SetApertureSize(value);
                }
            }
        }               

        protected Control? GLParent { get; set; }
        public bool isFirstTimeRefreshed { get; set; }
        public bool showAttributePoints { get; set; }
        public bool showPanelLocs { get; set; }

        protected System.Collections.Generic.Dictionary<int, CameraPosition> SavedCameras =
            new System.Collections.Generic.Dictionary<int, CameraPosition>();

        protected bool InvertGrays
        {
            // Write-only: the value is held by EntityConvert.Invert, and this class keeps no copy
            // to read back.
            set => EntityConvert.Invert = value;
        }

        /// <summary>
        /// Starts as an empty array, so no snap settings exist until one is assigned.
        /// </summary>
        protected EntityManager1.ObjectSnap[] LocalSnapSetting = { };

        /// <summary>
        /// Because the property is static, the perspective field it returns must also be static, so
        /// all designers share one value.
        /// </summary>
        public static bool Perspective => perspective;
    }
}
#nullable restore
