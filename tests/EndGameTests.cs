/*
 * Drives the end-of-level sequence through Program's scene loading and frame loop, reading the
 * console to check the logged countdown. Board gives a fresh grid with a new controller. Tests
 * place armed bombs or petards, call FinishLevel directly with counting callbacks, and move the
 * DOVirtual clock on. They check that special pieces go off before the bonus step, that turns left
 * show up as overlay bonus pieces that go off later, and that an empty board still counts every
 * turn and finishes once.
 */
using System;
using System.IO;
using System.Linq;
using CoreMechanincs;
using DG.Tweening;
using UnityEngine;
using Xunit;

// The stand-ins hold static state: all tests stay in this class.
public class EndGameTests
{
    private readonly StringWriter output = new StringWriter();

    public EndGameTests()
    {
        // Debug.Log writes to the console, so this lets whole logged lines be compared.
        Console.SetOut(output);
    }

    private static Brick[] Bricks(GridController grid)
    {
        // Null entries stand for empty cells.
        return grid.board.SelectMany(cells => cells).Select(cell => cell.GetCurrentBrick()).ToArray();
    }

    private static GridController Board()
    {
        GridController grid = Program.LoadScene(0);
        grid.endGameController = new GameObject("EndGameController").AddComponent<EndGameController>();
        return grid;
    }

    [Fact]
    public void NoTurnsLeftFinishesOnce()
    {
        Program.Main(new[] { "0" });

        Assert.Equal("Level finished\n", output.ToString());
    }

    [Fact]
    public void TurnsLeftCountDownAndBecomeOverlayBonusesThatGoOff()
    {
        GridController grid = Program.LoadScene(4);
        DOVirtual.Advance(0.6f);

        Brick[] bonuses = Bricks(grid).Where(brick => brick.GetBrickType() != BrickType.Cube).ToArray();
        Assert.InRange(bonuses.Length, 1, 4);
        Assert.All(bonuses, brick => Assert.Equal("Overlay", brick.GetComponentsInChildren<SpriteRenderer>().Single().sortingLayerName));

        Program.RunFrames();
        // Each of the four turns is logged in order down to 0, then the single finish message.
        Assert.Equal("Turns left: 3\nTurns left: 2\nTurns left: 1\nTurns left: 0\nLevel finished\n", output.ToString());
        // The null check skips cleared cells, and no bomb or petard may remain once the bonuses
        // have gone off.
        Assert.DoesNotContain(Bricks(grid), brick => brick?.GetBrickType() > BrickType.Cube);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void SpecialPiecesLeftGoOffBeforeTheBonuses(int turns)
    {
        GridController grid = Board();
        foreach ((BrickType type, int reach, int row, int col) in new[] { (BrickType.Bomb, 1, 1, 6), (BrickType.Petard, 2, 5, 2) })
        {
            Brick brick = BrickPool.Instance.InstantitiateBrick(type, BrickColor.None, true);
            brick.Initialize(new[] { reach });
            grid.board[row][col].SetBrick(brick);
        }

        int finished = 0, shown = 0;
        grid.endGameController.FinishLevel(ref grid.board, grid.turnsCounter, turns, _ => shown++, () => finished++);

        for (int i = 0; i < 64; i++)
        {
            int row = i / 8, col = i % 8;
            // This uses the same square rule as Blast. The bomb at row 1, col 6 with reach 1
            // clears 9 cells, and the petard at row 5, col 2 with reach 2 clears 25. The two areas
            // don't overlap, so 34 cells are empty right after FinishLevel returns.
            bool reached = Math.Max(Math.Abs(row - 1), Math.Abs(col - 6)) <= 1 || Math.Max(Math.Abs(row - 5), Math.Abs(col - 2)) <= 2;
            Assert.Equal(reached, grid.board[row][col].IsEmpty);
        }

        DOVirtual.Advance(0.2f);
        // 0.2s passes the bomb's 0.15s delay but not the petard's 0.3s, and no turn or finish is
        // counted yet.
        Assert.Equal((0, 0), (shown, finished));
        Program.RunFrames();
        Assert.Equal((turns, 1), (shown, finished));
    }

    [Fact]
    public void NoCubeStillCountsDownPlacesNoBonusAndFinishes()
    {
        GridController grid = Board();
        // Silent clears empty every cell without setting anything off.
        Array.ForEach(grid.board.SelectMany(cells => cells).ToArray(), cell => cell.Clear(true));

        int shown = 0, finished = 0;
        grid.endGameController.FinishLevel(ref grid.board, grid.turnsCounter, 3, _ => shown++, () => finished++);
        Program.RunFrames();

        Assert.Equal((3, 1), (shown, finished));
        // With no cube to turn into a bonus, every cell stays empty.
        Assert.All(Bricks(grid), Assert.Null);
    }
}
