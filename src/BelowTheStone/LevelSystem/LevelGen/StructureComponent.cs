/*
 * Holds the size, region rectangle and connectors of one room piece during region generation. A
 * piece is placed by setting its rect origin directly, by its centre, or by snapping it onto a
 * connector of a piece that is already placed.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    /// <summary>
    /// Used to manage structure placements when procedurally generating the region.
    /// </summary>
    public class StructureComponent
    {
        public int2 size;
        public ComponentType type;
        public RectInt rectPosition;
        public List<StructureConnector> connections = new List<StructureConnector>(4);

        public StructureComponent(int2 size)
        {
            this.size = size;
        }

        /// <summary>
        /// Connects 2 components together in the region.
        /// </summary>
        /// <param name="otherComponent">The other component we want to connect.</param>
        /// <param name="ourConnector">The connector we want to connect with.</param>
        /// <param name="otherConnector">The other structure's connector we want to connect with.</param>
        public void ConnectComponent(StructureComponent otherComponent, StructureConnector ourConnector, StructureConnector otherConnector)
        {
            otherConnector.connectedTo = ourConnector;
            ourConnector.connectedTo = otherConnector;

            // Moves only otherComponent: its origin becomes our connector's region cell minus its
            // own connector's local cell, so both connectors land on the same cell. With our
            // connector at region (10, 5) and the other's local (0, 3), the origin becomes (10, 2)
            // and the two pieces share that edge column. Neither connections list is changed here.
            otherComponent.SetRectPosition(ourConnector.ConnectionPositionRegionSpace - otherConnector.connectPosition);
        }

        //Getters

        public bool IsConnectedToStructure(StructureComponent otherComponent)
        {
            // Only connectors in this component's connections list are checked, so a link made
            // through a connector that is not in the list is not seen.
            for (int i = 0; i < connections.Count; i++)
            {
                if (connections[i].connectedTo?.ParentStructure == otherComponent)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetRectPosition(int2 position)
        {
            rectPosition = new RectInt(position.x, position.y, size.x, size.y);
        }

        public void SetPositionFromCenter(int2 centerPos)
        {
            // Integer halving rounds the origin down; size (9, 7) centred at (20, 20) gives origin
            // (16, 17).
            RectInt relPos = new RectInt(centerPos.x - size.x / 2, centerPos.y - size.y / 2, size.x, size.y);
            rectPosition = relPos;
        }
    }
}
