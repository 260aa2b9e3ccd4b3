/*
 * Exposes read-write folder paths for data, products, temp files and submittals. Some paths belong
 * to the project and others are common ones.
 */
using System.Windows.Forms;
using ProtoBuf;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.Project
{
    public interface IProjectFolders
    {
        string ProjectDataPath { get; set; }
        string ProjectProductsPath { get; set; }
        string CommonApplicationPath { get; set; }
        string CommonProductsPath { get; set; }
        string ProjectTempPath { get; set; }
        string ProjectSubmittalPath { get; set; }
        string CommonSubmittalPath { get; set; }
    }
}
