/*
 * Cube-coordinate hex math for the bubble board: each cell is an (X, Y, Z) triple whose components
 * sum to zero. The arithmetic helpers return new cells rather than changing their arguments.
 * Neighbours, rings, distance and the row and panel builders are all sums and multiples of the six
 * unit vectors in directions. HexToPixel and PixelToHex convert between cells and positions scaled
 * by a hex size.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GetDirection indexes directions by these values, and HexRing walks them in this order.
/// </summary>
public enum HEX_DIRECTION { UP_RIGHT, RIGHT, DOWN_RIGHT, DOWN_LEFT, LEFT, UP_LEFT}

public class HexCell
{
    /// <summary>
    /// Each vector sums to zero, so adding one keeps X + Y + Z = 0. GetDirection returns these
    /// shared instances, so their fields must not be changed.
    /// </summary>
    public static HexCell[] directions = {
        new HexCell(1, -1, 0),
        new HexCell(1, 0, -1),
        new HexCell(0, 1, -1),
        new HexCell(-1, 1, 0),
        new HexCell(-1, 0, 1),
        new HexCell(0, -1, 1)
    };
    public int X, Y, Z;


    public HexCell(int x, int y, int z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    /// <summary>
    /// Compares by value; == on this class compares references.
    /// </summary>
    public static bool AreEquals(HexCell a, HexCell b)
    {
        return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    }

    public static void Print(HexCell hexCell)
    {
        Debug.Log("X: " + hexCell.X + " Y: " + hexCell.Y + " Z: " + hexCell.Z);
    }

    public static HexCell GetDirection(HEX_DIRECTION direction)
    {
        return directions[(int)direction];
    }

    public static HexCell Add(HexCell a, HexCell b)
    {
        return new HexCell(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }


    public static HexCell Subtract(HexCell a, HexCell b)
    {
        return new HexCell(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    public static HexCell Scale(HexCell a, int k)
    {
        return new HexCell(a.X * k, a.Y * k, a.Z * k);
    }

    /// <summary>
    /// Half the sum of absolute components: (2,-1,-1) gives 4/2 = 2 steps from the origin.
    /// </summary>
    public static int Length(HexCell hex)
    {
        return (System.Math.Abs(hex.X) + System.Math.Abs(hex.Y) + System.Math.Abs(hex.Z)) / 2;
    }

    public static int Distance(HexCell a, HexCell b)
    {
        return HexCell.Length(HexCell.Subtract(a, b));
    }

    /// <summary>
    /// Starts radius steps LEFT, then walks radius steps in each direction in enum order until the
    /// loop closes. That yields 6 * radius cells, and none for radius 0.
    /// </summary>
    public static List<HexCell> HexRing(HexCell center, int radius)
    {
        List<HexCell> list = new List<HexCell>();

        HexCell hex = HexCell.Add(center, HexCell.Scale(HexCell.GetDirection(HEX_DIRECTION.LEFT), radius));

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < radius; j++)
            {
                list.Add(hex);
                hex = HexCell.Add(hex, HexCell.GetDirection((HEX_DIRECTION)i));
            }
        }

        return list;
    }

    public static bool BlocksAreNeighbors(HexCell a, HexCell b)
    {
        for (int i = 0; i < 6; i++)
        {
            if (AreEquals(HexCell.Add(a, HexCell.GetDirection((HEX_DIRECTION)i)), b))
            {
                return true;
            }
        }
        return false;
    }

    public static HexCell GetNeighbor(HexCell a, HEX_DIRECTION direction)
    {
        return HexCell.Add(a, HexCell.GetDirection(direction));
    }

    public static List<HexCell> GetAllNeighbors(HexCell source)
    {
        List<HexCell> neightbors = new List<HexCell>();
        for (int i = 0; i < HexCell.directions.Length; i++)
        {
            neightbors.Add(HexCell.GetNeighbor(source, (HEX_DIRECTION)i));
        }
        return neightbors;
    }

    /// <summary>
    /// A straight line of distance steps; cells along the way are not checked.
    /// </summary>
    public static HexCell GetByRaycast(HexCell a, HEX_DIRECTION direction, int distance)
    {
        return HexCell.Add(a, HexCell.Scale(HexCell.GetDirection(direction), distance));
    }

    /// <summary>
    /// Y is implied by X and Z, so only those are used: X = 1 gives (size * sqrt(3), 0), and Z = 1
    /// gives (size * sqrt(3)/2, size * 1.5).
    /// </summary>
    public static Vector2 HexToPixel(HexCell hexCell, float hexSize)
    {
        Vector2 vector2 = new Vector2
        {
            x = hexSize * (Mathf.Sqrt(3) * hexCell.X + Mathf.Sqrt(3)/2 * hexCell.Z),
            y = hexSize * (3.0f / 2 * hexCell.Z)
        };

        return vector2;
    }

    public static HexCell PixelToHex(Vector2 point, float hexSize)
    {
        float floatX = (Mathf.Sqrt(3) / 3 * point.x - 1.0f / 3 * point.y) / hexSize;
        float floatZ = 2.0f / 3 * point.y / hexSize;

        Vector3 decimals = new Vector3(floatX, -floatX - floatZ, floatZ);
        int x = Mathf.RoundToInt(decimals.x);
        int y = Mathf.RoundToInt(decimals.y);
        int z = Mathf.RoundToInt(decimals.z);

        float decimalsX = Mathf.Abs(x - decimals.x);
        float decimalsY = Mathf.Abs(y - decimals.y);
        float decimalsZ = Mathf.Abs(z - decimals.z);

        // Rounding can break X + Y + Z = 0, so the component that moved most is rebuilt from the
        // other two, and ties go to Z. For example, (0.4, -0.8, 0.4) rounds to (0, -1, 0) with
        // errors 0.4, 0.2 and 0.4, so Z becomes 1, giving (0, -1, 1).
        if(decimalsX > decimalsY && decimalsX > decimalsZ)
        {
            x = -y - z;
        }
        else if(decimalsY > decimalsZ)
        {
            y = -x - z;
        }
        else
        {
            z = -x - y;
        }

        return new HexCell(x, y, z);
    }

    /// <summary>
    /// Ring 0 is empty, so the centre appears once, and radius 3 yields 1 + 6 + 12 = 19 cells.
    /// </summary>
    public static List<HexCell> HexRingPanel(HexCell center, int radius)
    {
        List<HexCell> panel = new List<HexCell>();
        panel.Add(center);
        for(int i = 0; i < radius; i++)
        {
            panel.AddRange(HexRing(center, i));
        }

        return panel;
    }

    /// <summary>
    /// Rows alternate between width and width - 1 cells. The start steps UP_RIGHT after even rows
    /// and UP_LEFT after odd ones, so each row's Y drops by one. Width 3 and height 3 from the
    /// origin give 3 + 2 + 3 = 8 cells, with rows starting at (0,0,0), (1,-1,0) and (1,-2,1).
    /// </summary>
    public static List<HexCell> HexPanel(HexCell main, int width, int height)
    {
        List<HexCell> panel = new List<HexCell>();

        HexCell current = main;
        for(int i = 0; i < height; i++)
        {
            //Impar row
            if(i % 2 != 0)
            {
                panel.AddRange(HexRow(current, width - 1));
                current = HexCell.Add(current, HexCell.GetDirection(HEX_DIRECTION.UP_LEFT));
            }
            else //Par Row
            {
                panel.AddRange(HexRow(current, width));
                current = HexCell.Add(current, HexCell.GetDirection(HEX_DIRECTION.UP_RIGHT));
            }
        }

        return panel;
    }

    /// <summary>
    /// Steps RIGHT, which keeps Y fixed; length must be at least 1, because the last-element lookup
    /// below throws on an empty row.
    /// </summary>
    public static List<HexCell> HexRow(HexCell first, int length)
    {
        List<HexCell> row = new List<HexCell>();        
        HexCell auxFirst = HexCell.GetNeighbor(first, HEX_DIRECTION.LEFT);

        for(int i = 0; i < length; i++)
        {
            row.Add(HexCell.Add(first, HexCell.Scale(HexCell.GetDirection(HEX_DIRECTION.RIGHT), i)));
        }
        
        HexCell auxLast = HexCell.GetNeighbor(row[row.Count - 1], HEX_DIRECTION.RIGHT);

        return row;
    }

}
