/*
 * Colour a brick is tagged with; None is its only value.
 */
namespace CoreMechanincs
{
    public enum BrickColor
    {
        None
    }
}
