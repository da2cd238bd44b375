/*
 * Gives a StructureComponent a connection point, always placed at the middle of one of its four
 * edges, and records which connector on another component it is joined to. A direction converts to
 * a unit int2 step and to the opposite direction a partner connector must have. The region-space
 * position adds the parent's current rect origin, so that origin must be set before it is read.
 */
using System;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UIElements;

namespace BelowTheStone.LevelSystem.LevelGen
{
    /// <summary>
    /// Used to connect <see cref="StructureComponent"/>'s with eachother
    /// and to define ourselves visually.
    /// </summary>
    public class StructureConnector
    {
        public bool available = true;
        public ConnectorDirection connectDirection;
        public int2 connectPosition;

        public readonly StructureComponent ParentStructure;

        public StructureConnector connectedTo = null;

        /// <summary>
        /// Vacant only when nothing is linked and the connector is still marked available; either
        /// condition alone blocks new links.
        /// </summary>
        public bool IsVacant => connectedTo == null && available;
        public StructureConnector ConnectedConnector => connectedTo;
        /// <summary>
        /// Follows the parent's rectPosition, so it changes whenever the parent is moved with
        /// SetRectPosition or SetPositionFromCenter.
        /// </summary>
        public int2 ConnectionPositionRegionSpace => connectPosition + ParentStructure.rectPosition.position.ToInt2();
        public int2 ConnectDirectionVec
        {
            get
            {
                switch (connectDirection)
                {
                    case ConnectorDirection.Up: return new int2(0, 1);
                    case ConnectorDirection.Down: return new int2(0, -1);
                    case ConnectorDirection.Left: return new int2(-1, 0);
                    case ConnectorDirection.Right: return new int2(1, 0);
                }
                throw new System.Exception($"Invalid Enum State [{connectDirection}]");
            }
        }

        /// <summary>
        /// The position is worked out from the component's size at construction, so a later size
        /// change needs another SetupConnectionPosition call.
        /// </summary>
        public StructureConnector(ConnectorDirection connectDirection, StructureComponent struc)
        {
            this.connectDirection = connectDirection;
            ParentStructure = struc;
            SetupConnectionPosition(struc);
        }

        /// <summary>
        /// Gives the opposite direction: an Up connector on one piece joins a Down connector on the
        /// other.
        /// </summary>
        public ConnectorDirection MatchingConnector
        {
            get
            {
                switch (connectDirection)
                {
                    case ConnectorDirection.Up: return ConnectorDirection.Down;
                    case ConnectorDirection.Down: return ConnectorDirection.Up;
                    case ConnectorDirection.Left: return ConnectorDirection.Right;
                    case ConnectorDirection.Right: return ConnectorDirection.Left;
                }
                throw new System.Exception($"Invalid Enum State [{connectDirection}]");
            }
        }

        /// <summary>
        /// Run this method to ensure that the connector will be positioned on the struc's size bounds.
        /// </summary>
        public void SetupConnectionPosition(StructureComponent struc)
        {
            // Positions are local cell coordinates with integer halving. For size (9, 6), Up gives
            // (4, 5), Down (4, 0), Left (0, 3) and Right (8, 3), so the connector sits on the last
            // row or column inside the bounds, not one past it.
            var strucSize = struc.size;
            switch (connectDirection)
            {
                case ConnectorDirection.Up:
                    connectPosition = new int2(strucSize.x / 2, strucSize.y - 1);
                    break;
                case ConnectorDirection.Down:
                    connectPosition = new int2(strucSize.x / 2, 0);
                    break;
                case ConnectorDirection.Left:
                    connectPosition = new int2(0, strucSize.y / 2);
                    break;
                case ConnectorDirection.Right:
                    connectPosition = new int2(strucSize.x - 1, strucSize.y / 2);
                    break;
                default:
                    throw new Exception($"Invalid Enum State [{connectDirection}]");
            }
        }
    }
}
