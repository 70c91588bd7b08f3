/// <summary>
/// Four tile kinds: GRASS, RIVER, ROAD and TRAIN.
/// </summary>
public enum TileType
{
    GRASS,
    RIVER,
    ROAD,
    TRAIN
}
