using System.Collections.Generic;
using System.Linq;
using ProtoBuf.Meta;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Drawing;
using System.Reflection;

namespace IXRARIX.Project
{
    /// <summary>
    /// Class to store corrections. 
    /// </summary>
    public class CorrectionsManager
    {
        #region Properties

        /// <summary>
        /// List of all corrections. 
        /// </summary>
        private Dictionary<int, Correction> _Corrections;

        /// <summary>
        /// The saved corrections file and the current version. 
        /// </summary>
        public static string SaveFilename = "Corrections.bin";
        /// <summary>
        /// Passed to DefineCorrectionMgrMetaInfo, which for now always applies the version 1
        /// layout.
        /// </summary>
        public static int CurrentVersion = 1;

        /// <summary>
        /// A way to return the Corrections while still maintaining protected properties. 
        /// </summary>
        public Dictionary<int, Correction> Corrections
        {
            get
            {
                // Returns a copy, so adding or removing keys on the result never changes the
                // manager, though the Correction objects are shared.
                if (_Corrections == null) { return new Dictionary<int, Correction>(); }
                else { return new Dictionary<int, Correction>(_Corrections); }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for Corrections.
        /// </summary>
        public CorrectionsManager()
        {
            _Corrections = new Dictionary<int, Correction>();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Defines the corrections manager meta data.  Handles the save and open processes. 
        /// </summary>
        /// <param name="model"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static RuntimeTypeModel DefineCorrectionMgrMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                // With no model given, the types are registered on the protobuf-net default model.
                model = RuntimeTypeModel.Default;
            }

            // version is not read, and only layout 1 exists.
            model = DefineCorrectionMgrMetaInfo1(model);

            return model;
        }

        /// <summary>
        /// Defining the corrections manager - version 1. 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static RuntimeTypeModel DefineCorrectionMgrMetaInfo1(RuntimeTypeModel model)
        {
            // Guarding on the manager type keeps a second call from adding the same fields twice.
            if (model.IsDefined(typeof(CorrectionsManager)) == false)
            {
                MetaType metaCor = model.Add(typeof(Correction), false);
                // These tags are what stored files are read by, so an existing number must not be
                // renumbered or reused.
                metaCor.Add(1, "_ID");
                metaCor.Add(2, "Done");
                metaCor.Add(3, "DrawingID");
                metaCor.Add(4, "CloudID");
                metaCor.Add(5, "Description");
                metaCor.Add(6, "CreatedBy");
                metaCor.Add(7, "CreatedByUser");
                metaCor.Add(8, "CreatedTime");
                metaCor.Add(9, "AssignedTo");
                metaCor.Add(10, "CorrectionType");
                metaCor.Add(11, "CompletedBy");
                metaCor.Add(12, "CompletedByUser");
                metaCor.Add(13, "CompletedTime");

                MetaType metaCorMgr = model.Add(typeof(CorrectionsManager), false);
                metaCorMgr.Add(1, "_Corrections");
                // After deserializing, OnDeserialized runs to drop or clean broken entries.
                metaCorMgr.SetCallbacks(null, null, null, "OnDeserialized");
            }

            return model;
        }

        /// <summary>
        /// Post-Serialization process:  Clean up Corrections. 
        /// </summary>
        private void OnDeserialized()
        {
            // Corrections always returns a dictionary, so this branch never runs, and a null
            // _Corrections would fail at the Remove below.
            if (Corrections == null)
            {
                _Corrections = new Dictionary<int, Correction>();
            }
            else
            {
                // The keys are copied to an array first, so entries can be removed while looping.
                foreach (int corID in Corrections.Keys.ToArray())
                {
                    // An entry is dropped when its key is negative, it is null, its ID differs
                    // from its key, or its description is blank.
                    if (corID < 0 || Corrections[corID] == null || Corrections[corID].ID != corID || string.IsNullOrWhiteSpace(Corrections[corID].Description))
                    {
                        _Corrections.Remove(corID); //Cleans up corrections and preps for below. 
                    }
                    else
                    {
                        //Check if drawing still exists, remove the drawingID, and potential cloud. 
                        if (Corrections[corID].DrawingID != -1 && Corrections[corID].CloudID != -1)
                        {
                            BaseDesignerData drawData = Project.Instance.GetDrawingData(Corrections[corID].DrawingID);

                            if (drawData == null)
                            {
                                // A missing drawing unlinks both the drawing and the cloud.
                                Corrections[corID].DrawingID = -1;
                                Corrections[corID].CloudID = -1;
                            }
                            else if (drawData.EntMgr == null)
                            {
                                Corrections[corID].DrawingID = -1;
                                Corrections[corID].CloudID = -1;
                            }
                            else
                            {
                                Entity cloud = drawData.EntMgr.GetEntity(Corrections[corID].CloudID);

                                if (cloud == null)
                                {
                                    // When the drawing still exists but the cloud is gone, only
                                    // the cloud link is cleared.
                                    Corrections[corID].CloudID = -1;
                                }
                                else if (!(cloud is RevisionCloud))
                                {
                                    // An entity that is not a RevisionCloud cannot anchor a
                                    // correction.
                                    Corrections[corID].CloudID = -1;
                                }
                            }

                        }




                    }

                }

            }

        }

        #endregion  //Serialization

        #region Control Methods

        /// <summary>
        /// Creates and assigns a new correction. 
        /// </summary>
        /// <returns></returns>
        public Correction CreateCorrection()
        {
            Correction cor = new Correction();
            // The new correction gets the next free ID and is stored in this manager.
            cor.AssignToManager(this);
            return cor;
        }

        /// <summary>
        /// Assigns a correction without creating a new corrections. 
        /// </summary>
        /// <param name="cor"></param>
        /// <returns></returns>
        public bool AssignCorrection(Correction cor)
        {
            if (cor == null) { return false; }
            if (_Corrections == null) { _Corrections = new Dictionary<int, Correction>(); }

            // A negative ID means the correction has no ID yet, so AssignToManager gives it one
            // and then calls back here.
            if (cor.ID < 0)
            {
                //Assign the new correction and update the correction. 
                return cor.AssignToManager(this);
            }
            else if (!_Corrections.ContainsKey(cor.ID))
            {
                // Stored under its own ID, and false is returned if that ID is already taken.
                _Corrections.Add(cor.ID, cor);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a new corrections ID. 
        /// </summary>
        /// <returns></returns>
        public int NewCorrectionID()
        {
            if (_Corrections == null || _Corrections.Count <= 0) { return 0; }
            // The next ID is one more than the largest key, and IDs freed below that are never
            // reused, so {0, 5} gives 6.
            return System.Math.Max(_Corrections.Keys.Max() + 1, 0);
        }

        /// <summary>
        /// Removes a correction given the correction ID. 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool RemoveCorrection(int id)
        {
            if (_Corrections == null) { return false; }
            if (!_Corrections.ContainsKey(id)) { return false; }

            _Corrections.Remove(id);
            return true;
        }

        /// <summary>
        /// Removes the correction from the list. 
        /// </summary>
        /// <param name="cor"></param>
        /// <returns></returns>
        public bool RemoveCorrection(Correction cor)
        {
            if (cor == null) { return false; }

            // Removes whatever is stored under this ID, even if it is a different object.
            return RemoveCorrection(cor.ID);
        }

        #endregion

        #region Get Corrections

        /// <summary>
        /// Returns all corrections unless otherwise set to return true for only incomplete corrections. 
        /// </summary>
        /// <param name="includeDoneCorrections"></param>
        /// <returns></returns>
        public List<Correction> GetAllCorrections(bool includeDoneCorrections = true)
        {
            if (_Corrections == null)
            {
                return new List<Correction>();
            }
            else
            {
                if (includeDoneCorrections)
                {
                    return _Corrections.Values.ToList();
                }
                else
                {
                    return _Corrections.Values.Where(x => x.Done == false).ToList();
                }
            }
        }

        /// <summary>
        /// Returns all the corrections organized by design. 
        /// </summary>
        /// <param name="includeDoneCorrections"></param>
        /// <returns></returns>
        public Dictionary<int, List<Correction>> GetAllCorrectionsByDesign(bool includeDoneCorrections = true)
        {
            if (_Corrections == null)
            {
                return new Dictionary<int, List<Correction>>();
            }
            else
            {
                Dictionary<int, List<Correction>> cors = new Dictionary<int, List<Correction>>();

                foreach (Correction cor in _Corrections.Values)
                {
                    if (includeDoneCorrections || !cor.Done)
                    {
                        if (!cors.ContainsKey(cor.DrawingID))
                        {
                            // Corrections without a drawing all fall under the key -1.
                            cors.Add(cor.DrawingID, new List<Correction>());
                        }

                        cors[cor.DrawingID].Add(cor);
                    }
                }

                return cors;
            }
        }

        /// <summary>
        /// Returns all the corrections on a given drawingID. 
        /// </summary>
        /// <param name="drawID"></param>
        /// <param name="includeDoneCorrections"></param>
        /// <returns></returns>
        public List<Correction> GetAllCorrectionsOnDrawing(int drawID, bool includeDoneCorrections = true)
        {
            if (_Corrections == null)
            {
                return new List<Correction>();
            }
            else
            {
                List<Correction> cors = new List<Correction>();

                foreach (Correction cor in _Corrections.Values)
                {
                    if (includeDoneCorrections || !cor.Done)
                    {
                        if (cor.DrawingID == drawID)
                        {
                            cors.Add(cor);
                        }

                    }
                }

                return cors;
            }
        }

        /// <summary>
        /// Returns the correction as per the correction ID. 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Correction GetCorrection(int id)
        {
            if (_Corrections == null)
            {
                return null;
            }
            else
            {
                if (_Corrections.ContainsKey(id))
                {
                    return _Corrections[id];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns true if the corrections manager has the corrections ID otherwise returns false. 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool HasCorrection(int id)
        {
            return GetCorrection(id) != null;
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Number of open corrections. 
        /// </summary>
        /// <returns></returns>
        public int NumberofIncompleteCorrections()
        {
            // Corrections never returns null, and each use of it copies the dictionary.
            if (Corrections == null) { return 0; }

            int cors = 0;

            foreach (int corID in this.Corrections.Keys)
            {
                if (!Corrections[corID].Done) { cors++; }
            }

            return cors;
        }

        /// <summary>
        /// Returns the cloud correction as per the entity. 
        /// </summary>
        /// <param name="drawID"></param>
        /// <param name="cloudID"></param>
        /// <returns></returns>
        public Correction GetCloudCorrection(int drawID, int cloudID)
        {
            if (Corrections == null)
            {
                return null;
            }
            else
            {
                // Only a linked correction on this drawing with this cloud ID is returned.
                foreach (Correction cor in _Corrections.Values)
                {
                    if (cloudID >= 0 && cor.DrawingID == drawID && cor.CloudID == cloudID)
                    {
                        return cor;
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Sets all corrections that were set in the drawing ID to have a deleted design name and unset the drawing ID. 
        /// </summary>
        /// <param name="drawID"></param>
        public void DrawingDeleted(int drawID, string drawingName)
        {
            // Only positive drawing IDs are handled, so a drawing with ID 0 is skipped.
            if (drawID > 0 && Corrections != null)
            {
                string designName = $"Deleted - {drawingName}";

                // The corrections are collected into a new list first, so removing them here is
                // allowed while looping.
                foreach (Correction cor in GetAllCorrectionsOnDrawing(drawID, true))
                {
                    if (Project.Instance.Properties != null && cor.CreatedByUser == Project.Instance.Properties.CurrentUser)
                    {
                        // The current user's own corrections on the deleted drawing are removed
                        // outright.
                        RemoveCorrection(cor);
                    }
                    else
                    {
                        cor.DrawingID = -1;
                        cor.CloudID = -1;
                        // Other users' corrections are kept, unlinked from the drawing and marked
                        // with "Deleted - " and the drawing name.
                        cor.DeletedDesignName = designName;
                    }

                }

            }

        }

        #endregion
    }
}
