using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.Reflection;
using System.Security.Cryptography;
using System.Linq;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.Project
{
    [Serializable()]
    public class ProjectProperties : IProjectFolders
    {
        #region constructor
        public ProjectProperties()
        {
            // Title blocks are kept in sync across layouts by default for new projects.
            this.SyncTitleBlocks = true;
            this.Company = "Northwind Systems";                       
        }
        #endregion

        #region ATOMIC VARS
        public int CloudID { get; set; }
        public int AtomicID { get; set; }
        #endregion

        /// <summary>
        /// Project Name.
        /// </summary>
		public string Title { get; set; }

        /// <summary>
        /// Project Description.
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// Agency Project Number.
        /// </summary>
        public string ProjectNumber { get; set; }

        /// <summary>
        /// Prepared For.
        /// </summary>
        public string PreparedFor { get; set; }

        /// <summary>
        /// Stores starting ID for objects. To be used when importing other circuits.
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public int StartingID { get; set; } = 1;

        #region Project Street Info
        /// <summary>
        /// Street Address of the Project.
        /// </summary>
        public string Street { get; set; } = "";

        /// <summary>
        /// City of the Project.
        /// </summary>
        public string City { get; set; } = "";

        /// <summary>
        /// State of the Project.
        /// </summary>
        public string State { get; set; } = "";

        /// <summary>
        /// Zip of the Project.
        /// </summary>
        public string Zip { get; set; } = "";

        #endregion

        #region LOAD UI STRINGS FOR RESOURCES
        /// <summary>
        /// Project Location Path.
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string FileName { get; set; }


        /// <summary>
        /// Your Windows User Name.
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string CurrentUser { get; set; }

        /// <summary>
        /// Project Data Path.
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string ProjectDataPath { get; set; }

        /// <summary>
        /// Project Products Path.
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string ProjectProductsPath { get; set; }


        /// <summary>
        /// Common Application Path (%AppData%)
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string CommonApplicationPath { get; set; }

        public string LanvatiaErrorLogs
        {
            get
            {
                // Returns null instead of calling Path.Combine, which throws when given null.
                if(CommonApplicationPath == null)
                {
                    return null;
                }
                return System.IO.Path.Combine(CommonApplicationPath, "Upload Error Logs");
            }
        }

        /// <summary>
        /// Common Products Path (%common apps path%\All Users.)
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string CommonProductsPath { get; set; }

        /// <summary>
        /// Temp Path.
        /// </summary> 
        [Category("File")]
        [ReadOnly(true)]
        public string ProjectTempPath { get; set; }


        /// <summary>
        /// Project Submittal Path (%startath%project\submittals)
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string ProjectSubmittalPath { get; set; }

        /// <summary>
        /// Common Submittal Path (%cmn%\submittals\templates)
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string CommonSubmittalPath { get; set; }
        
        /// <summary>
        /// Scratch Path.
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public string CommonScratchPath { get; set; }

        /// <summary>
        /// ReadOnly Gets Set when Secured Version Of File
        /// </summary>
        [Category("File")]
        [ReadOnly(true)]
        public bool ReadOnly { get; set; }

        #endregion

        #region created and modified properties
        /// <summary>
        /// Windows User.
        /// </summary>
        [Category("Created")]
        [ReadOnly(true)]
        public string CreatedBy { get; set; }

        [Category("Created")]
        [ReadOnly(false)]
        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
        #endregion///

        /// <summary>
        /// Last App Version used to save project.
        /// </summary>
        public string LastSavedApplicationVersion { get; set; }

        /// <summary>
        /// Company of project.
        /// </summary>
        [Category("Project")]
        public string Company { get; set; }

        /// <summary>
        /// Agency Number of project.
        /// </summary>
        [Category("Project")]
        public string AgencyNumber { get; set; }

        /// <summary>
        /// Should titleblocks be kept in sync across layouts, titleblock plugin.
        /// </summary>
        [Category("Project")]
        public bool SyncTitleBlocks { get; set; }


        /// <summary>
        /// Is the file version compatible with the app.
        /// 0 = yes (any updated versions of product run by user is compatible), 1 = No (need to upgrade app to open)
        /// </summary>
        public int Compatibility { get; set; }


        public double ProjectCeilingHeight { get; set; }

        public string ProjectCodeType { get; set; }

        #region Customer Logo
        //Customer Logo
        string _logoFilename = "";
        public string ProjectLogoFile
        {
            get { return _logoFilename; }
            // Clearing the cached size makes LogoImageSize reread the new file the next time it is
            // asked for.
            set
            {
                _logoFilename = value;
                _lastLogoSize = new Size();
            }
        }

        public Guid LANVATIASiteGuid { get; set; }
        public Guid LANVATIAProjectGuid { get; set; }
        public string LANVATIAAccesQRIconPath { get; set; }

        /// <summary>
        /// Get the Full Logo Filename Path
        /// </summary>
        public string ProjectLogoPath
        {
            get
            {
                if (string.IsNullOrEmpty(this.ProjectLogoFile))
                    return string.Empty;
                // ProjectDataPath must be set whenever a logo file is set, because Path.Combine
                // throws on null.
                return Path.Combine(this.ProjectDataPath, ProjectLogoFile);
            }
        }

        //calculatate the size of the logo when requested, this functionality should bet here, but it may be better if project logo manager init the logo and keeps track of file changes
        private Size _lastLogoSize;
        public Size LogoImageSize
        {
            get
            {
                // A zero width or height means the logo has not been measured yet or could not be
                // found. While the file is missing, every read checks the disk again.
                if (_lastLogoSize.Width == 0 || _lastLogoSize.Height == 0)
                    SetLogoImageSize();
                    
                return _lastLogoSize;
            }
        }

        /// <summary>
        /// Resets the cached size first, so a missing file leaves an empty Size. The Bitmap is
        /// disposed at once so the image file is not kept locked. An existing file that is not a
        /// valid image makes the Bitmap constructor throw.
        /// </summary>
        public void SetLogoImageSize()
        {
            _lastLogoSize = new Size();

            if (File.Exists(this.ProjectLogoPath))
            using (Bitmap image = new Bitmap(this.ProjectLogoPath))
            {
                _lastLogoSize = image.Size;
            }
        }

        /// <summary>
        /// Used in autogeneration for risers::added uses the riser#.png
        /// </summary>
        public bool AutogenerateRisers { get; set; }

        /// <summary>
        /// Defines the paper size to use when automating print of risers.
        /// Required to properly size the riser diagram automatically.
        /// </summary>
        public string RiserPageSize { get; set; }

        /// <summary>
        /// Defines the max number of columns in the autogenerated Risers per page.
        /// </summary>
        public int RiserMaxCols { get; set; }

        /// <summary>
        /// Defines the max rows in the autogeneratedd Riser per page.
        /// </summary>
        public int RiserMaxRows { get; set; }

        /// <summary>
        /// Defines the maximum rows for networks in either Room or SSI Risers
        /// Controlled in UI by a special checkbox for this setting.
        /// </summary>
        public int RiserMaxNetRows { get; set; }


        /// <summary>
        /// Include roomless Risers during autogeneration of Risers.
        /// </summary>
        public bool IncludeRoomlessRisers { get; set; }

        /// <summary>
        /// Include SSI Risers during autogeneration
        /// </summary>
        public bool IncludeSSIRisers { get; set; }

        /// <summary>
        /// Include unconnected SSI Risers during autogeneration
        /// Only valid if IncludeSSIRisers is also true.
        /// </summary>
        public bool IncludeUnconnectedSSIRisers { get; set; }

        /// <summary>
        /// List of connection wire types to include auto generation riser printings.
        /// </summary>
        public List<WireConnectionRule.ConnectionWire> IncludedRiserWireTypes { get; set; }


        public string InitialTemplateFilename { get; set; }


        #endregion

        #region Titleblock
        /// <summary>
        /// Stores the titleblock filename regardless if user is using plugin or UI,
        /// TitleBlockPath maps the filename to a specific location.
        /// </summary>
        public string TitleBlockFile { get; set; } = "";

        /// <summary>
        /// Get the Full Titleblock Filename Path
        /// </summary>
        public string TitleBlockPath
        {
            get
            {
                if (string.IsNullOrEmpty(this.TitleBlockFile))
                    return "";
                // Same rule as the logo path. An empty TitleBlockFile returns "" without touching
                // ProjectDataPath.
                return Path.Combine(this.ProjectDataPath, this.TitleBlockFile);
            }
        }

        /// <summary>
        /// property stores the loaded titleblock symbol
        /// </summary>
        public Entity[] TitleblockSymbol { get; set; }

        #endregion

        #region file versioning
        /// <summary>
        /// Initialized here so a newly constructed object always has a FileVersioning instance.
        /// </summary>
        public FileVersioning Versioning = new FileVersioning();
        /// <summary>
        /// File/data versioning. Enables backwards/forwards compatibility.
        /// </summary>
        public class FileVersioning
        {
            public int Project { get; set; }
            public int Layout { get; set; }
            public int Print { get; set; }
            public int Riser { get; set; }
            public int EntityManager { get; set; }
            public int ProductManager { get; set; }
            public int ZoneManager { get; set; }
            public int ConnectionManager { get; set; }
        }
        #endregion

        #region helpers

        /// <summary>
        /// The property manages Setting the ReadOnly Decoration attribute for a property
        /// fixes ProjectFileName problem
        /// </summary>
        /// <param name="ParentClass"></param>
        /// <param name="PropertyName"></param>
        /// <param name="Value"></param>
        public void SetPropertyReadOnly(object ParentClass, string PropertyName, bool Value)
        {
            try
            {
                // TypeDescriptor hands back the attribute instance shared by that property across
                // the type. Changing it therefore affects every ProjectProperties object and every
                // property grid showing it, not just ParentClass. PropertyName must name a
                // property that exists on the type.
                ReadOnlyAttribute OurAttribute = (ReadOnlyAttribute)TypeDescriptor.GetProperties(ParentClass.GetType())[PropertyName].Attributes[typeof(ReadOnlyAttribute)];
                // ReadOnlyAttribute has no setter, so its private backing field is written through
                // reflection.
                FieldInfo OurField = OurAttribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
                OurField.SetValue(OurAttribute, Value);
            }
            catch (Exception)
            {
                // Every failure, including an unknown property name or a null ParentClass, ends up
                // as this one exception, and the original exception is not kept as its inner
                // exception.
                throw new Exception("Cannot set property decoration.");
            }
        }

        #region Formatted Properties

        /// <summary>
        /// Get the Full Address
        /// </summary>
        public string FullAddress
        {
            get
            {
                // With Street and City both set the result is "Street, City, State Zip". With City
                // only it is "City, State Zip". Otherwise the parts are joined with spaces. The
                // outer Trim only removes spaces at the two ends.
                if (string.IsNullOrEmpty(this.Street) && string.IsNullOrEmpty(this.City) &&
                    string.IsNullOrEmpty(this.State) && string.IsNullOrEmpty(this.Zip))
                return string.Empty;

                else if (!string.IsNullOrEmpty(this.Street) && !string.IsNullOrEmpty(this.City))
                return (this.Street + ", " + this.City + ", " + this.State + " " + this.Zip).Trim();

                else if (!string.IsNullOrEmpty(this.City))
                return (this.City + ", " + this.State + " " + this.Zip).Trim();

                else
                return (this.Street + " " + this.City + " " + this.State + " " + this.Zip).Trim();
            }
        }

        /// <summary>
        /// "City, State"
        /// </summary>
        public string CityState
        {
            get
            {
                if (string.IsNullOrEmpty(this.City) && string.IsNullOrEmpty(this.State))
                    return string.Empty;
                return (this.City + ", " + this.State).Trim();
            }
        }
        #endregion

        /// <summary>
        /// Convert the Location into the appropriate pieces.
        /// </summary>
        /// <param name="location"></param>
        public void ConvertOldLocation(string location)
        {
            // Only fills the address parts when City is still empty, so data already entered is
            // never overwritten. For example, "Austin, TX" gives City "Austin" and State " TX"
            // with its leading space kept. Any parts after the second comma are dropped. A
            // location with no comma, or one that starts with a comma, is stored whole as City.
            if (!string.IsNullOrEmpty(location) && string.IsNullOrEmpty(this.City))
            {
                if (location.IndexOf(',') > 0)
                {
                    string[] parts = location.Split(',');
                    if (parts.Length > 0)
                    {
                        this.City = RemoveEndingChar(parts[0], ',');
                    }
                    if (parts.Length > 1)
                    {
                        this.State = RemoveEndingChar(parts[1], ',');
                    }
                }
                else
                    this.City = location;
            }
        }

        /// <summary>
        /// Check to see if all our required fields are good.
        /// </summary>
        /// <returns></returns>
        public bool AddressIsValid()
        {
            // A valid address needs Street and City of at least 3 trimmed characters, State of at
            // least 1, and Zip of at least 5. For example, Zip "7870" fails while "78701" passes.
            if (!this.HasContent(this.Street)) //min length is set to 3 to avoid false positives 
                return false;
            if (!this.HasContent(this.City))
                return false;
            if (!HasContent(this.State, 1)) //1 as an alternative
                return false;
            if (!this.HasContent(this.Street))
                return false;
            if (!this.HasContent(this.Zip, 5))
                return false;
            return true;
        }

        /// <summary>
        /// Length is counted after trimming, so "  ab  " is only 2 characters long. Null, empty and
        /// whitespace-only strings always fail.
        /// </summary>
        private bool HasContent(string content, int minLength = 3)
        {
            if (string.IsNullOrWhiteSpace(content))
                return false;
            if (content.Trim().Length < minLength)
                return false;
            return true;
        }

        /// <summary>
        /// Remove the ending character from a specified string.
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="toRemove"></param>
        /// <returns></returns>
        private string RemoveEndingChar(string txt, char toRemove)
        {
                if (txt.LastIndexOf(toRemove) == txt.Length)
                    return txt.Substring(0, txt.Length - 1);
                return txt;
        }


        /// <summary>
        /// Every call replaces the stored project GUID, so an earlier value is lost.
        /// </summary>
        public Guid GenerateNewProjectID()
        {
            LANVATIAProjectGuid = Guid.NewGuid();
            return LANVATIAProjectGuid;
        }


        #endregion
    }
}
