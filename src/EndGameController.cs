/*
 * Ends a level by setting off the special pieces still on the grid and then turning each unused
 * turn into a bonus piece. FinishLevel counts and clears the special pieces and stores the
 * callbacks, the grid and the turn count. GiveBonuses then runs once the count reaches zero. It
 * drops a random Bomb or Petard onto random Cube cells on a timed schedule, clears those cells one
 * by one, and then calls the finish callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace CoreMechanincs
{
    public class EndGameController : MonoBehaviour
    {
        /// <summary>
        /// Number of cleared special pieces that have not reported back yet. GiveBonuses does
        /// nothing while it is above zero.
        /// </summary>
        private int actionCount;
        private Action<int> updateTurns;
        private Action finishCallback;
        private int turnsLeft;
        private Transform target;
        private Cell[][] map;
        /// <summary>
        /// Set once bonuses have started or finishing has been triggered, so repeated GiveBonuses
        /// calls return early.
        /// </summary>
        private bool done;

        public void FinishLevel(ref Cell[][] cellMap, Transform turnsTarget, int turnsLeft,
            Action<int> updateTurns, Action finishCallback)
        {
            this.finishCallback = finishCallback;
            this.updateTurns = updateTurns;
            this.turnsLeft = turnsLeft;
            target = turnsTarget;
            map = cellMap;

            for (int row = 0; row < GridController.GridSize; row++)
            {
                for (int col = 0; col < GridController.GridSize; col++)
                {
                    Brick brick = cellMap[row][col].GetCurrentBrick();
                    // Only non-Cube bricks that have a BrickAction are counted and cleared. Empty
                    // cells and Cubes are left as they are.
                    if (brick != null && brick.GetBrickType() != BrickType.Cube && brick.BrickAction != null)
                    {
                        actionCount++;
                        cellMap[row][col].Clear(false);
                    }
                }
            }

            // With no special pieces, nothing would report back, so bonuses start at once.
            if (actionCount == 0)
            {
                GiveBonuses();
            }
        }

        public void GiveBonuses()
        {
            // Each special piece that went off reports back here; bonuses wait for the last one.
            if (actionCount > 0 && --actionCount > 0)
            {
                return;
            }

            if (turnsLeft == 0 && !done)
            {
                done = true;
                finishCallback();
                return;
            }

            // Reached again when a bonus that went off reports back; the last detonation finishes.
            if (done)
            {
                return;
            }

            done = true;

            List<Cell> cells = new List<Cell>();

            for (int i = 0; i < turnsLeft; i++)
            {
                int safeI = i;

                // Placements are 0.15s apart. For example, with 3 turns left they happen at 0,
                // 0.15 and 0.30s, and the turn display shows 2, 1, 0.
                DOVirtual.DelayedCall(0.15f * i, () =>
                {
                    updateTurns(turnsLeft - safeI - 1);

                    Cell cell = GetRandomCell();

                    // A turn places nothing if no Cube cell was found or the drawn cell already
                    // holds a bonus.
                    if (cell != null && !cells.Contains(cell))
                    {
                        int chance = UnityEngine.Random.Range(0, 100);

                        Brick brick;

                        if (chance < 50)
                        {
                            brick = BrickPool.Instance.InstantitiateBrick(BrickType.Bomb, BrickColor.None, true);
                            brick.Initialize(new[] { 1 });
                        }
                        else
                        {
                            brick = BrickPool.Instance.InstantitiateBrick(BrickType.Petard, BrickColor.None, true);
                            brick.Initialize(new[] { 2 });
                        }

                        brick.transform.position = target.position;
                        ChangeSpriteOrder(brick);

                        cell.Clear(false);
                        cell.SetBrick(brick);
                        cells.Add(cell);
                    }
                });
            }

            // The 0.18s-per-turn delay starts after the last placement, at 0.15·(turnsLeft−1)s, so
            // the list is complete when it is read.
            DOVirtual.DelayedCall(turnsLeft * 0.18f, () =>
            {
                // The loop runs to cells.Count inclusive. The extra index clears nothing and is
                // used only to schedule the finish.
                for (int i = 0; i <= cells.Count; i++)
                {
                    int safeI = i;

                    DOVirtual.DelayedCall(0.15f * i, () =>
                    {
                        if (safeI < cells.Count && cells[safeI].GetCurrentBrick() != null &&
                            cells[safeI].GetCurrentBrick().GetBrickType() != BrickType.Cube)
                        {
                            cells[safeI].Clear(false);
                        }

                        // One step after the last bonus, even with none placed.
                        if (safeI == cells.Count)
                        {
                            DOVirtual.DelayedCall(1, () => { finishCallback(); });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns a random cell holding a Cube, or null after about GridSize² random draws without
        /// a hit. Draws can repeat, so a Cube can be missed even when one exists.
        /// </summary>
        private Cell GetRandomCell()
        {
            int tries = GridController.GridSize * GridController.GridSize;

            int i = UnityEngine.Random.Range(0, GridController.GridSize);
            int j = UnityEngine.Random.Range(0, GridController.GridSize);

            // IsEmpty is checked first, so GetCurrentBrick is only read on occupied cells.
            while (map[i][j].IsEmpty || map[i][j].GetCurrentBrick().GetBrickType() != BrickType.Cube)
            {
                tries--;

                i = UnityEngine.Random.Range(0, GridController.GridSize);
                j = UnityEngine.Random.Range(0, GridController.GridSize);

                if (tries <= 0)
                {
                    return null;
                }
            }

            return map[i][j];
        }

        private void ChangeSpriteOrder(Brick brick)
        {
            // Every child SpriteRenderer of the bonus brick is moved to the "Overlay" sorting
            // layer.
            foreach (var renderer in brick.transform.GetComponentsInChildren<SpriteRenderer>())
            {
                renderer.sortingLayerName = "Overlay";
            }
        }
    }
}
