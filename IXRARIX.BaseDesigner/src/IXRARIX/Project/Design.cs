using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Project;
using System.ComponentModel;
using IXRARIX.Common;

namespace IXRARIX.Project
{
    /// <summary>
	/// Class representing a Design object, holds alot of data to display into the projectexplorer.
    /// single typed list holds component IDS, IDs are int from the DesignData.txt file
	/// </summary>
	public class Design
    {

        #region ctor
        /// <summary>
        /// Present the Name and Summary
		/// Creates the physical directory on disk (doesn't write to file).
        /// </summary>
        /// <param name="name"></param>
        /// <param name="summary"></param>
		/// <param name="id"></param>
        public Design(string name, string summary, int id)
        {
			// DesignID is set before the folder is created because DesignDataPath is built from
			// it. isPrintPacket is still false at this point, so the constructor always creates a
			// "design_" folder.
			DesignID = id;
            Title = name;
            Summary = summary;
			try
			{
				// Any failure here is ignored, and the Design is still created without its folder.
				FileIO.CreateAndValidateDirectory(DesignDataPath);
			}
			catch {} //oh well let the err remain silent
        }
        #endregion

		#region INI DATA
		public List<Int32> DesignerDataIDs = new List<int>();

		/// <summary>
		/// Design ID.
		/// </summary>
		[Browsable(false)]
		[Category("Design")]
		public int DesignID { get; set; }

		/// <summary>
		/// Design Name.
		/// </summary>
		[Category("Design")]
		public string Title { get; set; }

		/// <summary>
		/// Design Description.
		/// </summary>
		[Category("Design")]
		public string Summary { get; set; }

        /// <summary>
        /// Is the file a print packet?
        /// </summary>
        [Browsable(false)]
        [Category("Design")]
        public bool isPrintPacket { get; set; }


        #endregion

        #region path handling
        /// <summary>
        /// Folder paths to the design folder(s):
        ///     Layout
        ///     Print
        ///     Compiler
        ///     etc.
        /// </summary>
        public string DesignDataPath
		{
            get
            {
                string baseFolderName = "design_";
                if (isPrintPacket) baseFolderName = "printpacket_";
                // The parts are joined without a separator, so ProjectDataPath must end with a
                // backslash. For example, "C:\Proj\data\" with ID 4 gives
                // "C:\Proj\data\design_4\".
                string _designDataPath = Project.Instance.Properties.ProjectDataPath + baseFolderName + DesignID + "\\";

                return _designDataPath;
            }
		}
        #endregion

        #region Data handling
        public IXRARIX.BaseDesigner.Project.BaseDesignerData GetLayoutDesigner()
        {
            // Returns the first layout drawing in the order of DesignerDataIDs, or null when there
            // is none. IDs with no drawing data are skipped.
            foreach (int id in this.DesignerDataIDs)
        {
                BaseDesignerData printer = Project.Instance.GetDrawingData(id);
                if (printer != null)
               {
                    if (printer.KindOfDesigner == BaseDesignerData.Kind.Layout)
                  {
                return printer;
              }
                }
            }
            return null;
        }
        #endregion

 

        #region component member methods

        /// <summary>
        /// Adds the dataitem being managed by the class ot teh project (singlton) and this design IDs to link drawingDataItem to design
        /// </summary>
        /// <param name="id"></param>
        /// <param name="data"></param>
        /// <returns></returns>
		public BaseDesignerData AddData(int id, BaseDesignerData data) //used for the compiler primary service 
		{
            // The list is a public field and may have been set to null, so it is rebuilt before
            // use.
            if (DesignerDataIDs == null)
            {
                DesignerDataIDs = new List<int>();
            }

            // Duplicate IDs are not checked, so the same ID can be linked more than once.
            DesignerDataIDs.Add(id);
			Project.Instance.AddDesignerData(id, data);
			return data;
			
		}

        private bool RemoveDesignerDataPath(int designerID)
        {
            if (DesignerDataIDs != null && DesignerDataIDs.Contains(designerID))
            {
                // Deletes the drawing's data folder. Returns false when the ID is not linked, no
                // drawing exists for it, the folder is missing, or the delete throws.
                BaseDesignerData Drawing = Project.Instance.GetDrawingData(designerID);
                if (Drawing != null)
                {
                    if (System.IO.Directory.Exists(Drawing.DataPath))
                    {
                        try
                        {
                            string e = string.Empty;
                            FileIO.DeleteEntireDirectory(Drawing.DataPath, true, ref e, false);
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Remove a design component.
		/// </summary>
        public void RemoveDesigner(int designerID)
        {
            if (DesignerDataIDs != null && DesignerDataIDs.Contains(designerID))
            {
                // The ID is unlinked even if deleting the folder failed. List.Remove takes out
                // only the first occurrence of a duplicated ID.
                RemoveDesignerDataPath(designerID);
                DesignerDataIDs.Remove(designerID);
            }
        }
        //Remove overloads
        public void RemoveDesigner(BaseDesignerData designer)
        {
            // A null designer or an ID that is not linked is ignored without error.
            if (DesignerDataIDs != null && designer != null && DesignerDataIDs.Contains(designer.ID))
            {
                RemoveDesigner(designer.ID);
            }
        }

        #endregion

    }
}
