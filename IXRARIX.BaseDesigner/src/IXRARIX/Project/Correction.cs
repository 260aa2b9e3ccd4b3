using System;
using System.Collections.Generic;
using IXRARIX.Common;
using System.Reflection;

namespace IXRARIX.Project
{
    /// <summary>
    /// Correction Class. 
    /// </summary>
    public class Correction
    {
        #region Properties

        /// <summary>
        /// The list of combo box correction values to choose from. 
        /// </summary>
        public static readonly List<string> CorrectionTypeDefaultComboValues = new List<string> { "Aesthetics", "Against best practice", "Bad Functionality", "Missed Product", "Missed Spec", "Wrong Product" };

        /// <summary>
        /// The unique corrections ID. 
        /// </summary>
        private int _ID = -1;

        /// <summary>
        /// The description of the correction. 
        /// </summary>
        public string Description { get; set; } = "";

        /// <summary>
        /// Which client software was used to create the correction. 
        /// </summary>
        public string CreatedBy { get; set; } = "";

        /// <summary>
        /// The user who created the correction. 
        /// </summary>
        public string CreatedByUser { get; set; } = "";

        /// <summary>
        /// A string time when the correction was created. 
        /// </summary>
        public string CreatedTime { get; set; } = "";

        /// <summary>
        /// Who the correction was assigned to. 
        /// </summary>
        public string AssignedTo { get; set; } = "";

        /// <summary>
        /// The Property Type of the correction. 
        /// </summary>
        public string CorrectionType { get; set; } = "";

        /// <summary>
        /// The client that the correction was completed by. 
        /// </summary>
        public string CompletedBy { get; set; } = "";

        /// <summary>
        /// The user that the correction was completed by. 
        /// </summary>
        public string CompletedByUser { get; set; } = "";

        /// <summary>
        /// A string text field for when the correction was completed. 
        /// </summary>
        public string CompletedTime { get; set; } = "";

        /// <summary>
        /// Whether or not the correction is done. 
        /// </summary>
        public bool Done { get; set; }

        /// <summary>
        /// A place to save the drawingID. 
        /// </summary>
        public int DrawingID = -1;

        /// <summary>
        /// A place to save a cloud ID. 
        /// </summary>
        public int CloudID = -1;

        /// <summary>
        /// A string for a deleted design name if a design is deleted from the cloud. 
        /// </summary>
        public string DeletedDesignName { get; set; }

        /// <summary>
        /// Correlates to the correction ID. 
        /// </summary>
        public int ID
        {
            // Read-only, so only AssignToManager can set a real ID.
            get { return _ID; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Empty Constructor for a Correction Object. 
        /// </summary>
        public Correction() { }

        #endregion

        /// <summary>
        /// Makes a deep copy of a corrections. 
        /// </summary>
        /// <returns></returns>
        public Correction DeepCopy()
        {
            Correction cor = new Correction();
            // The copy has no ID and only gets one when assigned to a manager.
            cor._ID = -1;
            // Only properties with public getters and setters are copied, so the DrawingID and
            // CloudID fields are left at -1, and strings are shared, which is harmless since
            // strings can't be changed.
            foreach (PropertyInfo pro in this.GetType().GetProperties())
            {
                // GetSetMethod(true) is non-null whenever CanWrite is true, so IsPublic can be
                // read here.
                if (pro.CanWrite && pro.CanRead && pro.GetSetMethod(true).IsPublic)
                {
                    // This loop never touches _ID, DrawingID or CloudID.
                    pro.SetValue(cor, pro.GetValue(this));
                }

            }

            return cor;
        }

        /// <summary>
        /// Assigns a correction to a manager and updates the correction ID. 
        /// </summary>
        /// <param name="mngr"></param>
        /// <returns></returns>
        public bool AssignToManager(CorrectionsManager mngr)
        {
            if (mngr == null) { return false; }
            // Only an unassigned correction gets a new ID, and one with an ID keeps it.
            if (ID < 0) { _ID = mngr.NewCorrectionID(); }
            // Returns false if a different correction already holds this ID.
            return mngr.AssignCorrection(this);
        }

        #region == of C# Overrides

        /// <summary>
        /// Explicit Equals Operator. 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool operator ==(Correction x, Correction y)
        {
            //Corrections are equal if both are null. 
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return true;
            }

            //Corrections are unequal if one or the other are null. 
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            //Loop through all substantiative values to ensure they're all equal. 
            foreach (PropertyInfo item in x.GetType().GetProperties())
            {
                //Ensure the values can be set and read only from within this class. 
                if (item.CanWrite && item.CanRead && item.GetSetMethod(true).IsPublic)
                {

                    //If the values don't match, then the corrections are unequal. 
                    if (!Equals(item.GetValue(x), item.GetValue(y)))
                    {
                        return false;
                    }
                }


            }

            //No properties ever were unequal. 
            return true;
        }

        /// <summary>
        /// Explicit Not Equals Operator.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool operator !=(Correction x, Correction y)
        { return !(x == y); }

        /// <summary>
        /// Object Equals Override.  Converts object to correction and calls correction == operator. 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Null or any object that is not a Correction compares as unequal.
            return obj is Correction && this == (Correction)obj;
        }

        /// <summary>
        /// Returns the hashcode.  Comparing all of the essential properties for a correction. 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Each field is mixed in with a fixed multiplier. Overflow wraps around because C#
            // arithmetic is unchecked by default.
            int hashCode = 257350251;
            // Only the properties that == compares are hashed, so ID, DrawingID and CloudID are
            // left out and equal corrections always hash alike.
            hashCode = hashCode * -1521134295 + Done.GetHashCode();
            // EqualityComparer handles null strings, such as an unset DeletedDesignName.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CreatedBy);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CreatedByUser);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CreatedTime);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AssignedTo);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CorrectionType);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CompletedBy);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CompletedByUser);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CompletedTime);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DeletedDesignName);
            return hashCode;
        }

        #endregion
    }
}
