/*
 * Builds every brick new, on its own game object named after its type, carrying a sprite renderer
 * and a Brick tagged with type and colour.
 */
using UnityEngine;

namespace CoreMechanincs
{
    public class BrickPool : MonoBehaviour
    {
        public static BrickPool Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Bricks come back unarmed, with BrickAction null until Initialize is called.
        /// </summary>
        public Brick InstantitiateBrick(BrickType type, BrickColor color, bool active)
        {
            GameObject brickObject = new GameObject(type.ToString());
            brickObject.AddComponent<SpriteRenderer>();
            brickObject.SetActive(active);

            Brick brick = brickObject.AddComponent<Brick>();
            brick.SetTypeAndColor(type, color);
            return brick;
        }
    }
}
