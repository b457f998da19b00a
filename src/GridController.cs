/*
 * Builds an 8 by 8 board in Start, one cell per position (col, row), each holding an active plain
 * cube, then passes the board, the turns left and two logging callbacks to the end-game
 * controller. Blast is reached through Instance from armed bricks when they go off. It clears a
 * square around the brick and schedules the controller's bonus step.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace CoreMechanincs
{
    public class GridController : MonoBehaviour
    {
        public const int GridSize = 8;

        public static GridController Instance { get; private set; }

        public EndGameController endGameController;
        public Transform turnsCounter;
        public int turnsLeft;
        public Cell[][] board;

        private void Awake()
        {
            Instance = this;
        }

        public void Start()
        {
            board = new Cell[GridSize][];

            for (int row = 0; row < GridSize; row++)
            {
                board[row] = new Cell[GridSize];

                for (int col = 0; col < GridSize; col++)
                {
                    Cell cell = board[row][col] = new GameObject("Cell").AddComponent<Cell>();
                    cell.transform.position = new Vector3(col, row);
                    cell.SetBrick(BrickPool.Instance.InstantitiateBrick(BrickType.Cube, BrickColor.None, true));
                }
            }

            endGameController.FinishLevel(ref board, turnsCounter, turnsLeft,
                turns => Debug.Log("Turns left: " + turns), () => Debug.Log("Level finished"));
        }

        // Clears the cells within reach; reports back once the blast has spread, a ring each 0.15s.
        public void Blast(Brick brick, int reach)
        {
            Vector3 at = brick.transform.position;

            foreach (Cell cell in board.SelectMany(row => row))
            {
                // Square reach: reach 1 around (6, 1) clears columns 5 to 7 of rows 0 to 2, nine
                // cells.
                if (Math.Max(Math.Abs(cell.transform.position.x - at.x), Math.Abs(cell.transform.position.y - at.y)) <= reach)
                {
                    // Silent, so special pieces caught in the blast vanish without going off
                    // themselves.
                    cell.Clear(true);
                }
            }

            // The delay grows with reach: reach 2 waits 0.3s before GiveBonuses runs.
            DOVirtual.DelayedCall(0.15f * reach, endGameController.GiveBonuses);
        }
    }
}
