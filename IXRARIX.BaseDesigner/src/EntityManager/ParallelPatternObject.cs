/*
 * Groups the data for one product insert: its product definition and its full and base symbol
 * blocks. GetWithOutBase extracts the symbol entities that belong to the product but not to its
 * base.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public class ParallelPatternObject
    {
        public ProductInsert instance = null;
        public Product prodDef = null;
        public BlockDefinition productBlock = null;
        public BlockDefinition baseBlock = null;
        public Entity[] trimmedProductBlock = null;

        /// <summary>
        /// Entities are matched by ID only. Returns null if either block is missing, the product
        /// symbol has no more entities than the base, or nothing is left. Otherwise the new block
        /// reuses productBlock.ID; for example, product IDs 1 to 5 with base IDs 1 to 3 leave 4 and
        /// 5.
        /// </summary>
        public BlockDefinition GetWithOutBase()
        {
            if (productBlock != null && baseBlock != null)
            {
                if (productBlock.Symbol.Length > baseBlock.Symbol.Length)
                {
                    List<Entity> withoutBase = new List<Entity>();

                    int[] baseids = baseBlock.Symbol.Select(x => x.ID).ToArray();
                    foreach (Entity entity in productBlock.Symbol)
                    {
                        if (!baseids.Contains(entity.ID))
                        {

                            withoutBase.Add(entity);
                        }
                    }

                    if (withoutBase.Count > 0)
                    {
                        return new BlockDefinition(productBlock.ID, withoutBase.ToArray());
                    }
                }
            }
            return null;
        }

        public bool valid = false;
        public object layer { get; internal set; }
    }
}
