using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentera.Data
{
    /// <summary>
    /// A map layout: a grid of GridWidth by GridHeight slots, stored in SlotData in the order that
    /// OrderMethod gives, so an index and a grid position convert both ways with GetIndex and
    /// GetCoords.
    /// </summary>
    [Serializable]
    public class MapLayoutData
    {
        /// <summary>
        /// How slot indices walk the grid. Grid y grows downward, so row 0 is the top row.
        /// </summary>
        public enum OrderMethodType
        {
            /// <summary>
            /// Row by row from the top, each row left to right.
            /// </summary>
            RowMajor,

            /// <summary>
            /// Row by row from the top, even rows left to right and odd rows right to left, so
            /// consecutive indices are always neighbours.
            /// </summary>
            Serpentine
        }

        private const int k_defaultGridWidth = 5;
        private const int k_defaultGridHeight = 5;

        public OrderMethodType OrderMethod;

        public int GridWidth = k_defaultGridWidth;

        public int GridHeight = k_defaultGridHeight;

        /// <summary>
        /// One entry a grid position.
        /// </summary>
        public MapSlotData[] SlotData;

        /// <summary>
        /// A layout of the default size with every slot empty.
        /// </summary>
        public MapLayoutData()
        {
            SlotData = new MapSlotData[GridWidth * GridHeight];
            for (int i = 0; i < SlotData.Length; i++)
            {
                SlotData[i] = new MapSlotData();
            }
        }

        /// <summary>
        /// Copies a_data with slots of its own, so changes to the copy never reach a layout asset.
        /// </summary>
        public MapLayoutData(MapLayoutData a_data)
        {
            OrderMethod = a_data.OrderMethod;
            GridWidth = a_data.GridWidth;
            GridHeight = a_data.GridHeight;

            SlotData = new MapSlotData[a_data.SlotData.Length];
            for (int i = 0; i < SlotData.Length; i++)
            {
                MapSlotData slotData = a_data.SlotData[i];
                SlotData[i] = (slotData == null) ? new MapSlotData() : new MapSlotData(slotData);
            }
        }

        /// <summary>
        /// The slots that cards from the decks go to when the map is dealt: a slot is reserved when
        /// it allows no category, is the entry or starts with cards of its own.
        /// </summary>
        public int UnreservedSlotDataCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < SlotData.Length; i++)
                {
                    MapSlotData slotData = SlotData[i];
                    if (slotData != null && slotData.AllowedCategories != 0 && !slotData.Entry && !HasCards(slotData))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// The slots that start with cards of their own, in index order.
        /// </summary>
        public List<MapSlotData> FilledSlotData
        {
            get
            {
                List<MapSlotData> filledSlotData = new List<MapSlotData>();
                for (int i = 0; i < SlotData.Length; i++)
                {
                    MapSlotData slotData = SlotData[i];
                    if (slotData != null && slotData.AllowedCategories != 0 && HasCards(slotData))
                    {
                        filledSlotData.Add(slotData);
                    }
                }
                return filledSlotData;
            }
        }

        /// <summary>
        /// The slot index of grid position (a_x, a_y), or -1 when the position is outside the grid.
        /// </summary>
        public static int GetIndex(OrderMethodType a_orderMethod, int a_gridWidth, int a_gridHeight, int a_x, int a_y)
        {
            if (a_x < 0 || a_x >= a_gridWidth || a_y < 0 || a_y >= a_gridHeight)
            {
                return -1;
            }

            int column = a_x;
            if (a_orderMethod == OrderMethodType.Serpentine && (a_y % 2) == 1)
            {
                column = a_gridWidth - 1 - a_x;
            }
            return a_y * a_gridWidth + column;
        }

        /// <summary>
        /// The grid position of slot index a_index; for example index 6 of a width 5 grid is (1, 1)
        /// in row-major order and (3, 1) in serpentine order.
        /// </summary>
        public static Vector2 GetCoords(OrderMethodType a_orderMethod, int a_gridWidth, int a_index)
        {
            if (a_gridWidth <= 0)
            {
                return Vector2.zero;
            }

            int y = a_index / a_gridWidth;
            int x = a_index % a_gridWidth;
            if (a_orderMethod == OrderMethodType.Serpentine && (y % 2) == 1)
            {
                x = a_gridWidth - 1 - x;
            }
            return new Vector2(x, y);
        }

        private static bool HasCards(MapSlotData a_slotData)
        {
            for (int i = 0; i < a_slotData.CardData.Count; i++)
            {
                CardData cardData = a_slotData.CardData[i];
                if (cardData != null && !string.IsNullOrEmpty(cardData.Id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
