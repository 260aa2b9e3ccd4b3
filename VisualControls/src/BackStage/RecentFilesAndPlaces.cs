/*
 * Keeps the recent files and recent folders lists in the main form's settings and rebuilds the
 * backstage panels that show them, along with the project template list. Adding or removing an
 * entry edits settings.RecentFiles or settings.RecentPlaces and then calls FillRecentsUI, which
 * clears and refills every panel from those lists. Each fill pass writes a cleaned copy of its
 * list back into settings, dropping blanks, template paths and entries that repeat when case is
 * ignored. Each panel row is an ItemDockContainer holding ButtonItems whose Tag carries the file
 * or folder path. Template rows add buttons marked by CommandParameter "default" or "delete".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Environment=System.Environment;



using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;

using IXRARIX.ProductSelection;
using VisualControls;

namespace VisualControls.BackStage
{
	public class RecentFilesAndPlaces
	{
		/// <summary>
		/// Holds one entry's file name, folder, title and whether it is a user template; the
		/// shorter constructor leaves isUserTemplate at its default of false.
		/// </summary>
		public class MruItem
		{
			public string FileName;
			public string Folder;
			public string Title;
            public bool isUserTemplate;

			public MruItem( string fileName, string folder, string title, bool isUser)
			{
				this.FileName = fileName;
				this.Folder = folder;
				this.Title = title;
                this.isUserTemplate = isUser;
			}
			public MruItem(string fileName, string folder, string title)
			{
				this.FileName = fileName;
				this.Folder = folder;
				this.Title = title;
			}
		}

        #region MRU list code 

		/// <summary>
		/// Moves file to the front of the recent files list and its folder to the front of recent
		/// places, then rebuilds all panels. Matching here is exact, so an entry that differs only
		/// in case survives until CleanupList runs during the rebuild.
		/// </summary>
		public static void AddFileToMRU(string file, frmMain main)
		{
			string dir = Path.GetDirectoryName(file);
			int MaxMruFileListSize = 20;
			int MaxMruFolderListSize = 10;
			try
			{
				// Removing every earlier copy first means the inserts below move an entry to the
				// top instead of duplicating it.
				main.settings.RecentFiles.RemoveAll(x => x == file);
				main.settings.RecentPlaces.RemoveAll(x => x == dir);

				main.settings.RecentFiles.Remove(file);
				main.settings.RecentFiles.Insert(0, file);
				main.settings.RecentPlaces.Insert(0, dir);
					 
				// Each list grows by at most one entry per call, so dropping only the last entry
				// keeps the lists at 20 files and 10 folders, as long as they were within those
				// caps before the call.
				if( main.settings.RecentFiles.Count > MaxMruFileListSize )
				{
					main.settings.RecentFiles.RemoveAt(main.settings.RecentFiles.Count-1);
				}
				if( main.settings.RecentPlaces.Count > MaxMruFolderListSize )
				{
					main.settings.RecentPlaces.RemoveAt(main.settings.RecentPlaces.Count-1);
				}
				
			}
			catch(Exception ex)
			{
				
			}

			// Exceptions from the list edits above are swallowed, so the panels are rebuilt from
			// whatever state the lists reached.
			FillRecentsUI(main);
		}

        /// <summary>
        /// Only the exact string is removed; a copy that differs in case stays in
        /// settings.RecentFiles.
        /// </summary>
        public static void RemoveFileFromMRU(string fileName, frmMain main)
        {
            main.settings.RecentFiles.Remove(fileName);
            FillRecentsUI(main);
        }

		public static void RemovePlaceFromMRU(string folderName, frmMain main)
		{
			main.settings.RecentPlaces.Remove(folderName);
			FillRecentsUI(main);
		}
		#endregion

        /// <summary>
        /// Rebuilds every backstage list: the open-recent projects list, the start page list (which
        /// also gets a Browse entry), the open and save-as folder lists, and the project templates,
        /// passing an empty lastTemplateSaved.
        /// </summary>
        public static void FillRecentsUI(frmMain main)
        {
            FillRecentProjects(main, main.listOpenRecentProject);
            FillRecentProjects(main, main.itmPnlStartRecentPlaces, true);
            FillRecentFolder(main, main.listOpenRecentPlace);      
			FillRecentFolder(main, main.listSaveAsPlace);

            FillProjectTemplates(main, main.listProjTemplates, "", main.CommonTemplatesPath, main.UserTemplatesPath);      
        }

		/// <summary>
		/// Clears pnl and lists each recent file that is not a template and still exists on disk;
		/// entries skipped here stay in settings.
		/// </summary>
		public static void FillRecentProjects(frmMain main, DevComponents.DotNetBar.ItemPanel pnl, bool showBrowse = false)
		{
            pnl.Items.Clear();

            if (showBrowse)
            {
               // The Browse entry's Tag is null, while every file entry's Tag is a full path, so
               // the two kinds can be told apart.
               BaseItem browseToFile = RecentFilesAndPlaces.CreateMruPlaceView("Browse...", "", main.settings.FontColor, main.FolderIcon);
                 browseToFile.Tag = null;

                 pnl.Items.Add(browseToFile);
            }

			// The cleaned list replaces the settings list, so case duplicates and template paths
			// are dropped from settings itself, not only from the display.
			main.settings.RecentFiles = RecentFilesAndPlaces.CleanupList(main.settings.RecentFiles);

            // Do not consider project templates as recents.  They must be opened via the template area.
            foreach (var mru in main.settings.RecentFiles)
            {
                if (!ProjectOpenSave.IsThisATemplate(mru))
                {
                    // certain opens act funny...need to check for file existence before displaying.
                    if (File.Exists(mru))
                    {
                        // The first line shows only the file name; its directory goes on the gray
                        // second line.
                        BaseItem item = RecentFilesAndPlaces.CreateMruFileView(Path.GetFileName(mru), mru, main.settings.FontColor);
                        pnl.Items.Add(item);
                    }
                }

            }

            pnl.Refresh();
        }

        /// <summary>
        /// The purpose of this function is to clean up a list of filenames (i.e. the "recent files" in the Backstage)
        /// converting all to lower case before removing duplicates.  This will fix the issue where a single file has
        /// multiple entries that only differ by case.
        /// </summary>
        private static List<string> CleanupList(List<string> files)
        {
			// Returns null for a null list, otherwise a new list. Each kept entry keeps its
			// original text, and the lower-cased copy is used only for comparison.
			if (files != null)
			{
				List<(string, string)> temp = new List<(string,string)>();

				//to lowercase
				foreach (string s in files)
				{
					if (!string.IsNullOrWhiteSpace(s))		//make sure it's not an empty string
					{
						string file = s.ToLowerInvariant();
						//also make sure it's not a template
						if (!(file.Contains("visual controls") && (file.Contains("templates\\common\\") || file.Contains("templates\\user\\"))))
						{
							temp.Add((s, file));
						}
					}
				}
				files = new List<string>();

				//remove duplicates
				for (int i = 0; i < temp.Count; i++)	//this for-loop removes duplicates
				{
					// An entry is dropped when any later entry matches it ignoring case, so the
					// last copy survives, at its own position. Example: ["C:\A.vsp", "B.vsp",
					// "c:\a.vsp"] gives ["B.vsp", "c:\a.vsp"], because index 0 matches index 2 and
					// is skipped.
					bool duplicateFound = false;
					for (int j = i + 1; j < temp.Count; j++)
					{
						if (temp[i].Item2 == temp[j].Item2)
						{
							duplicateFound = true;
						}
					}
					if (!duplicateFound)
					{
						files.Add(temp[i].Item1);
					}
				}
			}
            return files;
        }

		/// <summary>
		/// Clears pnl and lists each recent folder that is not a template and still exists. An
		/// empty list is first seeded with the user's Personal (documents) folder, so cleanup
		/// always starts from at least one entry.
		/// </summary>
		public static void FillRecentFolder(frmMain main, DevComponents.DotNetBar.ItemPanel pnl)
		{
			pnl.Items.Clear();

			if (main.settings.RecentPlaces.Count == 0)
			{
				main.settings.RecentPlaces.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			}

			main.settings.RecentPlaces = RecentFilesAndPlaces.CleanupList(main.settings.RecentPlaces);


            // Do not consider project templates as recents.  They must be opened via the template area.
            foreach (var mru in main.settings.RecentPlaces)
            {
                if (!ProjectOpenSave.IsThisATemplate(mru))
                {
                    // certain opens act funny...need to check for folder existence before displaying.
                    if (Directory.Exists(mru))
                    {
                        // The title comes from Path.GetFileName, which gives the last path
                        // segment; a folder stored with a trailing backslash yields an empty
                        // title, while the path still shows on the gray line.
                        BaseItem item = RecentFilesAndPlaces.CreateMruPlaceView(Path.GetFileName(mru), mru, main.settings.FontColor, main.FolderIcon);
                        pnl.Items.Add(item);
                    }
                }
            }
			
            pnl.Refresh();
            
		}

        /// <summary>
        /// Lists .vsp templates from the Project subfolders of the common and user template paths
        /// whose stored units match ImperialTemplateToggle: imperial when on, metric when off. Each
        /// matching common template adds its own row plus a Smart Room row for the same file. User
        /// templates get a delete button instead.
        /// </summary>
        public static void FillProjectTemplates(frmMain main, DevComponents.DotNetBar.ItemPanel listProjTemplates, string lastTemplateSaved, string CommonTemplatesPath, string UserTemplatesPath)
        {
            string FolderPath = CommonTemplatesPath + "Project\\";

            // Make sure directories exists
            try
            {
                FileIO.CreateAndValidateDirectory(CommonTemplatesPath + "Project\\");
                FileIO.CreateAndValidateDirectory(UserTemplatesPath + "Project\\");
            }
            catch(Exception)
            { }

            listProjTemplates.BeginUpdate();
            listProjTemplates.Items.Clear();

            IXRARIX.BaseDesigner.Project.Units.Length unitType = (main.ImperialTemplateToggle.On) ? IXRARIX.BaseDesigner.Project.Units.Length.Imperial_unit : IXRARIX.BaseDesigner.Project.Units.Length.Metric_unit;

            //common templates
            foreach (var file in Directory.GetFiles(FolderPath, "*.vsp"))
            {
                // Templates saved in the other unit system are left out, and they appear only
                // after the toggle changes and the list is rebuilt.
                if (ProjectOpenSave.ReadFileUnits(file, main.ScratchDirectory) == unitType)
                {
                    BaseItem item = CreateTemplateFileView(Path.GetFileNameWithoutExtension(file), file, lastTemplateSaved, false, main.settings.FontColor);
                    listProjTemplates.Items.Add(item);

                    //Add the smart room "template"
                    BaseItem item2 = CreateSmartRoomFileView(file, main.settings.FontColor);
                    listProjTemplates.Items.Add(item2);
                }
            }
            //user templates
            FolderPath = UserTemplatesPath + "Project\\";

            try
            {
                FileIO.CreateAndValidateDirectory(FolderPath);
            }
            catch { }

            foreach (var file in Directory.GetFiles(FolderPath, "*.vsp"))
            {
                if (ProjectOpenSave.ReadFileUnits(file, main.ScratchDirectory) == unitType)
                {
                    BaseItem item = CreateTemplateFileView(Path.GetFileNameWithoutExtension(file), file, lastTemplateSaved, true, main.settings.FontColor);
                    listProjTemplates.Items.Add(item);
                }
            }

            listProjTemplates.EndUpdate();
        }

		/// <summary>
		/// Shortens text longer than 65 characters to "..." plus its last 64 characters, 67
		/// characters in all. Example: a 100-character path gives howMuchLength 35, so
		/// Substring(36, 64) keeps characters 36 to 99.
		/// </summary>
		private static string ShortenDirName(string folderText)
        {
            int truncateLength = 65;
            if (folderText.Length > truncateLength)
            {
                int howMuchLength = folderText.Length - truncateLength;
                try
                {
                    folderText = "..." + folderText.Substring(howMuchLength + 1, folderText.Length - howMuchLength - 1);
                }
                catch (Exception ex)
                {
                }
            }
            return folderText;
        }

		/// <summary>
		/// Builds a two-line folder row with the title in foreColor, the shortened folder in gray
		/// below it, and the given icon. Tag holds the full, unshortened folder. The text is
		/// DotNetBar markup, with foreColor.Name as the font color.
		/// </summary>
		private static BaseItem CreateMruPlaceView(string title, string folder, Color foreColor, Image Icon)
        {
            ItemDockContainer itemFolderDockContainer = new ItemDockContainer { LastChildFill = false };
            ButtonItem itmMruPlace = new ButtonItem {
                                       ForeColor = foreColor,
                                       ButtonStyle = eButtonStyle.ImageAndText,
                                       ImagePosition = eImagePosition.Left,
                                       ImagePaddingHorizontal = 24,
                                       Text = String.Format("<font color=\"{0}\">{1}</font><br/><font color=\"Gray\">{2}</font>", foreColor.Name,
                                                 title, ShortenDirName(folder)),
                                       Image = Icon,
                                       Tag = folder,
                                   };
            itemFolderDockContainer.SubItems.Add(itmMruPlace);
            return itemFolderDockContainer;
        }
		/// <summary>
		/// Builds a file row like the folder rows but with the .vsp icon. The gray line is the
		/// file's directory plus a trailing backslash, shortened, and Tag keeps the full file path.
		/// </summary>
		private static BaseItem CreateMruFileView(string title, string file, Color foreColor)
        {

            string dir = Path.GetDirectoryName(file) +"\\";
            dir = ShortenDirName(dir);

            ItemDockContainer itemFileDockContainer = new ItemDockContainer { LastChildFill = false };

            ButtonItem mruFile = new ButtonItem {
                                 ForeColor = foreColor,
                                 ButtonStyle = eButtonStyle.ImageAndText,
                                 ImagePosition = eImagePosition.Left,
                                 ImagePaddingHorizontal = 24,
                                 Text = String.Format("<font color=\"{0}\">{1}</font><br/><font color=\"Gray\">{2}</font>", foreColor.Name, title, dir),
                                 Image = VisualControls.Properties.Resources.vsp_file,
                                 Tag = file
                             };
            itemFileDockContainer.SubItems.Add(mruFile);
            return itemFileDockContainer;
        }
		/// <summary>
		/// Builds a template row with an optional heart button, the template name and, for user
		/// templates, a delete button. The heart appears only when the project settings and their
		/// User object both exist. Every button in the row has the template path as its Tag.
		/// </summary>
		private static BaseItem CreateTemplateFileView(string title, string file, string lastTemplateSaved, bool isUserTemplate, Color foreColor)
        {
            string dir = Path.GetDirectoryName(file) + "\\";
            ItemDockContainer itemFileDockContainer = new ItemDockContainer {LastChildFill = false};

            //Default Template heart icon on left
            if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null)
            {
                ButtonItem defaultTemplateIcon = new ButtonItem {
                                                ImagePosition = eImagePosition.Left,
                                                ImagePaddingHorizontal = 6,
                                             };
                itemFileDockContainer.SetDock(defaultTemplateIcon, eItemDock.Left);
                defaultTemplateIcon.Tag = file;

                // The heart has three states. The template equal to DefaultUserTemplate shows a
                // full heart with tooltip "Default". While no default is set, a template whose
                // title contains "blank project" also shows a full heart, but with no tooltip or
                // command. Every other template shows an empty heart carrying CommandParameter
                // "default".
                if (IXRARIX.Project.Project.Instance.settings.User.DefaultUserTemplate != file)
                {
                    if (title.ToLower().Contains("blank project") && string.IsNullOrEmpty(IXRARIX.Project.Project.Instance.settings.User.DefaultUserTemplate))
                    {
                        //Set Blank as the default if no default has beem set yet
                        defaultTemplateIcon.Image = VisualControls.Properties.Resources.heart_full_16;
                    }
                    else  //Blank because is not the default
                    {
                        defaultTemplateIcon.Image = VisualControls.Properties.Resources.heart_empty_16;
                        defaultTemplateIcon.Tooltip = "Set as default template";
                        defaultTemplateIcon.CommandParameter = "default";
                    }
                }
                else //Default
                {
                    defaultTemplateIcon.Image = VisualControls.Properties.Resources.heart_full_16;
                    defaultTemplateIcon.Tooltip = "Default";
                }
                itemFileDockContainer.SubItems.Add(defaultTemplateIcon);
            }

            //Template Name in center
            ButtonItem mruFile = new ButtonItem {
                                      ForeColor = Color.Black,
                                      ButtonStyle = eButtonStyle.ImageAndText,
                                      ImagePosition = eImagePosition.Left,
                                      Text = string.Format("<font color=\"{0}\">{1}</font><br/>", foreColor.Name,
                                                title)
                                  };
            if (isUserTemplate)
                mruFile.Image = VisualControls.Properties.Resources.vsp_file;
            else
                mruFile.Image = VisualControls.Properties.Resources.vsp_file;

            ShortenDirName(dir);

            // The name button gets the same Tag as the heart and delete buttons, so any button in
            // the row leads back to the template file.
            mruFile.Tag = file;

            itemFileDockContainer.SubItems.Add(mruFile);

            //User Templates get the 'Delete' icon
            if (isUserTemplate)
            {
                // The delete button is marked by CommandParameter "delete", which sets it apart
                // from the heart's "default" and from the name button, which has no command.
                ButtonItem mruDeleteFile = new ButtonItem {
                                                          Tag = file,
                                                          CommandParameter = "delete",
                                                          ImagePaddingHorizontal = 6,
                                                          ImagePosition = eImagePosition.Bottom,
                                                          Image =
                                                              RibbonXMLReader.IconHelper("close", 12),
                                                      };
                itemFileDockContainer.SetDock(mruDeleteFile, eItemDock.Left);
                itemFileDockContainer.SubItems.Add(mruDeleteFile);
            }
            return itemFileDockContainer;
        }
        /// <summary>
        /// This is specifically for smart room which is a blank project
        /// </summary>
        private static BaseItem CreateSmartRoomFileView( string file, Color foreColor)
        {
                // Builds the Smart Room row for a common template file: the fixed title "Smart
                // Room" with a gray description line, and Tag set to that template's path.
                string description = "Create a code compliant nLight design with Smart Room as your guide";
            ItemDockContainer itemFileDockContainer = new ItemDockContainer {LastChildFill = false};

            //Default Template heart icon on left
            if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null)
            {
                // An empty image of size 16 sits where template rows show the heart, so this row
                // has the same left slot but no default or delete command.
                ButtonItem defaultTemplateIcon = new ButtonItem {
                                                ImagePosition = eImagePosition.Left,
                                                ImagePaddingHorizontal = 6,
                                                Image = IXRARIX.Common.ImageHelper.EmptyImage(16)
                                             };
                itemFileDockContainer.SetDock(defaultTemplateIcon, eItemDock.Left);
                defaultTemplateIcon.Tag = file;
                itemFileDockContainer.SubItems.Add(defaultTemplateIcon);
            }

            //Smart Room Name in center
            ButtonItem mruFile = new ButtonItem {
                                      ForeColor = foreColor,
                                      ButtonStyle = eButtonStyle.ImageAndText,
                                      ImagePosition = eImagePosition.Left,
                                      Text = String.Format("<font color=\"{0}\">{1}</font><br/><font color=\"Gray\">{2}</font>", foreColor.Name,
                                                "Smart Room", description)
                                  };
                mruFile.Image = VisualControls.Properties.Resources.vsp_file;
            mruFile.Tag = file;

            itemFileDockContainer.SubItems.Add(mruFile);

            return itemFileDockContainer;
        }
    }
}
