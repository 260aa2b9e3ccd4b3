//  The following code provides convert files from dwg to geom using RealDWG.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RealDWGConverter
{
    /// <summary>
    /// Converts DWG or DXF drawings to .geom files, or .geom files back to DWG, by calling two
    /// entry points of a native RealDWG library, for either a single file or every matching file in
    /// a folder. Main first has GetCommandLine set the shared static fields (mode, input and output
    /// paths, explode flag), or prompts for an input path when there is at most one argument. It
    /// then takes the folder branch or the single-file branch. Before each call it deletes any
    /// existing output, and when an import returns 33 it retries on a temporary copy. Nonzero
    /// results and exceptions are reported through message boxes, not through an exit code.
    /// </summary>
    public enum mode { import, export }

    class Program
    {
        /// <summary>
        /// Shared state that GetCommandLine or the console prompt in Main sets, and that the
        /// conversion branches then read; because these are static, there is one set per process.
        /// </summary>
        public static string inputPath;
        public static string outputPath;
        public static mode programMode;
        /// <summary>
        /// 1 asks the native import to explode and 0 does not; only a fourth argument of exactly
        /// -explode sets it to 1.
        /// </summary>
        public static int explodeFlag;

        /// <summary>
        /// The caller treats a return value of 0 as success, 33 as a locked file and 123 as an
        /// invalid file type. If the DLL cannot be found, the first call throws
        /// DllNotFoundException, which Main catches.
        /// </summary>
        [DllImport("RealDWG_SD.dll", EntryPoint = "Import")]
        public static extern int ImportRealDWG(string inputFile, string outputFile, int explodeFlag);
        [DllImport("RealDWG_SD.dll", EntryPoint = "Export")]
        public static extern int ExportRealDWG(string inputFile, string outputFile);

        static void Main(string[] args)
        {
            GetCommandLine(args);

            // GetCommandLine fills paths only when there are at least three arguments. With zero,
            // one or two arguments, the user is prompted for a path and the run imports. A folder
            // is its own output path; a file's output is the same path with a .geom extension.
            if (args.Count() <= 1)
            {
                Console.Write("Enter Input File: \n");
                inputPath = Console.ReadLine();
                // For an existing file C:\a\plan.dwg the output becomes C:\a\plan.geom; anything
                // else, a folder included, keeps the input path as the output, so a folder
                // converts in place.
                outputPath = File.Exists(inputPath) ? Path.ChangeExtension(inputPath, ".geom") : inputPath;
                programMode = mode.import;
            }

            try
            {
                // A path that does not exist makes GetAttributes throw, and the general catch
                // below reports it with the exception message.
                if (File.GetAttributes(inputPath).HasFlag(FileAttributes.Directory) == true)
                {
                    if (Directory.Exists(inputPath))
                    {
                        // CreateDirectory does not fail if the folder already exists, so an output
                        // folder equal to the input folder works.
                        Directory.CreateDirectory(outputPath);
                        DirectoryInfo directory = new DirectoryInfo(inputPath);

                        List<FileInfo> files = new List<FileInfo>();
                        int error = 0;
                        
                        if (programMode == mode.import)
                        {
                            // RealDWG can import both proprietary DWG and open DXF formats.
                            files.AddRange(directory.GetFiles("*.dwg"));
                            // Both patterns share one list, so a.dwg and a.dxf in the same folder
                            // both map to a.geom; the .dxf entry runs later and its output
                            // replaces the first one.
                            files.AddRange(directory.GetFiles("*.dxf"));

                            foreach (FileInfo thisFile in files)
                            {
                                string file_name = Path.GetFileName(Path.ChangeExtension(thisFile.FullName, ".geom"));
                                string output_filename = Path.Combine(outputPath, file_name);

                                // Deleting the old output first means a failed conversion leaves
                                // no earlier .geom behind under this name.
                                if (File.Exists(output_filename) == true)
                                {
                                    File.Delete(output_filename);
                                }

                                int returnResults = ImportRealDWG(thisFile.FullName, output_filename, explodeFlag);
                                if (returnResults == 33) // To deal with the file lock scenario.
                                {
                                    // Make a copy and convert the copy instead!
                                    string temp_File = Path.ChangeExtension(Path.GetTempFileName(), Path.GetExtension(thisFile.FullName));
                                    // The retry's result replaces the locked result, so a second
                                    // 33 still counts as a single error.
                                    File.Copy(thisFile.FullName, temp_File, true);
                                    returnResults = ImportRealDWG(temp_File, output_filename, explodeFlag);
                                    File.Delete(temp_File);
                                }
                                // Counts failed files: with five files and two nonzero results,
                                // the dialog reads 2 out of 5.
                                error += (returnResults == 0 ? 0 : 1);
                            }
                        }
                        else if (programMode == mode.export)
                        {
                            // Export picks only .geom files, and each one becomes a .dwg with the
                            // same base name in the output folder.
                            files.AddRange(directory.GetFiles("*.geom"));
                            foreach (FileInfo thisFile in files)
                            {
                                string file_name = Path.GetFileName(Path.ChangeExtension(thisFile.FullName, ".dwg"));
                                string output_filename = Path.Combine(outputPath, file_name);

                                if (File.Exists(output_filename) == true)
                                {
                                    File.Delete(output_filename);
                                }
                                int returnResults = ExportRealDWG(thisFile.FullName, output_filename);
                                error += (returnResults == 0 ? 0 : 1);
                            }                
                        }

                        // Nothing is shown when every file converts; a folder with no matching
                        // files also shows nothing, because error stays 0.
                        if (error != 0) ShowFolderConvertFailDialog(error, files.Count);
                    }
                    else
                    {
                        ShowInvalidInputDialog(inputPath);
                    }
                }
                else
                {
                    if (File.Exists(inputPath))
                    {
                        // In single-file mode outputPath is the exact target file, and it is
                        // deleted first for the same reason as in folder mode.
                        if (File.Exists(outputPath))
                        {
                            File.Delete(outputPath);
                        }

                        int returnResults = 0;

                        if (programMode == mode.import)
                        {
                            returnResults = ImportRealDWG(inputPath, outputPath, explodeFlag);
                            if (returnResults == 33) // To deal with the file lock scenario.
                            {
                                // Make a copy and convert the copy instead!
                                string temp_File = Path.ChangeExtension(Path.GetTempFileName(), Path.GetExtension(inputPath));
                                File.Copy(inputPath, temp_File, true);
                                returnResults = ImportRealDWG(temp_File, outputPath, explodeFlag);
                                File.Delete(temp_File);
                            }
                        }
                        else if(programMode == mode.export)
                        {
                            // Export has no lock retry, so a 33 from it goes straight to the
                            // failure dialog.
                            returnResults = ExportRealDWG(inputPath, outputPath);
                        }
                        
                        if (returnResults != 0) ShowFileConvertFailDialog(returnResults);
                    }
                    else
                    {
                        ShowInvalidInputDialog(inputPath);
                    }
                }
            }
            catch (DllNotFoundException)
            {
                // This handler comes before the general one because it is more specific; it covers
                // a RealDWG_SD.dll that cannot be loaded.
                string installErrorMsg = @"Conversion Failed: Installation Error. Please contact support.";
                ShowMessageBox(installErrorMsg);
            }
            catch (Exception e)
            {
                string installErrorMsg = @"Conversion Failed: Please contact support." + '\n' + e.Message.ToString();
                ShowMessageBox(installErrorMsg);
            }
        }

        /// <summary>
        /// Resets every shared field to its default, then reads a fixed positional layout: mode
        /// flag, input path, output path, optional -explode. An unrecognised first argument leaves
        /// import mode, and with fewer than three arguments the paths stay empty.
        /// </summary>
        static void GetCommandLine(string[] args)
        {
            inputPath = "";
            outputPath = "";
            explodeFlag = 0;
            programMode = mode.import;

            if (args.Count() >= 3)
            {
                if (args[0] == "-import")
                {
                    programMode = mode.import;
                }
                else if (args[0] == "-export")
                {
                    programMode = mode.export;
                }
                inputPath = args[1];
                outputPath = args[2];

                // Requires exactly four arguments; with five or more, -explode is ignored.
                if (args.Count() == 4)
                {
                    if (args[3] == "-explode")
                    {
                        explodeFlag = 1;
                    }
                }
            }
        }

        static void ShowInvalidInputDialog(string fileName)
        {
            string fileDirectoryMsg = @"Input File or Directory does not exists!" + '\n' + fileName;
            ShowMessageBox(fileDirectoryMsg);
        }

        static void ShowFolderConvertFailDialog(int errorCount, int totalCount)
        {
            string folderConvertFailMsg = @"Conversion Failed: " + errorCount + " out of " + totalCount + " files was not converted.";
            ShowMessageBox(folderConvertFailMsg);
        }

        static void ShowFileConvertFailDialog(int returnResults)
        {
            string fileConvertFailMsg;
            // Only 33 and 123 get their own text; any other code, such as 5, shows "Error 5".
            switch (returnResults)
            {
                case (33):
                    fileConvertFailMsg = @"File is locked! Make sure the file is not open in AutoCAD or another program.";
                    break;
                case (123):
                    fileConvertFailMsg = @"Invalid file type! This file is not a .dxf or .dwg formatted file.";
                    break;
                default:
                    fileConvertFailMsg = @"Conversion Failed: Please contact support. Error " + returnResults;
                    break;
            }
            ShowMessageBox(fileConvertFailMsg);
        }

        static void ShowMessageBox(string errorMessage)
        {
            string titleString = @"RealDWGConverter";
            // The box blocks until the user closes it, so a folder run with failures waits for one
            // click at the end.
            MessageBox.Show(errorMessage, titleString);
        }
    }
}
