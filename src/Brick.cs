using System;
using UnityEngine;

namespace CoreMechanincs
{
    public class Brick : MonoBehaviour
    {
        private BrickType brickType;
        private BrickColor brickColor;

        // What the piece does when it is set off; null for a cube.
        public Action BrickAction { get; private set; }

        public BrickType GetBrickType()
        {
            return brickType;
        }

        public void SetTypeAndColor(BrickType type, BrickColor color)
        {
            brickType = type;
            brickColor = color;
        }

        // Arms the piece: values[0] is its reach around its cell.
        public void Initialize(int[] values)
        {
            BrickAction = () => GridController.Instance.Blast(this, values[0]);
        }
    }
}
