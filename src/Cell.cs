using UnityEngine;

namespace CoreMechanincs
{
    public class Cell : MonoBehaviour
    {
        private Brick currentBrick;

        public bool IsEmpty => currentBrick == null;

        public Brick GetCurrentBrick()
        {
            return currentBrick;
        }

        public void SetBrick(Brick brick)
        {
            currentBrick = brick;
            brick.transform.position = transform.position;
        }

        // Takes the brick off and hides it; unless silent, a brick with an action is set off.
        public void Clear(bool silent)
        {
            Brick brick = currentBrick;

            if (brick == null)
            {
                return;
            }

            currentBrick = null;
            brick.gameObject.SetActive(false);

            if (!silent)
            {
                brick.BrickAction?.Invoke();
            }
        }
    }
}
