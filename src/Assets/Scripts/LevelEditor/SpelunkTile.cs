/*
 * Bundles three lists (main blocks, entities and lava blocks) into one tile; the constructor keeps
 * the list references passed in rather than copying them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyFunctions
{ 
    public class SpelunkTile
    {
        public List<Block> _MainBlocks;
        public List<Entity> _Entities;
        public List<Block> _Lava;

        public SpelunkTile(List<Block> __MainBlocks, List<Entity> __Entities, List<Block> __Lava)
        {
            _MainBlocks = __MainBlocks;
            _Entities = __Entities;
            _Lava = __Lava;
        }
    }
}
