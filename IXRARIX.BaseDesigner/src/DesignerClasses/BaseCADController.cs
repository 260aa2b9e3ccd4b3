using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// What a designer needs from the CAD import/export part: reading a drawing file into
    /// entities and writing entities out as a drawing. The OpenGL designer's controller does
    /// the work.
    /// </summary>
    public abstract class BaseCADController
    {
        /// <summary>Import progress from 0 to 1; a negative value means the import failed.</summary>
        public delegate void ProgressHandler(double percent);

        public abstract event ProgressHandler Progress;

        /// <summary>Reads the file into the given entity manager and returns the entities read.</summary>
        public abstract List<Entity> ImportCADFile(string cadFilename, EntityManager.EntityManager entityManager, BaseDesigner hostDesigner, bool flagExplodeMTexts = true, bool deleteGEOMAfterImport = true, int importLayerOverrideID = -1);

        /// <summary>Reads the file into a new entity manager scaled to desiredUnits.</summary>
        public abstract EntityManager.EntityManager ImportCADFile(string cadFilename, string scratchDirectory, double xScaleFactor, Units.Length desiredUnits, bool flagExplodeMTexts = true, bool deleteGEOMAfterImport = true, int importLayerOverrideID = -1);

        public abstract bool ExportCADFile(string cadFilename, EntityManager.EntityManager entityManager, BaseDesigner hostDesigner);
    }
}
