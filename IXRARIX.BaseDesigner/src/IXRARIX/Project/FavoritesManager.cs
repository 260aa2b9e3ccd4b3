/*
 * Keeps the user's favorite products as named groups, each a ProductManager keyed by a
 * backslash-separated path such as "Lighting\Exterior". It mirrors them to a folder tree under the
 * common application path, where each group folder holds products\products.bin. OpenFavorites
 * rebuilds the dictionary from that tree and renumbers product IDs if any repeat across groups,
 * while SaveFavorites deletes the tree and rewrites it from memory. Products added through
 * AddFavorite take the lowest ID not used by any group. Export and import move the tree as a zip
 * archive that carries spec sheets in a _Specsheets folder.
 */
using IXRARIX.BaseDesigner.Information;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using System.IO.Compression;
using ProtoBuf.Meta;
using IXRARIX.BaseDesigner.EntityManager;
using System.Linq;

namespace IXRARIX.Project
{
	public class FavoritesManager
	{
		/// <summary>
		/// Maps a group path to its products. Nested groups are separate entries, so "A" and "A\B"
		/// can coexist. OpenFavorites, DeleteAllFavorites and CleanupProductIDs each replace the
		/// whole dictionary.
		/// </summary>
		private Dictionary<string, ProductManager> userFavorites;
		public FavoritesManager()
		{
			userFavorites = new Dictionary<string, ProductManager>();
		}
		/// <summary>
		/// Returns the live dictionary, not a copy, so changes made through it skip the saving and
		/// ID handling done by the methods below.
		/// </summary>
		public Dictionary<string, ProductManager> UserFavorties
		{
			get
			{
				return userFavorites;
			}
		}
		/// <summary>
		/// Group keys sorted with the default string comparer; returns an empty array, never null,
		/// when there are no groups.
		/// </summary>
		public string[] GetGroups()
		{
			if (UserFavorties != null && userFavorites.Count > 0)
			{
				return userFavorites.Keys.OrderBy(x => x).ToArray();
			}
			return new string[0];
		}
		/// <summary>
		/// Splits the flat keys on backslash into nested dictionaries, storing a group's
		/// ProductManager under the empty-string key of its node. Example: keys "A" and "A\B" give
		/// {"A": {"": managerA, "B": {"": managerB}}}; a key "C\D" with no "C" group gives a "C"
		/// node with no empty-string entry.
		/// </summary>
		public Dictionary<string, object> GetFavoritesTree()
		{
			Dictionary<string, object> rootTree = new Dictionary<string, object>();
			foreach(var keypairValue in userFavorites)
			{
				rootTree = PopulateFavoritesBranch(keypairValue.Key, keypairValue.Key, rootTree);
			}
			return rootTree;
		}
		/// <summary>
		/// Takes the first segment of subKey, creates its node if absent, then either stores the
		/// manager (last segment) or recurses with the text after the backslash. Tracing "A\B":
		/// name is "A", so it recurses with "B" into A's node, where name equals subKey and the
		/// manager for the full key "A\B" is added.
		/// </summary>
		private Dictionary<string, object> PopulateFavoritesBranch(string fullKey, string subKey, Dictionary<string, object> parentBranch)
		{
			string name = subKey.Split('\\').First();
			if(!parentBranch.ContainsKey(name))
			{
				parentBranch[name] = new Dictionary<string, object>();
			}
			Dictionary<string, object> currentBranch = parentBranch[name] as Dictionary<string, object>;
			if (name == subKey)
			{
				if (userFavorites.ContainsKey(fullKey))
				{
					currentBranch.Add("", userFavorites[fullKey]);
				}
			}
			else
			{
				currentBranch = PopulateFavoritesBranch(fullKey, subKey.Substring(name.Length + 1), currentBranch);
				parentBranch[name] = currentBranch;
			}
			return parentBranch;
		}
		/// <summary>
		/// Writes one "group,catalog" line per non-wire product, each group in catalog order, to
		/// favlog.txt beside the current project file, replacing any earlier log.
		/// </summary>
		private void LogFavorites()
		{
			StringBuilder sb = new StringBuilder();
			foreach(var keyPairValue in userFavorites)
			{
				foreach(Product prod in keyPairValue.Value.Items.OrderBy(x => x.Catalog))
				{
					if (prod.Type != Product.ObjectType.Wire)
					{
						sb.AppendLine(string.Format("{0},{1}", keyPairValue.Key, prod.Catalog));
					}
				}
			}
			FileInfo fi = new FileInfo(Project.Instance.Properties.FileName);
			File.WriteAllText(Path.Combine(fi.DirectoryName, "favlog.txt"), sb.ToString());
		}
		/// <summary>
		/// Strips wires from pm before storing it. A taken name gets the first free numeric suffix:
		/// with "Lights" and "Lights_1" present, pm is stored as "Lights_2". Returns the key
		/// actually used, or null when pm is null.
		/// </summary>
		public string AddSchedule(string name, ProductManager pm)
		{
			if (pm != null)
			{
				pm.RemoveProductTypeFromSchedule(Product.ObjectType.Wire);
				if (userFavorites == null) { userFavorites = new Dictionary<string, ProductManager>(); }
				if (!userFavorites.ContainsKey(name))
				{
					userFavorites[name] = pm;
					return name;
				}
				else
				{
					int num = 1;
					while (userFavorites.ContainsKey(string.Format("{0}_{1}", name, num)))
					{
						num++;
					}
					userFavorites[string.Format("{0}_{1}", name, num)] = pm;
					return string.Format("{0}_{1}", name, num);
				}
			}
			return null;
		}
		/// <summary>
		/// Only swaps the manager of an existing group; unknown names and null managers are
		/// ignored, and wires are not stripped as they are in AddSchedule.
		/// </summary>
		public void ReplaceSchedule(string name, ProductManager pm)
		{
			if (pm != null)
			{
				if (userFavorites.ContainsKey(name))
				{
					userFavorites[name] = pm;
				}
			}
		}
		/// <summary>
		/// Saves immediately, which rewrites the whole favorites folder.
		/// </summary>
		public void RemoveFavorite(string group, Product prod)
		{
			if (userFavorites.ContainsKey(group))
			{
				userFavorites[group].RemoveProductFromSchedule(prod);
				SaveFavorites();
			}
		}
		/// <summary>
		/// Adds prod through the group's manager with the lowest ID free across all groups and
		/// position -1. Returns false for an unknown group, a null or wire product, or a catalog
		/// already in the group, so a replacement needs the old product removed first, as
		/// ImportAppendFavorites does. Nothing is saved here.
		/// </summary>
		public bool AddFavorite(string group, Product prod)
		{
			if (userFavorites.ContainsKey(group) && prod != null && prod.Type!=Product.ObjectType.Wire)
			{
				if (userFavorites[group].GetProductByCatalog(prod.Catalog, false) == null)
				{
					userFavorites[group].SetProject();
					Product newProd = userFavorites[group].AddNewScheduleItem(prod, GetNextID(), -1);
					if (prod.Model2D != null && prod.Model2D.Symbol != null)
					{
						newProd.Model2D = (BlockDefinition)prod.Model2D.DeepCopy();
					}
					if (prod.RiserModel != null && prod.RiserModel.Symbol != null)
					{
						newProd.RiserModel = (BlockDefinition)prod.RiserModel.DeepCopy();
					}
					// The spec sheet goes from the project's products folder to the common one.
					// The copy is skipped if either path resolves outside its base folder or the
					// source file is missing.
					if (!string.IsNullOrEmpty(prod.SpecSheetFile) && !string.IsNullOrEmpty(prod.DataPath))
					{
						string srcCopy = CombineWithinFolder(Project.Instance.Properties.ProjectProductsPath, prod.DataPath, prod.SpecSheetFile);
						string destCopy = CombineWithinFolder(Project.Instance.Properties.CommonProductsPath, prod.DataPath, prod.SpecSheetFile);
						if (srcCopy != null && destCopy != null && File.Exists(srcCopy))
						{
							FileIO.CopyFile(srcCopy, destCopy);
						}
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns baseFolder\dataPath\fileName as a full path, or null if the resolved path leaves
		/// baseFolder, so ".." or rooted parts in product data cannot reach other folders. The
		/// comparison ignores case, and an empty base means the current directory. Example: base
		/// C:\P, dataPath "..\X" and file "a.pdf" resolve to C:\X\a.pdf, which lacks the prefix
		/// C:\P\ and yields null.
		/// </summary>
		private static string CombineWithinFolder(string baseFolder, string dataPath, string fileName)
		{
			string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			string full = Path.GetFullPath(Path.Combine(root, Path.Combine(dataPath, fileName)));
			// The trailing separator keeps a sibling such as C:\Products2 from matching the base
			// C:\Products.
			string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
			return full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? full : null;
		}
		/// <summary>
		/// Returns the group manager's result; false for an unknown group or a null or wire
		/// product. Nothing is saved.
		/// </summary>
		public bool UpdateFavorite(string group, Product prod)
		{
			if (userFavorites.ContainsKey(group) && prod != null && prod.Type != Product.ObjectType.Wire)
			{
				return userFavorites[group].UpdateProduct(prod);
			}
			return false;
		}
		/// <summary>
		/// Gives prod the ID hotkey. A product already holding that ID in any group is removed from
		/// its group, then re-added there with the lowest free ID, at the position index prod held
		/// in the target group. prod is removed and re-added at its old position with the new ID,
		/// and everything is saved. Returns false only for an unknown group.
		/// </summary>
		public bool ReHotKeyFavorite(string group, Product prod, int hotkey)
		{
			if (userFavorites.ContainsKey(group))
			{
				Product foundremoveProduct = null;
				string foundRemovekey = null;
				int foundhotkey = -1;
				foreach(var kpv in userFavorites)
				{
					foundremoveProduct = kpv.Value.GetProduct(hotkey);
					if(foundremoveProduct != null)
					{
						foundhotkey = userFavorites[group].GetProductPosition(prod.ID);
						kpv.Value.RemoveItem(hotkey);
						foundRemovekey = kpv.Key;
						break;
					}
				}
				// The position is read before removal, while prod.ID still holds the old ID.
				int position = userFavorites[group].GetProductPosition(prod.ID);
				userFavorites[group].RemoveItem(prod.ID);
				userFavorites[group].AddNewScheduleItem(prod, hotkey, position--);
				if(foundremoveProduct != null)
				{
					// GetNextID runs after prod has taken hotkey, so the displaced product cannot
					// get hotkey back.
					userFavorites[foundRemovekey].AddNewScheduleItem(foundremoveProduct, GetNextID(), foundhotkey--);
				}
				SaveFavorites();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Removes only the exact key; nested groups such as "A\B" remain when "A" is removed.
		/// </summary>
		public bool RemoveGroup(string group)
		{
			if (userFavorites.ContainsKey(group))
			{
				userFavorites.Remove(group);
				SaveFavorites();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Sorts in memory only; nothing is saved.
		/// </summary>
		public bool SortGroup(string group)
		{
			if (userFavorites.ContainsKey(group))
			{
				userFavorites[group].SortScheduleCatalogAtoZ();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Renames a group and its nested groups by swapping the oldName prefix, and returns the
		/// sanitized new name. Returns null when the names are equal, the new name is blank or
		/// under two characters, oldName is absent or newName is taken. Only the last segment is
		/// sanitized. Example: renaming "A" to "B\C" maps "A\D" to "B\C\D"; "AB" stays, since
		/// children must start with "A\". Nothing is saved.
		/// </summary>
		public string RenameGroup(string oldName, string newName)
		{
			if (oldName == newName) { return null; }
			var parts = newName.Split('\\');
			parts[parts.Length - 1] = parts[parts.Length - 1].SanitizeFileNameString();
			newName = string.Join("\\", parts);
			if(newName.Length > 1 && !string.IsNullOrWhiteSpace(newName) && userFavorites.ContainsKey(oldName) && !userFavorites.ContainsKey(newName))
			{
				// Keys are collected first because the dictionary cannot be changed while its Keys
				// are being enumerated.
				Dictionary<string, string> toRename = new Dictionary<string, string>();
				foreach(string key in userFavorites.Keys)
				{
					if(key == oldName || key.StartsWith(oldName + "\\"))
					{
						string newkey = key.Remove(0, oldName.Count());
						newkey = newName + newkey;
						toRename.Add(key, newkey);
					}
				}
				foreach(var rename in toRename)
				{
					var favManager = userFavorites[rename.Key];
					userFavorites.Remove(rename.Key);
					// The indexer overwrites, so a nested target key that already exists loses its
					// old manager.
					userFavorites[rename.Value] = favManager;
				}
				return newName;
			}
			return null;
		}
		/// <summary>
		/// Deletes the whole UserFavorites folder, then writes each group to
		/// UserFavorites\&lt;group path&gt;, so nested keys become nested folders. A serialization
		/// error in one group is reported and the loop goes on. A group folder that cannot be
		/// created, or still holds products\products.bin after the delete, throws instead; the
		/// outer handler reports it and the remaining groups are skipped.
		/// </summary>
		public void SaveFavorites()
		{
			string failMessage = "";
			try
			{
				string uFavorites = Path.Combine(Project.Instance.Properties.CommonApplicationPath, "UserFavorites");
				try
				{
					if (Directory.Exists(uFavorites))
					{
						FileIO.RemoveDirectorySecurity(uFavorites);
						Directory.Delete(uFavorites, true);
					}
				}
				catch
				{
					failMessage = "Did not delete old directory";
				}
				if(userFavorites != null)
				{
					foreach (string favGroup in userFavorites.Keys)
					{
						string directory = Path.Combine(uFavorites, favGroup);
						FileIO.CreateAndValidateDirectory(directory);
						var subPath = Path.Combine(directory, "products", "products.bin");
						// An existing products.bin means the earlier delete did not clear this
						// folder, and the group is not written over it.
						if (Directory.Exists(directory) && !File.Exists(subPath))
						{
							foreach (Product prod in userFavorites[favGroup].Items)
							{
								// user favorites must have favorites properties
								var favoriteProps = prod.GetProperty<FavoriteProperties>();
								if (favoriteProps == null)
								{
									favoriteProps = new FavoriteProperties();
									if (Project.Instance.Units != null)
									{
										favoriteProps.Units = Project.Instance.Units.LayoutUnits;
									}
								}
							}
							// Wires are removed from the in-memory manager itself before it is
							// written.
							userFavorites[favGroup].RemoveProductTypeFromSchedule(Product.ObjectType.Wire);
							try
							{
								userFavorites[favGroup].Save(directory, false);
							}
							catch (Exception e)
							{
								Project.Instance.UI.HandleError("Unable to save favorites: During serialization", e, "Favorites Manager");
							}
						}
						else
						{
							if (Directory.Exists(directory))
							{
								throw new Exception("Favorite save file could not be overwritten and may be in use - " + directory + " : " + failMessage);
							}
							else
							{
								throw new Exception("Could not create directory for favorites " + directory + " : " + failMessage);
							}
						}
					}	
				}
			}
			catch (Exception e)
			{
				Project.Instance.UI.HandleError("Unable to save favorites:" + failMessage, e, "Favorites Manager");
			}
		}

		/// <summary>
		/// Zips the saved favorites folder rather than the in-memory dictionary, adding each
		/// in-memory product's spec sheet from the common products folder under _Specsheets. The
		/// folder is first copied to a random temp folder and zipped from there. A failure to
		/// delete an existing target is reported and the export continues, after which
		/// ZipFile.CreateFromDirectory throws because the file is still present.
		/// </summary>
		public void ExportFavorites(string filelocation)
		{
			if(File.Exists(filelocation))
			{
				try
				{
					IXRARIX.Common.FileIO.DeleteFile(filelocation);
				}
				catch (Exception e)
				{
					Project.Instance.UI.HandleError("Unable to export favorites: cannot delete pre-existing file", e, "Favorites Manager");
				}
			}
			string favPath = Project.Instance.Properties.CommonApplicationPath + "UserFavorites" + "\\";
			string zipPath = Path.Combine(Project.Instance.Properties.ProjectTempPath, Path.GetRandomFileName());
			FileIO.CopyDirectory(favPath, zipPath);

			foreach(var favGroup in UserFavorties.Values)
			{
				foreach(var prod in favGroup.Items)
				{
					if (!string.IsNullOrEmpty(prod.SpecSheetFile) && !string.IsNullOrEmpty(prod.DataPath))
					{
						var copySrc = CombineWithinFolder(Project.Instance.Properties.CommonProductsPath, prod.DataPath, prod.SpecSheetFile);
						var copyDest = CombineWithinFolder(zipPath + "//_Specsheets", prod.DataPath, prod.SpecSheetFile);
						if (copySrc != null && copyDest != null && File.Exists(copySrc))
						{
							try
							{
								FileIO.CopyFile(copySrc, copyDest);
							}
							catch(Exception e)
							{
								Project.Instance.UI.HandleError("Unable to export favorites: failed to copy file", e, "Favorites Manager");
							}
						}
					}
				}
			}
			try
			{
				ZipFile.CreateFromDirectory(zipPath, filelocation);
			}
			catch(Exception e)
			{
				Project.Instance.UI.HandleError("Unable to export favorites: failed to compress file", e, "Favorites Manager");
			}
		}
		/// <summary>
		/// Replaces all favorites: empties the folder, extracts the archive into it, merges spec
		/// sheets into the common products folder and removes _Specsheets before reloading.
		/// OpenFavoritesBranch makes every folder other than products a group, so a leftover
		/// _Specsheets would load as an empty group. Does nothing if the file is missing.
		/// </summary>
		public void ImportFavorites(string filelocation)
		{
			if(File.Exists(filelocation))
			{
				string target = Project.Instance.Properties.CommonApplicationPath + "UserFavorites" + "\\";
				string error = "";
				//Delete existing favorites
				FileIO.DeleteEntireDirectory(target, false, ref error, false);
				//Create favorites directory
				ZipFile.ExtractToDirectory(filelocation, target);
				//Move spec sheets
				FileIO.CopyDirectory(Path.Combine(target, "_Specsheets"), Project.Instance.Properties.CommonProductsPath);
				//Clear spec sheet direcotry
				FileIO.DeleteEntireDirectory(Path.Combine(target, "_Specsheets"), false, ref error, false);
				OpenFavorites();
			}
		}
		/// <summary>
		/// Clears both the folder and the dictionary.
		/// </summary>
		public void DeleteAllFavorites()
		{
			string target = Project.Instance.Properties.CommonApplicationPath + "UserFavorites" + "\\";
			string error = "";
			//Delete existing favorites
			FileIO.DeleteEntireDirectory(target, false, ref error, false);
			userFavorites = new Dictionary<string, ProductManager>();
		}
		/// <summary>
		/// Merges an archive through a scratch folder with a random name. A group whose name is
		/// new, compared without case, is added whole and keeps its imported IDs. In a matching
		/// group, each product with a catalog replaces any same-catalog product or is added, and
		/// takes a fresh ID through AddFavorite. Duplicate IDs are then reassigned, the scratch
		/// folder is removed and everything is saved. Any failure removes the scratch folder and
		/// rethrows wrapped.
		/// </summary>
		public void ImportAppendFavorites(string filelocation)
		{
			if (File.Exists(filelocation))
			{
				string time = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
				string target = Project.Instance.Properties.CommonApplicationPath + "Scratch\\FavoriteImport_" + time;
				try
				{
					FileIO.CreateAndValidateDirectory(target);
				}
				catch(Exception e)
				{
					throw new Exception("Unable to append favorites", e);
				}
				string error = "";
				//Create favorites directory
				try
				{
					ZipFile.ExtractToDirectory(filelocation, target);
					//Move spec sheets
					if (Directory.Exists(Path.Combine(target, "_Specsheets")))
					{
						FileIO.CopyDirectory(Path.Combine(target, "_Specsheets"), Project.Instance.Properties.CommonProductsPath);
					}
					RuntimeTypeModel model = ProductManager.DefineProductMetaInfo(RuntimeTypeModel.Default, ProductManager.CurrentVersion);
					Dictionary<string, ProductManager> newFavorites = new Dictionary<string, ProductManager>();
					InspectFavorites(target, model, ref newFavorites);
					var keys = userFavorites.Keys.Select(x => x.ToLower()).ToList();
					foreach(var key in newFavorites.Keys)
					{
						if (newFavorites[key] != null)
						{
							if (!keys.Contains(key.ToLower()))
							{
								AddSchedule(key, newFavorites[key]);
							}
							else
							{
								var existing = userFavorites.Where(x => x.Key.ToLower() == key.ToLower()).FirstOrDefault();
								if(existing.Value != null)
								{
									var existingFavs = existing.Value;
									foreach (var prod in newFavorites[key].GetSchedule(null))
									{
										if (!string.IsNullOrEmpty(prod.Catalog))
										{
											var foundP = existingFavs.GetProductByCatalog(prod.Catalog, false);
											if(foundP == null)
											{
												AddFavorite(existing.Key, prod);
											}
											else
											{
												existingFavs.RemoveProductFromSchedule(foundP);
												AddFavorite(existing.Key, prod);
											}
										}
									}
								}
							}
						}
					}
					//check IDs
					HashSet<int> takenIds = new HashSet<int>();
					// The first holder of an ID keeps it, and later holders get IDs above the
					// current maximum in enumeration order. Example: IDs 1, 2, 2, 5 give the
					// second 2 the new ID 6.
					Dictionary<Product, string> toFix = new Dictionary<Product, string>();
					foreach(var key in userFavorites.Keys)
					{
						var sched = userFavorites[key].GetSchedule();
						foreach(var sItem in sched)
						{
							if (takenIds.Contains(sItem.ID))
							{
								toFix[sItem] = key;
							}
							else
							{
								takenIds.Add(sItem.ID);
							}
						}
					}
					// Max throws on an empty set.
					if(takenIds.Count > 0)
					{
						var maxID = takenIds.Max();
						maxID++;
						foreach(var item in toFix.Keys)
						{
							var group = toFix[item];
							var manager = userFavorites[group];
							manager.RemoveItem(item.ID);
							manager.AddNewScheduleItem(item, maxID);
							maxID++;
						}
					}
					FileIO.DeleteEntireDirectory(target, true, ref error, false);
					SaveFavorites();
				}
				catch(Exception e)
				{
					FileIO.DeleteEntireDirectory(target, true, ref error, false);
					throw new Exception("Unable to append favorites", e);
				}
			}
		}
		/// <summary>
		/// Collects groups from an extracted tree, keyed by folder path. Unlike
		/// OpenFavoritesBranch, it descends only into a folder whose products\products.bin exists
		/// and loads as non-null, so a folder without that file hides all groups nested in it.
		/// </summary>
		private void InspectFavorites(string dir, RuntimeTypeModel model, ref Dictionary<string, ProductManager> favList, string path = null)
		{
			string directory = dir;
			if (Directory.Exists(directory))
			{
				DirectoryInfo dInfo = new DirectoryInfo(directory);

				foreach (var info in dInfo.GetDirectories())
				{
					string fileToLoad = info.FullName + "\\products\\products.bin";
					if (File.Exists(fileToLoad))
					{
						ProductManager fromFile = new ProductManager();
						fromFile = ProtobufHelper<ProductManager>.FileToObject(fileToLoad, model);
						if (fromFile != null)
						{
							var key = path + info.Name;
							favList[key] = fromFile;
							fromFile.RemoveProductTypeFromSchedule(Product.ObjectType.Wire);
							InspectFavorites(info.FullName, model, ref favList, key + "\\");
						}
					}
				}
			}
		}


		/// <summary>
		/// Uses a fresh type model that registers entity, connection and product metadata before
		/// any file is read.
		/// </summary>
		public void OpenFavorites()
		{
			RuntimeTypeModel model = RuntimeTypeModel.Create();
			EntityManager.DefineEntityMetaInfo(model, EntityManager.CurrentVersion);
			Connection.DefineConnectionMetaInfo(model, Connection.CurrentVersion);
			ProductManager.DefineProductMetaInfo(model, ProductManager.CurrentVersion);
			userFavorites = new Dictionary<string, ProductManager>();
			string directory = Project.Instance.Properties.CommonApplicationPath + "UserFavorites" + "\\";
			if (Directory.Exists(directory))
			{
				DirectoryInfo dInfo = new DirectoryInfo(directory);
				OpenFavoritesBranch(model, dInfo);
			}
			CleanupProductIDs();
		}

		/// <summary>
		/// Visits children before the folder itself and skips products folders. Every folder below
		/// the root becomes a group keyed by its backslash-joined path, with an empty manager when
		/// products.bin is absent or loads as null; the root itself, with an empty path, is not a
		/// group. Example: UserFavorites\A\B\products\products.bin yields "A" (empty) and "A\B".
		/// </summary>
		private void OpenFavoritesBranch(RuntimeTypeModel existingModel, DirectoryInfo dInfo, string path = "")
		{
			var dirs = dInfo.GetDirectories();
			if(dirs.Length > 0)
			{
				foreach (var dir in dirs)
				{
					if (dir.Name != "products")
					{
						var newpath = string.IsNullOrEmpty(path) ? dir.Name : path + "\\" + dir.Name;
						OpenFavoritesBranch(existingModel, dir, newpath);
					}
				}
			}
			var fileToLoad = dInfo.FullName + "\\products\\products.bin";
			ProductManager set = new ProductManager();
			if (File.Exists(fileToLoad))
			{
				set = ProtobufHelper<ProductManager>.FileToObject(fileToLoad, existingModel) ?? new ProductManager();
			}
			if (!string.IsNullOrEmpty(path))
			{
				userFavorites[path] = set ?? new ProductManager();
				set.RemoveProductTypeFromSchedule(Product.ObjectType.Wire);
			}
		}

		/// <summary>
		/// When any ID repeats, every product in every group is renumbered from 1 in dictionary
		/// order into new managers; for example, groups holding {1, 2} and {2} become {1, 2} and
		/// {3}.
		/// </summary>
		private void CleanupProductIDs()
		{
			if(IDsNeedFixing())
			{
				Dictionary<string, ProductManager> fixedManagers = new Dictionary<string, ProductManager>();
				int newID = 1;
				foreach(var key in userFavorites.Keys)
				{
					var prods = userFavorites[key].GetSchedule();
					var newManager = new ProductManager();
					newManager.RemoveProductTypeFromSchedule(Product.ObjectType.Wire);
					fixedManagers[key] = newManager;
					foreach(var prod in prods)
					{
						newManager.AddNewScheduleItem(prod, newID);
						newID++;
					}
				}
				userFavorites = fixedManagers;
			}
		}

		/// <summary>
		/// Sorting puts duplicates next to each other, so comparing neighbours finds any repeat.
		/// </summary>
		private bool IDsNeedFixing()
		{
			var IDList = GetAllIDS();
			IDList.Sort();
			for(int i=0; i < IDList.Count()-1; i++)
			{
				if(IDList[i+1] == IDList[i])
				{
					return true;
				}
			}
			return false;
		}

		private List<int> GetAllIDS()
		{
			List<int> IDList = new List<int>();
			foreach(var mgr in userFavorites.Values)
			{
				IDList.AddRange(GetUsedIDs(mgr));
			}
			return IDList;
		}

		/// <summary>
		/// Returns the lowest positive ID not used in any group. It returns 1 when nothing is used
		/// or 1 is free, and otherwise walks the sorted list until a value jumps past the expected
		/// one. Examples: used 1, 2, 4 gives 3; used 1, 2, 3 gives 4; used 2, 5 gives 1.
		/// </summary>
		private int GetNextID()
		{
			var usedIDs = GetAllIDS();
			usedIDs.Sort();
			if(usedIDs.Count() == 0 || (usedIDs.Count() > 0 && usedIDs[0] != 1))
			{
				return 1;
			}
			int floor = 2;
			for (int i = 1; i < usedIDs.Count(); i++)
			{
				if (usedIDs[i] > floor)
				{
					return floor;
				}
				floor++;
			}
			return floor;
		}

		private int[] GetUsedIDs(ProductManager mgr)
		{
			List<int> ids = new List<int>();
			foreach (Product prod in mgr.GetSchedule())
			{
				ids.Add(prod.ID);
			}
			ids.Sort();
			return ids.ToArray();
		}

		/// <summary>
		/// Concatenates each group's catalog matches in dictionary order.
		/// </summary>
		public List<Product> SearchFavorites(string search)
		{
			List<Product> favs = new List<Product>();

			foreach (var kvp in userFavorites)
			{
				favs.AddRange(kvp.Value.SearchProductsByCatalog(search));
			}

			return favs;
		}
	}
}
