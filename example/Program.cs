// Plays the Unity player's part for the level's scene: creates its objects, calls Start, runs frames.
using CoreMechanincs;
using DG.Tweening;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // args[0] is the number of turns left; a missing or non-numeric argument throws before any
        // object is made.
        LoadScene(int.Parse(args[0]));
        RunFrames();
    }

    public static GridController LoadScene(int turnsLeft)
    {
        new GameObject("BrickPool").AddComponent<BrickPool>();
        GridController grid = new GameObject("Grid").AddComponent<GridController>();
        grid.endGameController = new GameObject("EndGameController").AddComponent<EndGameController>();
        grid.turnsCounter = new GameObject("TurnsCounter").transform;
        grid.turnsLeft = turnsLeft;
        // Start is called by hand, after every field above is set.
        grid.Start();
        return grid;
    }

    public static void RunFrames()
    {
        // Each pass advances the clock by one 60th of a second, and the loop ends once no delayed
        // calls are pending.
        while (DOVirtual.Advance(1f / 60))
        {
        }
    }
}
