/*
 * Places dungeon structures into a generated level as one generation layer. GenerateLayer scans
 * the level in 64-block regions and uses random streams seeded from the world seed and block
 * positions. With them it marks 256-block cells for large procedural dungeons and 64-block regions
 * for small prefabricated structures. GenerateLargeStructure grows a graph of rooms, hallways and
 * junctions outward from a start room, then carves walls, floors, openings and decorations into
 * the level. GenerateSmallStructure picks a prefab from the parent generator's cave layer and
 * copies it in, so the layer must be attached through LevelGenerator.AddGenerationLayer first.
 */
using System.Collections.Generic;
using BelowTheStone.Databases;
using BelowTheStone.LevelSystem.Structures;
using Unity.Mathematics;
using UnityEngine;
using Random = Unity.Mathematics.Random;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class StructureGenerator : GenerationLayer
    {
        /// <summary>
        /// SmallRegion is the scan step and the small structure grid, and LargeRegion is the cell
        /// that holds one large dungeon. MediumRegion, half of LargeRegion, sets where the start
        /// room is centred.
        /// </summary>
        private const int SmallRegion  = 64;
        private const int MediumRegion = 128;
        private const int LargeRegion  = 256;

        /// <summary>
        /// These types are looked up by key once, when the generator is constructed, and reused for
        /// every structure it builds.
        /// </summary>
        private BlockType   dungeonWall  = Blocks.GetBlock("dungeon_brick");
        private BlockType   dirt         = Blocks.GetBlock("dead_dirt");
        private FloorTileType dungeonFloor = FloorTiles.GetFloorTile("kingdom_brick");
        private EntityType   torchEnt     = Entities.GetEntity("dungeon_torch");
        private EntityType   lootChestEnt = Entities.GetEntity("loot_chest");
        private EntityType   lootChestEpicEnt = Entities.GetEntity("loot_chest_dungeon_epic");
        private EntityType   woodenCrate = Entities.GetEntity("wooden_crate");

        public override string GenerationName
        {
            get { return "Structure Generator"; }
        }

        public override void GenerateLayer(Level level, int seed)
        {
            var chunks = level.levelGrid.ChunkData;
            Progress   = 0.0f;

            uint generatedLargeStructures = 0;
            uint totalLargeResgions = 0;
            
            // The hash sets collapse the many 64-block regions that vote for the same 256-block
            // cell into one entry.
            var smallStrucSet  = new HashSet<Vector2Int>(20);
            var mediumStrucSet = new HashSet<Vector2Int>(20);
            var largeStrucSet  = new HashSet<Vector2Int>(20);

            foreach (BlockRect region in LevelUtil.IterateLevelWithRegions(level, new Vector2Int(SmallRegion, SmallRegion)))
            {
                BlockPosition regionStart = region.startBlock;

                // Keeps the area around the level origin free. A region starting at (0,0) is
                // skipped, while one at (64,0) is exactly 64 away and is kept.
                if (Vector2.Distance(regionStart.Position, Vector2.zero) < 64.0f)
                    continue;
                
                // Snaps the region start down to its 256-block cell, flooring negative
                // coordinates: (320, 64) gives (256, 0), and (-1, 5) gives (-256, 0).
                BlockPosition largeStart = (BlockPosition)(GridFloor((Vector2Int)region.startBlock, LargeRegion) * LargeRegion);
                var mediumStart = GridFloor((Vector2Int)region.startBlock, MediumRegion) * MediumRegion;
                
                // The stream is seeded only by the cell corner and the world seed. Every 64-block
                // region in one cell therefore draws the same first float, and all of them take
                // the same branch.
                Random rng = LargeAreaRNG(largeStart, seed);
                if (rng.NextFloat() < 0.3f)
                {
                    // A cell is kept only when both its corner and the corner 256 blocks beyond it
                    // lie inside the level.
                    if (largeStrucSet.Contains((Vector2Int)largeStart) == false && 
                        level.levelGrid.IsBlockPositionInLevel(largeStart) &&
                        level.levelGrid.IsBlockPositionInLevel(largeStart + new BlockPosition(LargeRegion, LargeRegion)))
                        largeStrucSet.Add((Vector2Int)largeStart);
                }
                else
                {
                    // Reseeds per region by hashing the region start with the cell stream's next
                    // pair, so regions within one cell decide independently. 45% of them get a
                    // small structure.
                    rng = new Random(math.hash((int2)region.startBlock + rng.NextInt2()));
                    if (rng.NextFloat() < 0.45f)
                        smallStrucSet.Add((Vector2Int)region.startBlock);
                }
            }

            // Progress counts large dungeons only, and it stays 0 when there are none.
            totalLargeResgions = (uint) largeStrucSet.Count;
            foreach (Vector2Int startVec in largeStrucSet)
            {
                BlockRect rect = new BlockRect((BlockPosition)startVec, new Vector2Int(256, 256));
                // GenerateLargeStructure uses only the rect's start block.
                GenerateLargeStructure(rect, level, seed);
                generatedLargeStructures++;
                Progress = (float)generatedLargeStructures / (float)totalLargeResgions;
            }

            // Runs after every large dungeon has been carved.
            foreach (Vector2Int startVec in smallStrucSet)
            {
                GenerateSmallStructure((BlockPosition)startVec, level, seed);
            }
        }

        public void GenerateLargeStructure(BlockRect regionRect, Level level, int seed)
        {
            // Takes the first candidate, in list order, that has a connector facing the requested
            // direction. It removes that candidate from the list, so each template is used at most
            // once per dungeon, and returns its connector. It returns null once no candidate
            // matches.
            StructureConnector PickCompatibleStructure(List<StructureComponent> candidates, ConnectorDirection direction)
            {
                for (int index = 0; index < candidates.Count; index++)
                {
                    foreach (StructureConnector candidateConnector in candidates[index].connections)
                    {
                        if (candidateConnector.connectDirection == direction)
                        {
                            candidates.RemoveAt(index);
                            return candidateConnector;
                        }
                    }
                }
                return null;
            }

            BlockPosition regionStart = regionRect.startBlock;
            // This is the same stream GenerateLayer used to choose this cell, so a cell's whole
            // layout is fixed by its corner and the world seed.
            Random rng = LargeAreaRNG(regionStart, seed);
            // Half the cell size. The start room centre is drawn within 16 of it, from 112 to 143
            // on each axis.
            int2 dims = math.int2(MediumRegion);
            // Generation

            var roomComponents     = new List<StructureComponent>(20); // Rooms
            var hallComponents     = new List<StructureComponent>(20); // Hallways
            var junctionComponents = new List<StructureComponent>(20); // Junction
            
            // Every placed component, in order of placement. Index 0 is always the start room,
            // which later decides where the troll spawns.
            var components         = new List<StructureComponent>(20 * 3); 

            // The start room is 14 to 31 blocks per side and always gets all four connectors.
            var startRoom = new StructureComponent(rng.NextInt2(math.int2(14,14), math.int2(32,32)));
            startRoom.connections.Add(new StructureConnector(ConnectorDirection.Up,    startRoom));
            startRoom.connections.Add(new StructureConnector(ConnectorDirection.Down,  startRoom));
            startRoom.connections.Add(new StructureConnector(ConnectorDirection.Left,  startRoom));
            startRoom.connections.Add(new StructureConnector(ConnectorDirection.Right, startRoom));
            for ( int i = 0; i < 4; i++ )
            {
                // Rotates the connector's direction a quarter turn so the shift runs along the
                // side it sits on, then scales it by -6 to 6. A connector facing along y is moved
                // along x.
                int2 connectDir = startRoom.connections[i].ConnectDirectionVec;
                connectDir = math.int2(connectDir.y, -connectDir.x)  * rng.NextInt(-6, 7);
                startRoom.connections[i].connectPosition += connectDir;
            }
            startRoom.SetPositionFromCenter(rng.NextInt2(dims - 16, dims + 16));
            components.Add(startRoom);
           
            // generate room templates
            for ( int i = 0; i < roomComponents.Capacity; i++ )
            {
                int2 roomDims = rng.NextInt2(math.int2(8,8), math.int2(16,16));
                var component = new StructureComponent(roomDims);
                component.type = ComponentType.Room;
                
                if(rng.NextFloat() < 0.5f)
                    component.connections.Add(new StructureConnector(ConnectorDirection.Up,    component));
                if(rng.NextFloat() < 0.5f)
                    component.connections.Add(new StructureConnector(ConnectorDirection.Down,  component));
                if(rng.NextFloat() < 0.5f)
                    component.connections.Add(new StructureConnector(ConnectorDirection.Left,  component));
                if(rng.NextFloat() < 0.5f)
                    component.connections.Add(new StructureConnector(ConnectorDirection.Right, component));
                
                if(component.connections.Count == 0)
                    component.connections.Add(new StructureConnector((ConnectorDirection)rng.NextInt(0, 4), component));
                
                roomComponents.Add(component);
            }

            // generate hallway comps
            for ( int i = 0; i < hallComponents.Capacity; i++ ) {
                // Horizontal halls are 6 to 15 long and 4 or 5 wide, with Left and Right
                // connectors. Vertical halls swap both the dimensions and the connectors.
                bool hallType = rng.NextBool();
                int len   = rng.NextInt(6, 16);
                int width = rng.NextInt(4,  6);
                
                int2 dims2 = hallType ? math.int2(len, width) : math.int2(width, len);
                var hall = new StructureComponent(dims2);
                hall.type = ComponentType.Hallway;
                
                if (hallType) {
                    hall.connections.Add(new StructureConnector(ConnectorDirection.Right, hall));
                    hall.connections.Add(new StructureConnector(ConnectorDirection.Left,  hall));
                } else {
                    hall.connections.Add(new StructureConnector(ConnectorDirection.Up,    hall));
                    hall.connections.Add(new StructureConnector(ConnectorDirection.Down,  hall));
                }
                hallComponents.Add(hall);
            }
            // generator junctions
            var BL = ConnectorDirection.Left ;
            var BD = ConnectorDirection.Down ;
            var BR = ConnectorDirection.Right;
            var BU = ConnectorDirection.Up   ;
            ConnectorDirection[] TriL = { BL, BD, BR };
            ConnectorDirection[] TriD = { BD, BR, BU };
            ConnectorDirection[] TriR = { BR, BU, BL };
            ConnectorDirection[] TriU = { BU, BL, BD };
            ConnectorDirection[] LeftRightLine = { BL, BD };
            ConnectorDirection[] RightUpLine   = { BD, BR };
            ConnectorDirection[] UpLeftLine    = { BR, BU };
            ConnectorDirection[] DownLeftLine  = { BU, BL };
            ConnectorDirection[][] juntypes = 
            {
                TriL,
                TriD,
                TriR,
                TriU,
                LeftRightLine,
                RightUpLine,
                UpLeftLine,
                DownLeftLine,
            };
            // Every junction is 7 by 7. 20% get all four connectors; the rest get one of the eight
            // three- or two-direction sets in juntypes.
            for ( int i = 0; i < junctionComponents.Capacity; i++ ) {
                var junc = new StructureComponent(math.int2(7,7));
                junc.type = ComponentType.Junction;
                
                if (rng.NextFloat() < 0.2f) {
                    junc.connections.Add(new StructureConnector(ConnectorDirection.Up,    junc));
                    junc.connections.Add(new StructureConnector(ConnectorDirection.Down,  junc));
                    junc.connections.Add(new StructureConnector(ConnectorDirection.Left,  junc));
                    junc.connections.Add(new StructureConnector(ConnectorDirection.Right, junc));
                }
                else {
                    int juncNoom = rng.NextInt(juntypes.Length);
                
                    var juncTypes = juntypes[juncNoom];
                    for (int j = 0; j < juncTypes.Length; j++)
                        junc.connections.Add(new StructureConnector(juncTypes[j], junc));
                }
                junctionComponents.Add(junc);
            }
            
            // -------------- Connection Loop --------------

            int startIndex = 0;
            // components[startIndex, endIndex) is the current generation's frontier. Components
            // added while it is processed become the next frontier.
            int endIndex   = 1;
            // The combo counters persist across generations and limit runs of consecutive hallway
            // or room picks.
            int hallCombo  = 0;
            int roomCombo  = 0;

            RectInt bounds = components[0].rectPosition;

            // Connection Loop
            
            for (int k = 0; k < 8; k++)
            {
                // Eight generations grow the graph outward breadth-first, and count records how
                // many components this generation added.
                int count = 0;
                for (int j = startIndex; j < endIndex; j++)
                {
                    StructureComponent comp = components[j];
                    
                    foreach (StructureConnector connector in comp.connections)
                    {
                        // Only vacant connectors grow the graph.
                        if (!connector.IsVacant) continue;

                        // The new part must offer a connector in the direction given by
                        // MatchingConnector. A parent type that matches none of the branches below
                        // draws from the rooms.
                        var find = connector.MatchingConnector;
                        var list = roomComponents;
                        
                        // Rooms lead to a hallway 90% of the time. Hallways lead to another
                        // hallway 1% of the time, otherwise to a room 40% and a junction 60%.
                        // Junctions lead to a hallway 80% of the time.
                        if (comp.type == ComponentType.Room)
                        {
                            list = rng.NextFloat() < 0.1f ? roomComponents : hallComponents;
                        }
                        else if (comp.type == ComponentType.Hallway)
                        {
                            if(rng.NextFloat() < 0.01f )
                            {
                                list = hallComponents;
                            } else
                            {
                                list = rng.NextFloat() < 0.4f ? roomComponents : junctionComponents;
                            }
                            
                        }
                        else if (comp.type == ComponentType.Junction)
                        {
                            list = rng.NextFloat() < 0.8f ? hallComponents : roomComponents;
                        }

                        // More than four hallway picks in a row force a room, and more than three
                        // room picks force a hallway. For example, a fifth consecutive hallway
                        // pick resets hallCombo and takes a room instead. Junction picks leave
                        // both counters unchanged.
                        if (list == hallComponents)
                        {
                            hallCombo++;
                            roomCombo = 0;
                            if (hallCombo > 4)
                            {
                                hallCombo = 0;
                                list = roomComponents;
                            }
                        }
                        else if (list == roomComponents)
                        {
                            roomCombo++;
                            hallCombo = 0;
                            if (roomCombo > 3)
                            {
                                roomCombo = 0;
                                list = hallComponents;
                            }
                        }

                        // Consumes the template. When the chosen list has no matching part left,
                        // this connector stays vacant.
                        StructureConnector result = PickCompatibleStructure(list, find);

                        if (result != null)
                        {
                            count++;
                            
                            var toAdd = result.ParentStructure;
                            // The overlap test below reads toAdd.rectPosition after this call.
                            comp.ConnectComponent(toAdd, connector, result);

                            // If the new part overlaps any placed part it is not connected to, all
                            // its connectors are marked unavailable. The part is still added to
                            // components and carved.
                            foreach (StructureComponent inList in components)
                            {
                                if(toAdd.IsConnectedToStructure(inList))
                                    continue;
                                
                                if(toAdd.rectPosition.Overlaps(inList.rectPosition))
                                {
                                    foreach (StructureConnector c in toAdd.connections)
                                        c.available = false;
                                    break;
                                }
                            }
                            
                           bounds.xMin = math.min(bounds.xMin, toAdd.rectPosition.xMin);
                           bounds.xMax = math.max(bounds.xMax, toAdd.rectPosition.xMax);
                           bounds.yMin = math.min(bounds.yMin, toAdd.rectPosition.yMin);
                           bounds.yMax = math.max(bounds.yMax, toAdd.rectPosition.yMax);
                            
                            components.Add(toAdd);
                        }
                    }
                }

                // The next frontier is exactly the components appended this generation, since each
                // success appends one.
                startIndex = endIndex;
                endIndex  += count;
            }
            
            bounds.min -= new Vector2Int(4, 4);
            bounds.max += new Vector2Int(4, 4);
            
            // Adding structures
            foreach (StructureComponent comp in components)
            {
                // First pass: a 4-block margin around every part becomes solid dungeon wall with
                // dungeon floor, and ore and water are removed. Positions are relative to the cell
                // corner. This pass finishes for all parts before any carving begins, so no part's
                // margin overwrites another part's carving.
                RectInt refInt = comp.rectPosition;
                refInt.xMin -= 4; refInt.yMin -= 4;
                refInt.xMax += 4; refInt.yMax += 4;

                foreach (Vector2Int tVec in LevelGenUtil.FillRect(refInt))
                {
                    BlockPosition blockPos = regionStart + (BlockPosition)tVec;
                    
                    BlockTileData bdata = level.GetTile(blockPos);
                    bdata.WaterTile = null;
                    
                    bdata.FloorTile = dungeonFloor;
                    bdata.BlockState.SetBlock(dungeonWall);
                    bdata.BlockState.SetOre(null);
                }
            }

            // Fill in with dungeon blocks


            int compIndex = 0;
            // Second pass, per part in placement order: outline, openings, interior, then
            // decorations.
            foreach (StructureComponent comp in components)
            {
                foreach (Vector2Int tVec in LevelGenUtil.DrawRect(comp.rectPosition))
                {
                    BlockTileData bdata = level.GetTile(regionStart + (BlockPosition)tVec);
                    
                    // Outline tiles already carved to air by an earlier part stay open, which
                    // keeps overlapping parts connected.
                    if(!bdata.BlockState.IsAir)
                        bdata.BlockState.SetBlock(dungeonWall);
                    
                    bdata.BlockState.SetOre(null);
                }

                // Make connecters
                foreach (StructureConnector connector in comp.connections)
                {
                    // Connector positions are in cell space, so adding regionStart gives absolute
                    // blocks. The tile and its four neighbours are opened as a doorway.
                    BlockPosition connectPos = regionStart + (BlockPosition)connector.ConnectionPositionRegionSpace;
                    
                    // Clear around position
                    level.GetTile(connectPos).BlockState.SetAir();
                    level.GetTile(connectPos.Above).BlockState.SetAir();
                    level.GetTile(connectPos.Below).BlockState.SetAir();
                    level.GetTile(connectPos.Left).BlockState.SetAir();
                    level.GetTile(connectPos.Right).BlockState.SetAir();
                    
                    // A vacant connector was never joined, so the 8 by 3 area that
                    // MathUtil.RectFromSide gives in its direction is dug out. Each block there is
                    // dirt with 40% chance and air otherwise, leading the dungeon into the
                    // surroundings.
                    if (connector.IsVacant) 
                    {
                        Vector2Int dirVec = connector.ConnectDirectionVec.ToVec();
                        foreach (Vector2Int dungVec in LevelGenUtil.FillRect(MathUtil.RectFromSide((Vector2Int)connectPos, new Vector2Int(8, 3), dirVec)))
                        {
                            BlockType t = Blocks.AIR;
                            BlockState bstate =  level.GetTile((BlockPosition)dungVec).BlockState;

                            if(rng.NextFloat() < 0.4f)
                                t = dirt;
                            
                            level.GetTile((BlockPosition)dungVec).BlockState.SetBlock(t);
                        }
                        continue;
                    }

                    // A connector that is neither vacant nor connected gets the solid blocks of
                    // that outward area turned to dirt instead.
                    if (connector.connectedTo == null)
                    {
                        Vector2Int dirVec = connector.ConnectDirectionVec.ToVec();
                        foreach (Vector2Int dungVec in LevelGenUtil.FillRect(MathUtil.RectFromSide((Vector2Int)connectPos, new Vector2Int(8, 3), dirVec)))
                        {
                            BlockState bstate =  level.GetTile((BlockPosition)dungVec).BlockState;
                            if(bstate.IsAir == false)
                                bstate.SetBlock(dirt);
                        }
                    }
                }

                {
                    // The interior shrinks the part by one block per side. A 12 by 8 part at
                    // (10,10) gives a 10 by 6 interior at (11,11).
                    RectInt padRect = comp.rectPosition;
                    padRect.position += Vector2Int.one;
                    padRect.size     -= new Vector2Int(2, 2);
                    foreach (Vector2Int dungVec in LevelGenUtil.FillRect(padRect))
                    {
                        BlockPosition blkPos = regionStart + (BlockPosition)dungVec;
                        BlockTileData bdata = level.GetTile(blkPos);
                        
                        bdata.WaterTile = null;
                        bdata.FloorTile = dungeonFloor;

                        // Each interior block is air 95% of the time and dirt rubble otherwise.
                        if (rng.NextFloat() < 0.95f)
                        {
                            bdata.BlockState.SetAir();   
                        }
                        else
                        {
                            bdata.BlockState.SetBlock(dirt);
                        }
                        
                    }
                    
                    // 75% of parts get one wall line, either from the left edge at a random row or
                    // from the bottom edge at a random column. The line spans 30% to 75% of the
                    // interior. For a width of 10 the offset is 3 to 6, and because the line is
                    // inclusive it covers 4 to 7 blocks.
                    if (rng.NextFloat() < 0.75f)
                    {
                        if (rng.NextBool())
                        {
                            Vector2Int startHorizontal = padRect.position + new Vector2Int(0, rng.NextInt(padRect.size.y));
                            var endHorizontal = startHorizontal +  new Vector2Int(rng.NextInt((int)(padRect.size.x * 0.3f), (int)(padRect.size.x * 0.75f)), 0);
                            foreach (Vector2Int v in LevelGenUtil.DrawLine(startHorizontal, endHorizontal))
                            {
                                level.GetTile(regionStart + (BlockPosition)v).BlockState.SetBlock(dungeonWall);
                            }
                        }
                        else
                        {
                            Vector2Int startVert    = padRect.position + new Vector2Int(rng.NextInt(padRect.size.x), 0);
                            var endVert = startVert +  new Vector2Int(0, rng.NextInt((int)(padRect.size.y * 0.3f), (int)(padRect.size.y * 0.75f)));
                            foreach (Vector2Int v in LevelGenUtil.DrawLine(startVert, endVert))
                            {
                                level.GetTile(regionStart + (BlockPosition)v).BlockState.SetBlock(dungeonWall);
                            }
                        }
                    }
                    
                    for ( int k = 0; k < 3; k++ )
                    {
                        // Rooms get up to three pillars of 2 or 3 blocks per side. The offset
                        // bound is the size minus 5, raised to 2, so a small interior places its
                        // pillar at offset 2.
                        if (comp.type == ComponentType.Room && rng.NextFloat() < 0.75f) {
                            
                            Vector2Int subStart = padRect.position + (rng.NextInt2(math.int2(2, 2), math.int2(math.max(padRect.size.x - 2 - 3, 2), math.max(padRect.size.y - 2 - 3, 2)))).ToVec(); 
                            Vector2Int subSize  = rng.NextInt2(math.int2(2, 2), math.int2(4, 4)).ToVec();

                            foreach (Vector2Int dungVec in LevelGenUtil.FillRect(new RectInt(subStart, subSize)))
                            {
                                level.GetTile(regionStart + (BlockPosition)dungVec).BlockState.SetBlock(dungeonWall);
                            }
                        }
                    }
                    {
                        // Counts outline tiles so only every fourth one, with corners counted
                        // twice, can get a torch. A torch appears on 50% of those tiles that are
                        // air and touch a solid neighbour.
                        int paddingRandomizer = 0;
                        foreach (Vector2Int paddingVector in LevelGenUtil.DrawRect(padRect))
                        {
                            BlockPosition plblock = regionStart + (BlockPosition) paddingVector;
                            if (paddingRandomizer % 4 == 0 && rng.NextFloat() < 0.5f && level.GetTile(plblock).BlockState.IsAir)
                            {
                                if(level.GetTile(plblock.Above).BlockState.IsAir == false ||
                                   level.GetTile(plblock.Right).BlockState.IsAir == false||
                                   level.GetTile(plblock.Left).BlockState.IsAir == false ||
                                   level.GetTile(plblock.Below).BlockState.IsAir == false)
                                    LevelUtil.CreateEntity(torchEnt, plblock.BlockCenterPosition + new Vector2(0f,0.5f));
                            }
                            
                            paddingRandomizer++;
                        }

                        // 40% of parts get a chest anywhere in the full part rect, so it can land
                        // on the outline. Its block is cleared, and if it would be walled in on
                        // all four sides those four blocks are opened too. 20% of chests are the
                        // epic type.
                        if (rng.NextFloat() < 0.4f)
                        {
                            int2 chestOffset = rng.NextInt2(comp.rectPosition.size.ToInt2());
                            var spawnPos     = regionStart.Position + comp.rectPosition.position + chestOffset.ToVec();
                            BlockPosition bpos = (BlockPosition)spawnPos;
                            level.GetBlockState(bpos).SetAir();
                            
                            //Clear around chest
                                BlockState a = level.GetBlockState(bpos.Above);
                                BlockState b = level.GetBlockState(bpos.Below);
                                BlockState l = level.GetBlockState(bpos.Left);
                                BlockState r = level.GetBlockState(bpos.Right);
                                if (!a.IsAir && !b.IsAir && !l.IsAir && !r.IsAir)
                                {
                                    a.SetAir();
                                    b.SetAir();
                                    l.SetAir();
                                    r.SetAir();   
                                }
                            if (rng.NextFloat() < 0.2f)
                            {
                                LevelUtil.CreateEntity(lootChestEpicEnt, bpos.BlockCenterPosition);
                            }
                            else
                            {
                                LevelUtil.CreateEntity(lootChestEnt, bpos.BlockCenterPosition);
                            }
                        }

                        // Places one to three crates inside the interior. An existing crate pushes
                        // the new one a block to the right, and any other entity on the spot is
                        // removed.
                        if (rng.NextFloat() < 0.75f)
                        {
                            var num = rng.NextInt(1, 4);
                            for ( int i = 0; i < num; i++ )
                            {
                                int2 crateOffset = rng.NextInt2(padRect.size.ToInt2());
                                var spawnPos     = regionStart.Position + padRect.position + crateOffset.ToVec();
                                BlockPosition bpos = (BlockPosition)spawnPos;

                                EntityData crateChk = level.GetEntityAtBlock(bpos);
                                if (crateChk != null)
                                {
                                    if(crateChk.EntityType == woodenCrate)
                                        bpos = bpos.Right;
                                    else
                                        crateChk.RemoveEntityFromWorld();
                                }

                                level.GetBlockState(bpos).SetAir();
                                LevelUtil.CreateEntity(woodenCrate, bpos.BlockCenterPosition);
                            }
                        }

                        // compIndex 0 is the start room. In 90% of dungeons a cave troll spawns at
                        // its interior centre.
                        if (compIndex == 0 && rng.NextFloat() < 0.9f)
                        {
                            
                            Vector2Int center = padRect.size / 2;
                            Vector2Int pos = regionStart.Position + padRect.position + center;
                            level.GetBlockState((BlockPosition)pos).SetAir();
                            LevelUtil.CreateEntity(Entities.GetEntity("cave_troll"), pos);
                        }
                        
                        compIndex++;
                    }
                }
                
            }
        }

        public void GenerateMediumStructure(BlockPosition start, Level level)
        {
        }

        public void GenerateSmallStructure(BlockPosition start, Level level, int seed)
        {
            // Seeded from the region start and the world seed, so a region always builds the same
            // structure.
            var rng = new Random((uint) HashBlockPositionWithSeed(start, seed));
            // 80% of regions take a prefab from the tile-structure picker and the rest from the
            // legacy picker. Both pickers need parentGenerator to be set.
            if (rng.NextFloat() < 0.8f)
            {
                var struc = parentGenerator.CaveLayerToGenerate.SmallStructuresUniversalPicker.PickItem(rng.NextFloat()).item;
                GenerateMiniDungeon_New(level, struc, start, rng);
            }
            else
            {
                var struc = parentGenerator.CaveLayerToGenerate.SmallStructuresUniversalPicker_Legacy.PickItem(rng.NextFloat()).item;
                GenerateMiniDungeon(level, struc, start, rng);
            }
        }
        
        // OLD WAY OF PLACING STRUCTURES
        private void GenerateMiniDungeon(Level level, LevelStructure selectedStructure, BlockPosition startPos, Random rand)
        {
            
            // Copies the legacy structure into the level from startPos up and to the right,
            // skipping blocks outside the level. Null blocks or floor tiles keep what the level
            // already had, and any block left as air has a 5% chance of becoming dirt.
            Vector2Int dims = selectedStructure.Dimensions;
            for (int y = 0; y < dims.y; y++)
            {
                for (int x = 0; x < dims.x; x++)
                {
                    Vector2Int localPos = new Vector2Int(x, y);
                    BlockPosition bpos = new BlockPosition(x, y) + startPos;

                    if (level.levelGrid.IsBlockPositionInLevel(bpos) == false)
                        continue;
                
                    BlockTileData data = level.GetTile(bpos);
                    data.WaterTile = null;

                    BlockType blk = selectedStructure.GetBlock(localPos);

                    if (blk != null)
                    {
                        data.BlockState.SetBlock(blk);
                        data.BlockState.SetOre(null);   
                    }
                    
                    if(data.BlockState.IsAir && rand.NextFloat() < 0.05f)
                        data.BlockState.SetBlock(dirt);
                    
                    FloorTileType floorTile = selectedStructure.GetFloorTile(localPos);
                    if (floorTile != null)
                    {
                        data.FloorTile = floorTile;
                    }
                }
            }

            for (int i = 0; i < selectedStructure.EntitySpawns.Count; i++)
            {
                LevelStructure.EntityPlacement entPlace = selectedStructure.EntitySpawns[i];

                if (entPlace.entity != null)
                {
                    // Entities are offset from the start block's centre and dropped when they fall
                    // outside the level.
                    Vector2 spawnPos = startPos.BlockCenterPosition + entPlace.strucLocalPosition;
                    if (level.IsPointInLevel(spawnPos))
                    {
                        LevelUtil.CreateEntity(entPlace.entity, spawnPos);
                    }
                } 
            }
        }
        
        // NEW WAY OF PLACING STRUCTURES
        private void GenerateMiniDungeon_New(Level level, TileStructureObject struc, BlockPosition startPos, Random rand)
        {
            
            // Same copy loop for tile structures, but the per-tile ignore flags decide placement
            // instead of nulls. When a flag is set, that wall or floor is left as generated.
            Vector2Int dims = struc.Size;
            for (int y = 0; y < dims.y; y++)
            {
                for (int x = 0; x < dims.x; x++)
                {
                    Vector2Int localPos = new Vector2Int(x, y);
                    BlockPosition bpos = new BlockPosition(x, y) + startPos;

                    if (level.levelGrid.IsBlockPositionInLevel(bpos) == false)
                        continue;
                
                    BlockTileData data = level.GetTile(bpos);
                    data.WaterTile = null;

                    var placed = struc.GetTile(localPos); 
                    BlockType blk = placed.tile.BlockState.BlockData;

                    if (placed.ignoreWall == false)
                    {
                        data.BlockState.SetBlock(blk);
                        data.BlockState.SetOre(null);   
                    }
                    
                    if(data.BlockState.IsAir && rand.NextFloat() < 0.05f)
                        data.BlockState.SetBlock(dirt);
                    
                    if (placed.igoreFloor == false)
                    {
                        data.FloorTile = placed.tile.FloorTile;
                    }
                }
            }

            for (int i = 0; i < struc.PlacedEntities.Count; i++)
            {
                var ent = struc.PlacedEntities[i];
                
                if (ent.entityToPlace != null)
                {
                    // Entity positions are offset from startPos.Position rather than from the
                    // start block's centre.
                    Vector2 spawnPos = startPos.Position + ent.entityPosition;
                    if (level.IsPointInLevel(spawnPos))
                    {
                        LevelUtil.CreateEntity(ent.entityToPlace, spawnPos);
                    }
                } 
            }
        }
        

        public Random LargeAreaRNG(BlockPosition blockPosition, int seed)
        {
            // The seed is the cell corner XOR the world seed, hashed. HashBlockPositionWithSeed
            // computes the same value, so both agree for equal positions.
            return new Random(math.hash(((int2)blockPosition) ^ math.int2(seed)));
        }

        uint HashBlockPositionWithSeed(BlockPosition pos, int seed)
        {
            return math.hash(((int2) pos) ^ math.int2(seed));
        }

        int GridFloor(int a, int b)
        {
            // Floor division: negative values are shifted down by b - 1 before the truncating
            // division. With b = 256, -1 gives -1, -256 gives -1, -257 gives -2 and 300 gives 1.
            int div = b;
            int c = a < 0 ? (a - b) + 1 : a;
            return c / div;
        }
        Vector2Int GridFloor(Vector2Int v, int b)
        {
            return new Vector2Int(GridFloor(v.x, b), GridFloor(v.y, b));
        }

        public static void TEST()
        {
            var structGen = new StructureGenerator();
            BlockRect blkRect  = new BlockRect(0, 0, new Vector2Int(LargeRegion, LargeRegion));
            
            structGen.GenerateLargeStructure(blkRect, null, (int)Rand.Next());
        }
    }
}
