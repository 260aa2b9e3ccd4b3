using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Project
{
	public class SymbolGroup
	{
		// Our main dictionary to return in case we need to sub out IDs .. We only store InternalID -> CopyPaste ID and Normal ID
		private ConcurrentDictionary<int, ConcurrentDictionary<int, int>> ProdInsertDrawIDLookup = new ConcurrentDictionary<int, ConcurrentDictionary<int, int>>();

		public int ProductID;

		public int InternalDrawID;

		public bool IsDCHUB;


		private SymbolGroup() { }

		/// <summary>
		/// A null lookup is replaced with an empty one; otherwise rows whose inner dictionary is
		/// null are removed so later loops can read each row without a null check.
		/// </summary>
		public void OnDeserialized() {
			if (ProdInsertDrawIDLookup == null) {
				// We no longer know what inserts are associated to this symbol group
				ProdInsertDrawIDLookup = new ConcurrentDictionary<int, ConcurrentDictionary<int, int>>();
			} else {
				// Keys are copied to an array before looping so rows can be removed while looping.
				var arrayKeys = ProdInsertDrawIDLookup.Keys.ToArray();

				// Loop on any values that are null and remove them
				foreach (var key in arrayKeys) {
					ConcurrentDictionary<int, int> refObject = null;

					ProdInsertDrawIDLookup.TryGetValue(key, out refObject);

					if (refObject == null) {
						ProdInsertDrawIDLookup.TryRemove(key, out _);
					}
				}
			}
		}

		public void FixCorruptedLookup() {
			if (ProdInsertDrawIDLookup == null) {
				// We no longer know what inserts are associated to this symbol group
				ProdInsertDrawIDLookup = new ConcurrentDictionary<int, ConcurrentDictionary<int, int>>();
				return;
			} else {
				foreach (int key in ProdInsertDrawIDLookup.Keys.ToArray()) {
					var drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(key);

					// A drawing that can no longer be found, or has no entity manager, loses its
					// whole row.
					if (drawingData == null || drawingData.EntMgr == null) {
						// Get rid of this whole row in the dictionary ... 
						ProdInsertDrawIDLookup.TryRemove(key, out _);
						continue;
					}

					ConcurrentDictionary<int, int> insertsLookup;

					ProdInsertDrawIDLookup.TryGetValue(key, out insertsLookup);

					if (insertsLookup == null) {
						ProdInsertDrawIDLookup.TryRemove(key, out _);
						continue;
					}

					foreach (int key1 in insertsLookup.Keys.ToArray()) {
						ProductInsert prodInsert = (drawingData.EntMgr.GetProductInstance(key1) as ProductInsert);

						// An insert is dropped when it no longer exists in its drawing or now
						// points at a different product than this group's.
						if (prodInsert == null || prodInsert.ProductID != ProductID) {
							// Get rid of the lookup for this insert
							_ = ProdInsertDrawIDLookup[key].TryRemove(key1, out _);
						}
					}

					// A drawing row left with no inserts is removed so empty rows do not pile up.
					if (!ProdInsertDrawIDLookup[key].Any()) {
						ProdInsertDrawIDLookup.TryRemove(key, out _);
					}
				}
			}
		}

		public SymbolGroup(int prodID, int internalDrawID) {
			ProductID = prodID;
			InternalDrawID = internalDrawID;
		}

		/// <summary>
		/// Drops the whole lookup unless this is a copy-paste with a conflict map; any drawing key
		/// not in the map is lost. Kept rows are re-keyed through the map, e.g. key 12 mapped to 40
		/// ends up under 40 with the same insert entries.
		/// </summary>
		public void RebuildLookupAfterProjectMerge(bool isCopyPaste, Dictionary<int, int> DataConflictMap = null) {
			ConcurrentDictionary<int, ConcurrentDictionary<int, int>> newLookup = new ConcurrentDictionary<int, ConcurrentDictionary<int, int>>();

			// Update Dictionaries Keys, exclusively on our Copy-Paste for safety
			if (isCopyPaste && DataConflictMap != null) {
				// Loop through the copy and drop any entries whose draw IDs are not in the conflict map
				foreach (var keyName in ProdInsertDrawIDLookup.Keys.ToArray()) {
					if (DataConflictMap.ContainsKey(keyName)) {
						ConcurrentDictionary<int, int> refObject = null;

						if (ProdInsertDrawIDLookup.TryGetValue(keyName, out refObject)) {
							int[] arrayKeys = refObject.Keys.ToArray();

							var newConObject = new ConcurrentDictionary<int, int>();

							// Because we are double deep now .. We need to ... hate .. copy this again ..
							foreach (var key in arrayKeys) {
								int outputID = 0;

								if (refObject.TryGetValue(key, out outputID)) {
									_ = newConObject.TryAdd(key, outputID);
								}
							}

							// The inner dictionary is a fresh copy, so the rebuilt lookup shares
							// no inner dictionary with the old one.
							_ = newLookup.TryAdd(DataConflictMap[keyName], newConObject);
						}
					}
				}

				ProdInsertDrawIDLookup = newLookup;
			} else {
				// A merge that is not a copy-paste, or has no map, leaves the group with no known
				// members.
				ProdInsertDrawIDLookup = newLookup;
			}
		}

		/// <summary>
		/// Gathers every distinct drawing data ID that holds insert contents across all drawings;
		/// the set drops repeats when two inserts share one.
		/// </summary>
		public int[] GetInsertDrawDataIDs() {
			HashSet<int> insertIds = new HashSet<int>();

			if (ProdInsertDrawIDLookup == null) {
				return insertIds.ToArray();
			}

			foreach (var subDictionary in ProdInsertDrawIDLookup.Values.ToArray()) {
				foreach (var subKey in subDictionary.Values.ToArray()) {
					_ = insertIds.Add(subKey);
				}
			}

			return insertIds.ToArray();
		}

		public DrawingEntity[] GetGroupInserts() {
			var arrayKeys = ProdInsertDrawIDLookup.Keys.ToArray();
			List<DrawingEntity> arrayToHold = new List<DrawingEntity>();

			foreach (var key in arrayKeys) {
				ConcurrentDictionary<int, int> refObject = null;

				if (ProdInsertDrawIDLookup.TryGetValue(key, out refObject)) {
					// Loop on the array keys .. First one is the Draw ID for the spacing, Secondary is the draw Data ID

					foreach (var key1 in refObject.Keys.ToArray()) {
						ProductInsert prodInsert = IXRARIX.Project.Project.Instance.GetProductInsert(key, key1);

						if (prodInsert != null) {
							arrayToHold.Add(new DrawingEntity(key, prodInsert));
						}
					}
				}
			}

			return arrayToHold.ToArray();
		}

		/// <summary>
		/// Returns true when at least one insert was asked to resync, false when the lookup is
		/// empty.
		/// </summary>
		public bool ResyncAllInserts() {
			bool didResync = false;

			var arrayKeys = ProdInsertDrawIDLookup.Keys.ToArray();

			foreach (var key in arrayKeys) {
				ConcurrentDictionary<int, int> refObject = null;

				if (ProdInsertDrawIDLookup.TryGetValue(key, out refObject)) {
					// Loop on the array keys .. First one is the Draw ID for the spacing, Secondary is the draw Data ID
					int[] arrayKeys1 = refObject.Keys.ToArray();

					foreach (var key1 in arrayKeys1) {
						int outputID = 0;

						if (refObject.TryGetValue(key1, out outputID)) {
							didResync = true;
							// Every call passes this group's own drawing ID with the member's
							// drawing data ID.
							IXRARIX.Project.Project.Instance.UI.ResyncSymbolGroupInstance(InternalDrawID, outputID);
						}
					}
				}
			}

			return didResync;
		}

		public BaseDesignerData GetDrawDataForInsert(int drawID, int insertID) {
			ConcurrentDictionary<int, int> dictFetch1 = null;

			if (ProdInsertDrawIDLookup.TryGetValue(drawID, out dictFetch1)) {
				int outputID = 0;

				if (dictFetch1.TryGetValue(insertID, out outputID)) {
					return IXRARIX.Project.Project.Instance.GetDrawingData(outputID);
				}
			}

			return null;
		}

		/// <summary>
		/// Searches by the drawing data ID, not the drawing ID. The first match wins, and if that
		/// insert is gone null is returned without trying other matches.
		/// </summary>
		public DrawingEntity? GetInsertForDrawingID(int drawID) {
			ConcurrentDictionary<int, int> dictFetch1 = null;

			var arrayKeys = ProdInsertDrawIDLookup.Keys.ToArray();

			foreach (var key in arrayKeys) {
				if (ProdInsertDrawIDLookup.TryGetValue(key, out dictFetch1)) {
					// Loop on the array keys .. First one is the Draw ID for the spacing, Secondary is the draw Data ID
					int[] arrayKeys1 = dictFetch1.Keys.ToArray();

					foreach (var key1 in arrayKeys1) {
						int outputID = 0;

						if (dictFetch1.TryGetValue(key1, out outputID)) {
							if (outputID == drawID) {
								ProductInsert prodInsert = IXRARIX.Project.Project.Instance.GetProductInsert(key, key1);

								if(prodInsert != null) {
									return new DrawingEntity(key, prodInsert);
								} else {
									return null;
								}
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Lists products from the drawing data behind one insert; product inserts whose product is
		/// not in the schedule are skipped. Returns an empty set when nothing is found.
		/// </summary>
		public HashSet<(Product, ProductInsert, int)> GetInsertProductPairsForGroupInsert(int drawID, int insertID) {
			HashSet<(Product, ProductInsert, int)> humBug = new HashSet<(Product product, ProductInsert prodInsert, int designerID)>();

			BaseDesignerData drawingData = GetDrawDataForInsert(drawID, insertID);

			if (drawingData == null) {
				return humBug;
			}

			if (drawingData.EntMgr == null) {
				return humBug;
			}

			foreach (var prodInsert in drawingData.EntMgr.Products) {
				var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prodInsert.ProductID);

				if (prod != null) {
					humBug.Add((prod, prodInsert, drawingData.ID));
				}
			}

			return humBug;
		}

		/// <summary>
		/// Counts products from the group's own drawing data, not from any insert. E.g. three
		/// inserts of product 5 and one of product 7 give two entries with quantities 3 and 1.
		/// </summary>
		public HashSet<ProductCount> GetProductCountsForGroup() {
			HashSet<ProductCount> humBug = new HashSet<ProductCount>();

			BaseDesignerData drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(InternalDrawID);

			if (drawingData == null) {
				return humBug;
			}

			if (drawingData.EntMgr == null) {
				return humBug;
			}

			foreach (var prodInsert in drawingData.EntMgr.Products) {
				var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prodInsert.ProductID);

				if (prod != null) {
					// The lookup is by product ID because the set cannot find an entry to bump by
					// key.
					var foundProd = humBug.FirstOrDefault(x => x.ProductID == prod.ID);

					if (foundProd != null) {
						foundProd.Quantity++;
					} else {
						foundProd = new ProductCount(prod, 1);

						humBug.Add(foundProd);
					}
				}
			}

			return humBug;
		}

		/// <summary>
		/// Adds nothing if the insert is already recorded for that drawing; the first drawing data
		/// ID is kept.
		/// </summary>
		public void AddedInsert(int drawID, int insertID, int insertDrawDataID) {
			if (ProdInsertDrawIDLookup != null) {
				ConcurrentDictionary<int, int> output = null;

				// Set to what I presume is a one to one for speccing .. Worried about thread safety
				if (!ProdInsertDrawIDLookup.TryGetValue(drawID, out output)) {
					output = new ConcurrentDictionary<int, int>();

					// If another thread adds the row first, this TryAdd fails and the insert goes
					// into a dictionary the lookup does not hold.
					_ = ProdInsertDrawIDLookup.TryAdd(drawID, output);
				}

				_ = output.TryAdd(insertID, insertDrawDataID);
			}
		}

		/// <summary>
		/// Assumes the inside of the group being deleted
		/// </summary>
		/// <param name="drawID"></param>
		/// <param name="insertID"></param>
		public void RemovedInsert(int drawID, int insertID) {
			if (ProdInsertDrawIDLookup != null) {
				ConcurrentDictionary<int, int> innerValue = null;

				if (ProdInsertDrawIDLookup.TryGetValue(drawID, out innerValue)) {
					int innerInsertDrawID = 0;

					if (innerValue.TryRemove(insertID, out innerInsertDrawID)) {
						// Remove the Draw Data associated to this group in the project
						var design = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(innerInsertDrawID);

						if (design != null) {
							_ = IXRARIX.Project.Project.Instance.RemoveDesign(design, BaseDesignerData.Kind.SymbolGroup, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns Insert Draw ID -> (Insert ID -> CopyPaste Draw ID)
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, Dictionary<int, int>> GetLookup() {
			return ProdInsertDrawIDLookup.ToDictionary(x => x.Key, x => x.Value.ToDictionary(y => y.Key, y => y.Value));
		}
	}
}
