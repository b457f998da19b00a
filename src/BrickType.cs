/*
 * Kinds of brick; tests treat any kind ordered after Cube as special.
 */
namespace CoreMechanincs
{
    public enum BrickType
    {
        Cube,
        Bomb,
        Petard
    }
}
