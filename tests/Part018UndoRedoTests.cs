using System.Threading.Tasks;
using Frontline.ScriptableData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 018: commands run through Execute (Validate on a worker, then Do back on the main thread at
/// the next frame, then the UndoRedoManager records them), and the manager undoes and redoes them
/// on Ctrl+Z and Ctrl+Y, repeating while the keys are held. The test puts the manager in the scene
/// and presses the keys.
/// </summary>
public class Part018UndoRedoTests
{
    #region Commands and factories the host defines

    private sealed class RefusedCommand : GenericActionCommand
    {
        public volatile bool Validated;

        public override async Task<bool> Validate()
        {
            Validated = true;
            return false;
        }
    }

    private sealed class CounterCommandFactory : URBaseCommandFactory<CounterCommandFactory, GenericActionCommand, int>
    {
        public int Value;

        protected override GenericActionCommand CreateCommand(int config)
        {
            return new GenericActionCommand().OnDo(() => Value += config).OnUndo(() => Value -= config);
        }
    }

    #endregion

    private static UndoRedoManager NewManager()
    {
        Player.Reset();
        UndoRedoManager manager = new GameObject("Undo Redo Manager").AddComponent<UndoRedoManager>();
        Player.Step();
        return manager;
    }

    private static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Player.PressKey(key);
        }
        Player.Step();
    }

    private static void Release(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Player.ReleaseKey(key);
        }
        Player.Step();
    }

    [Fact]
    public void CommandsRunOnTheMainThreadAndCtrlZAndCtrlYUndoAndRedoThem()
    {
        UndoRedoManager manager = NewManager();
        int value = 0;
        bool doneOnMainThread = true;
        for (int i = 0; i < 3; i++)
        {
            new GenericActionCommand()
                .OnDo(() => { value++; doneOnMainThread &= Player.IsMainThread; })
                .OnUndo(() => value--)
                .Execute();
        }

        Assert.True(Player.RunUntil(() => UndoRedoManager.GetUndoStackAsList().Count == 3, 5000));
        Assert.Equal(3, value);
        Assert.True(doneOnMainThread);

        Press(KeyCode.LeftControl, KeyCode.Z);
        Release(KeyCode.Z);
        Assert.Equal(2, value);

        Press(KeyCode.Y);
        Release(KeyCode.Y);
        Assert.Equal(3, value);

        // Held down, Ctrl+Z undoes once, then again and again after half a second (of frame time).
        Press(KeyCode.Z);
        Assert.Equal(2, value);
        Assert.True(Player.RunUntil(() => value == 0, 3000));
        Player.RunFrames(60);
        Assert.Equal(0, value);
        Assert.False(manager.CanUndo);
        Assert.Equal(3, UndoRedoManager.GetRedoStackAsList().Count);

        // Without Ctrl the keys do nothing.
        Release(KeyCode.Z, KeyCode.LeftControl);
        Press(KeyCode.Y);
        Assert.Equal(0, value);
    }

    [Fact]
    public void NewCommandsDropRedoCancelUnblocksAndClearOrSceneLoadEmptiesTheHistory()
    {
        UndoRedoManager manager = NewManager();
        ScriptableBoolVariable filter = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        int value = 0;

        new ScriptableBoolCommand(filter, true).Execute();
        RefusedCommand refused = new RefusedCommand();
        refused.OnDo(() => value = 100).Execute();
        Assert.True(Player.RunUntil(() => filter.Value && refused.Validated, 5000));
        Player.RunFrames(2);
        Assert.Equal(0, value);
        Assert.Single(UndoRedoManager.GetUndoStackAsList());

        manager.Undo();
        Assert.False(filter.Value);
        new GenericActionCommand().OnDo(() => value++).OnUndo(() => value--).Execute();
        Assert.True(Player.RunUntil(() => value == 1, 5000));
        Assert.False(manager.CanRedo);
        manager.Redo();
        Assert.False(filter.Value);

        // A command that refuses undo blocks undo of everything beneath it until it is cancelled;
        // the rest keep their order.
        new GenericActionCommand().OnDo(() => value += 10).OnUndo(() => value -= 10).Execute();
        Assert.True(Player.RunUntil(() => value == 11, 5000));
        GenericActionCommand blocker = new GenericActionCommand().CanUndo(() => false);
        blocker.Execute();
        Assert.True(Player.RunUntil(() => UndoRedoManager.GetUndoStackAsList().Count == 3, 5000));
        manager.Undo();
        Assert.Equal(11, value);
        manager.Cancel(blocker);
        manager.Undo();
        Assert.Equal(1, value);

        manager.Clear();
        manager.Undo();
        Assert.Equal(1, value);

        new GenericActionCommand().OnDo(() => value++).OnUndo(() => value--).Execute();
        Assert.True(Player.RunUntil(() => value == 2, 5000));
        Player.RegisterScene("Next", () => { });
        SceneManager.LoadScene("Next");
        Player.Step();
        Assert.True(UndoRedoManager.HasInstance);
        Assert.Empty(UndoRedoManager.GetUndoStackAsList());
        manager.Undo();
        Assert.Equal(2, value);
    }

    [Fact]
    public void AFactoryMakesTheCommandFromItsConfigAndRecordsIt()
    {
        UndoRedoManager manager = NewManager();

        CounterCommandFactory.Instance.Execute(5);
        Assert.True(Player.RunUntil(() => CounterCommandFactory.Instance.Value == 5, 5000));
        manager.Undo();

        Assert.Equal(0, CounterCommandFactory.Instance.Value);
    }
}
