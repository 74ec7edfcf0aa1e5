using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its world in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started as the example starts it; each test ends with no script error logged.</summary>
public abstract class Play : IDisposable
{
    protected readonly Game game = new Game(1);

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) Assert.Null(game.Do(command));
    }

    protected void Refused(string command) => Assert.NotNull(game.Do(command));

    protected void NewGame() => Do("click New Game");

    protected static T Get<T>() => GameObject.FindGameObjectWithTag("GameController").GetComponent<T>();

    protected static BettingController Bets => Get<BettingController>();

    protected static BoardNumberScript Spot(int number) => Bets.boards[number - 1];

    protected bool Shows(string line) => game.Screen().Contains(line + "\n");

    public void Dispose() => Assert.Empty(Host.errors);
}
