/*
 * Assigns each key a color and reuses colors freed by removed keys before asking the generator for
 * new ones. Freed colors wait in removedColors and are handed out first-in first-out.
 * PopulateColors syncs the map to a key set, and UpdateColor swaps a color and pools the old one.
 * The map and free list are serialized with protobuf-net, and the generator is rebuilt after
 * loading from the count of colors already in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using IXRARIX.Common;
using ProtoBuf;
using ProtoBuf.Meta;
namespace IXRARIX.BaseDesigner.Project
{
    public class ColorManager<T>
    {
        public static int CurrentVersion = 1;
        Dictionary<T, Color> colorDictionary = new Dictionary<T, Color>();
        DistintColorGenerator colorGenerator = new DistintColorGenerator();
        List<Color> removedColors = new List<Color>();
        public ColorManager()
        {
            
        }

        /// <summary>
        /// For example, with c2 in the pool a new key gets c2; with the pool empty it gets the
        /// generator's next color.
        /// </summary>
        public Color GetOrAddColor(T index)
        {
            if(!colorDictionary.ContainsKey(index))
            {
                if(removedColors.Count > 0)
                {
                    colorDictionary[index] = removedColors.First();
                    removedColors.RemoveAt(0);
                }
                else
                {
                    colorDictionary[index] = colorGenerator.GetStandardDistictColor();
                }
                
            }
            return colorDictionary[index];
        }

        public void AddColor(T index, Color color)
        {
            colorDictionary[index] = color;
        }

        public bool TryGet(T index, out Color color)
        {
            if(colorDictionary.ContainsKey(index))
            {
                color = colorDictionary[index];
                return true;
            }
            color = Color.Transparent;
            return false;
        }

        /// <summary>
        /// Returns the live dictionary, so edits by the caller change this manager.
        /// </summary>
        public Dictionary<T, Color> GetAllColors()
        {
            return colorDictionary;
        }

        public bool ContainsKey(T index)
        {
            return colorDictionary.ContainsKey(index);
        }

        /// <summary>
        /// indices is enumerated once per existing key in CleanUpColors and again here. For
        /// example, keys A, B, C hold c1, c2, c3; PopulateColors([A, C, D]) drops B, pools c2, and
        /// D receives c2.
        /// </summary>
        public void PopulateColors(IEnumerable<T> indices)
        {
            CleanUpColors(indices);
            foreach (var i in indices)
            {
                GetOrAddColor(i);
            }
        }
        
        /// <summary>
        /// An unknown key returns false and is not added. The new color is taken out of the pool so
        /// it is not handed to another key later.
        /// </summary>
        public bool UpdateColor(T index, Color color)
        {
            if(colorDictionary.ContainsKey(index))
            {
                if (colorDictionary[index] != color)
                {
                    removedColors.Add(colorDictionary[index]);
                }
                removedColors.RemoveAll(c => c == color);
                colorDictionary[index] = color;
                return true;
            }
            return false;
        }

        void CleanUpColors(IEnumerable<T> usedIndices)
        {
            // Keys are collected first because removing from the dictionary while enumerating its
            // Keys would throw.
            List<T> removedIndices = new List<T>();
            foreach(var i in colorDictionary.Keys)
            {
                if (!usedIndices.Contains(i))
                {
                    removedColors.Add(colorDictionary[i]);
                    removedIndices.Add(i);
                }
            }
            foreach (var i in removedIndices)
            {
                colorDictionary.Remove(i);
            }
        }
        #region ProtoBuf
        /// <summary>
        /// The version argument is not used: version 1 is always applied, and a null model falls
        /// back to the default model.
        /// </summary>
        public static RuntimeTypeModel DefineColorManagerMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }
            model = MetaInfoVersion1(model);
            return model;
        }

        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            if (!model.IsDefined(typeof(ColorManager<T>)))
            {
                // With applyDefaultBehaviour false, only the two fields below are serialized and
                // colorGenerator is not. The fourth SetCallbacks argument names the
                // after-deserialize callback.
                var metaType = model.Add(typeof(ColorManager<T>), applyDefaultBehaviour: false);
                metaType.Add(1, "colorDictionary");
                metaType.Add(2, "removedColors");
                metaType.SetCallbacks(null, null, null, "OnDeserialized");
            }
            return model;
        }


        public void OnDeserialized()
        {
            colorGenerator = new DistintColorGenerator(colorDictionary.Count + removedColors.Count);
        }

        #endregion
    }
}
