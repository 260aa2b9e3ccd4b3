/*
 * Groups numeric control and icon IDs in the nested ControlID enum; the class itself holds nothing
 * beyond an empty constructor. The IDs are set in blocks by area, many as offsets from the first
 * value of their block.
 */
using System;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Commands
{
    [Serializable]
    public class Commands
    {
        public Commands()
        {
        }

        //--------------------------------------------------------
        // CONTROL ID AND ICON ID
        //--------------------------------------------------------
        public enum ControlID
        {
            /// <summary>
            /// Each File ID is an offset from 100, so ID_File_New is 101 and ID_File_Project is
            /// 108.
            /// </summary>
            ID_File_Icon = 100,
            ID_File_New = ID_File_Icon + 1,
            ID_File_Open = ID_File_Icon + 2,
            ID_File_Save = ID_File_Icon + 3,
            ID_File_SaveAs = ID_File_Icon + 4,
            ID_File_Import = ID_File_Icon + 5,
            ID_File_Export = ID_File_Icon + 6,
            ID_File_Print = ID_File_Icon + 7,
            ID_File_Project = ID_File_Icon + 8,

            /// <summary>
            /// 199 sits just below the Undo block, which counts up from 200 to ID_Edit_SelectColor
            /// at 205.
            /// </summary>
            ID_Edit_Insert = 199,
            ID_Edit_Undo = 200,
            ID_Edit_Redo = ID_Edit_Undo + 1,
            ID_Edit_Properties = ID_Edit_Undo + 2,
            ID_Edit_PropertiesOld = ID_Edit_Undo + 3,
            ID_Edit_SelectObject = ID_Edit_Undo + 4,
            ID_Edit_SelectColor = ID_Edit_Undo + 5,



            ID_View_CommandBar = 299,
            ID_View_Zoom_All = 300,
            ID_View_Zoom_Center = 301,
            ID_View_Zoom_In = 302,
            ID_View_Zoom_Out = 303,
            ID_View_Zoom_Previous = 304,
            ID_View_Zoom_Site = 305,
            ID_View_Zoom_Window = 306,
            ID_View_PlanView = 310,

            /// <summary>
            /// Offsets from 1642 run up to ID_Project_AddPaperPacket at 1649.
            /// </summary>
            ID_Project_CloseSpace = 1642,
            ID_Project_CloseAll = ID_Project_CloseSpace + 1,
            ID_Project_AddSpace = ID_Project_CloseSpace + 2,
            ID_Project_AddLayout = ID_Project_CloseSpace + 3,
            ID_Project_AddRisor = ID_Project_CloseSpace + 4,
            ID_Project_AddPaperPage = ID_Project_CloseSpace + 5,
            ID_Project_AddZone = ID_Project_CloseSpace + 6,
            ID_Project_AddPaperPacket = ID_Project_CloseSpace + 7,

            ID_Project_ProjExpCopy = 1660,
            ID_Project_ProjExpDelete = ID_Project_ProjExpCopy + 1,

            ID_Show_Properties = 1700,
            ID_Show_Layers = 1701,
            ID_Show_Stats = 1702,
            ID_Show_Designer = 1710,


            /// <summary>
            /// These zoom values, 1750 to 1753, differ from the ID_View_Zoom_ values 300 to 306.
            /// </summary>
            ID_Zoom_Extents = 1750,
            ID_Zoom_In = 1751,
            ID_Zoom_Out = 1752,
            ID_Zoom_Window = 1753,

            

            
        };
    }
}
