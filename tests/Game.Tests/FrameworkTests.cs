using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Galnovo;
using Steamworks;
using UnityEngine;
using Xunit;

public class FrameworkTests : EngineTest
{
    [Fact]
    public void SingletonKeepsTheFirstInstanceAndTellsItsRelay()
    {
        List<bool> events = new List<bool>();
        Action<bool> listener = events.Add;
        Singleton<PlayerManager>.InstantiateRelay.RegisterListener(listener, true);
        try
        {
            PlayerManager first = new GameObject("a").AddComponent<PlayerManager>();
            PlayerManager second = new GameObject("b").AddComponent<PlayerManager>();
            Engine.Frame();

            Assert.Same(first, PlayerManager.Instance);
            Assert.True(second == null);
            UnityEngine.Object.Destroy(first.gameObject);
            Engine.Frame();
            Assert.False(PlayerManager.IsInstanced);
            Assert.Equal(new[] { true, false }, events);
        }
        finally
        {
            Singleton<PlayerManager>.InstantiateRelay.RegisterListener(listener, false);
        }
    }

    [Fact]
    public void PrefabPoolReusesReleasedInstances()
    {
        ResourceManager manager = new GameObject("rm").AddComponent<ResourceManager>();
        GameObject holder = new GameObject("prefabs");
        holder.SetActive(false);
        GameObject prefab = new GameObject("bullet");
        prefab.transform.SetParent(holder.transform, false);

        GameObject instance = manager.AcquireInstance(prefab, null);
        Assert.True(instance.activeInHierarchy);
        Assert.NotSame(prefab, instance);
        manager.ReleaseInstance(instance);
        Assert.False(instance.activeInHierarchy);
        Assert.Same(instance, manager.AcquireInstance(prefab, null));

        GameObject stray = new GameObject("stray");
        manager.ReleaseInstance(stray);
        Engine.Frame();
        Assert.True(stray == null);
    }

    [Fact]
    public void ObjectPoolHandsBackResetObjects()
    {
        PooledItem item = PoolManager.Acquire<PooledItem>();
        item.Value = 5;
        PoolManager.Release(ref item);
        Assert.Null(item);

        PooledItem again = PoolManager.Acquire<PooledItem>();
        Assert.Equal(0, again.Value);
        Assert.NotSame(again, PoolManager.Acquire<PooledItem>());
    }

    [Fact]
    public void StateMachinePushesChangesPopsAndClears()
    {
        HsmState.Machine machine = new HsmState.Machine("test");
        List<string> changes = new List<string>();
        Action<object, HsmState, HsmState> listener = (owner, from, to) => changes.Add((from?.GetType().Name ?? "-") + ">" + (to?.GetType().Name ?? "-"));
        machine.StateRelay.RegisterListener(listener, true);

        machine.SwitchRootState<RootState>();
        machine.ProcessMessage(HsmMessageState.Create(typeof(ChildState)));
        machine.ProcessMessage(HsmMessageState.Create(typeof(OtherChildState)));
        Assert.IsType<OtherChildState>(machine.CurrentState);
        machine.ProcessMessage(HsmMessageState.Create((Type)null));
        Assert.IsType<RootState>(machine.CurrentState);
        machine.ProcessMessage(HsmMessageState.Create(typeof(ChildState)));
        machine.Clear();

        Assert.Null(machine.CurrentState);
        Assert.False(machine.IsStateInStack<RootState>());
        Assert.Equal(new[] { "->RootState", "RootState>ChildState", "ChildState>OtherChildState", "OtherChildState>RootState", "RootState>ChildState", "ChildState>-" }, changes);
    }

    [Fact]
    public void SaveFileRoundTripsUnityValues()
    {
        SaveFileSystem system = new SaveFileSystem();
        SavePath path = new SavePath(Application.persistentDataPath, "slot", "sav");
        SaveHeader.Flags compressed = new SaveHeader.Flags();
        compressed.SetFlag(SaveHeader.Flag.COMPRESSED, true);
        foreach (SaveHeader.Flags flags in new[] { new SaveHeader.Flags(), compressed })
        {
            TestSave saved = new TestSave { Position = new Vector3(1, 2, 3), Rotation = Quaternion.Euler(0, 90, 0), Tint = new Color(0.5f, 0.25f, 1f, 1f) };
            system.Save(saved, path, flags);

            TestSave loaded = new TestSave();
            Run(system.Load(loaded, path, SaveContainer.LoadOption.ALL));
            Assert.Equal(saved.Position, loaded.Position);
            Assert.Equal(saved.Rotation, loaded.Rotation);
            Assert.Equal(saved.Tint, loaded.Tint);
            Assert.Equal("slot", loaded.Header.Name);
            Assert.Equal(flags.HasFlag(SaveHeader.Flag.COMPRESSED), loaded.Header.HasFlag(SaveHeader.Flag.COMPRESSED));
        }
        Assert.Single(system.GetSaveGames(Application.persistentDataPath, "sav"));

        system.Delete(path);
        TestSave missing = new TestSave();
        Run(system.Load(missing, path, SaveContainer.LoadOption.ALL));
        Assert.Equal(Vector3.zero, missing.Position);

        // A file holding a type that no save writes is refused before that type is built.
        using (FileStream stream = File.Create(path.Value))
        {
            new BinaryFormatter().Serialize(stream, new StringBuilder("slot"));
        }
        Assert.Throws<SerializationException>(() => Run(system.Load(missing, path, SaveContainer.LoadOption.ALL)));
    }

    [Fact]
    public void CustomUpdatesReachEveryModeAskedForWhenOneUnregistersItself()
    {
        new GameObject("gm").AddComponent<Galnovo.GameManager>();
        Ticker quitter = new GameObject("quitter").AddComponent<Ticker>();
        quitter.QuitOnFirstUpdate = true;
        Ticker stayer = new GameObject("stayer").AddComponent<Ticker>();
        Engine.RunFrames(3);

        Assert.Equal(1, quitter.Updates);
        Assert.Equal(3, stayer.Updates);
        Assert.Equal(3, stayer.LateUpdates);
        Assert.Equal(0, stayer.FixedUpdates);
    }

    [Fact]
    public void ConsoleParametersSplitAndConvert()
    {
        new GameObject("console").AddComponent<ConsoleCommand>();
        ConsoleCommand.Parameters parameters = new ConsoleCommand.Parameters("give  sword 2.5 WARNING");

        Assert.Equal(4, parameters.Count);
        Assert.Equal("sword", parameters.GetValue(1));
        Assert.True(parameters.GetValue(2, out float amount));
        Assert.Equal(2.5f, amount);
        Assert.True(parameters.GetValue(3, out Log.Verbosity verbosity));
        Assert.Equal(Log.Verbosity.WARNING, verbosity);
        Assert.False(parameters.GetValue(1, out int notNumber));
        Assert.False(parameters.GetValue(9, out int missing));
        Assert.False(parameters.Check(4));
        Assert.True(parameters.Check(1));
        Assert.True(parameters.Check(-1));
    }

    [Fact]
    public void LocalizationFindsLinesAndFallsBackToTheKey()
    {
        LocalizationManager manager = new GameObject("loc").AddComponent<LocalizationManager>();
        Assert.True(Engine.RunUntil(() => manager.LocData != null, 100));
        Assert.Equal("Menu_Play", manager.LocData.GetTranslationByKey(new LocalizationKey("Menu_Play")));

        Dictionary<string, string> lines = new Dictionary<string, string> { { "MENU_PLAY", "Play\\nnow" } };
        LocalizationManager.LocalizationData data = new LocalizationManager.LocalizationData(lines, new AList<string>());
        Assert.Equal("Play\nnow", data.GetTranslationByKey(new LocalizationKey(" menu_play ")));
        Assert.Equal("menu_quit", data.GetTranslationByKey(new LocalizationKey("menu_quit")));

        // A last line with a key, '=' and no text loads with the lines before it.
        string folder = Path.Combine(AppContext.BaseDirectory, "data", "bundles", "loctest");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "LANG_DB_FR.txt"), "MENU_PLAY=Jouer\nMENU_EMPTY=");
        LocalizationManager.TextAssetBundle = "loctest";
        new GameObject("resources").AddComponent<ResourceManager>();
        try
        {
            LocalizationManager.LocalizationData french = null;
            LocalizationManager.LoadDataAsync(LocalizationManager.Language.FR, loaded => french = loaded);
            Assert.True(Engine.RunUntil(() => french != null, 100));
            Assert.Equal("Jouer", french.GetTranslationByKey(new LocalizationKey("MENU_PLAY")));
            Assert.Equal(new[] { "MENU_PLAY", "MENU_EMPTY" }, french.OrderedKeys);
        }
        finally
        {
            LocalizationManager.TextAssetBundle = "ui";
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void SteamAchievementUnlockIsStored()
    {
        Program.CreateFirstScene();
        Engine.RunFrames(3);
        Assert.IsType<AchievementManagerSteam>(AchievementManager.Instance);

        AchievementManager.Instance.UnlockAchievement("ACH_FIRST_RACE", new BasePlayerHandle.PlayerId());
        Engine.RunFrames(2);
        SteamUserStats.GetAchievement("ACH_FIRST_RACE", out bool achieved);
        Assert.True(achieved);
    }

    private static void Run(IEnumerator routine)
    {
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        stack.Push(routine);
        while (stack.Count > 0)
        {
            if (!stack.Peek().MoveNext())
            {
                stack.Pop();
            }
            else if (stack.Peek().Current is IEnumerator nested)
            {
                stack.Push(nested);
            }
        }
    }

    public class PooledItem : PoolManager.IObject
    {
        public int Value;

        public void Reset()
        {
            Value = 0;
        }
    }

    public class RootState : HsmState
    {
        protected override bool OnStateMessage(HsmMessageState message)
        {
            PushState(message);
            return true;
        }
    }

    public class ChildState : HsmState
    {
        protected override bool OnStateMessage(HsmMessageState message)
        {
            if (message.State == null)
            {
                PopState();
            }
            else
            {
                ChangeState(message);
            }
            return true;
        }
    }

    public class OtherChildState : ChildState
    {
    }

    public class TestSave : SaveContainer
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Color Tint;

        public TestSave() : base("slot")
        {
        }

        public override Version CurrentVersion => new Version(1, 0);

        public override void SaveData(ISaveFormatter formatter)
        {
            formatter.Serialize(new object[] { Position, Rotation, Tint });
        }

        public override IEnumerator LoadData(ISaveFormatter formatter)
        {
            object[] values = formatter.Deserialize<object[]>();
            Position = (Vector3)values[0];
            Rotation = (Quaternion)values[1];
            Tint = (Color)values[2];
            yield break;
        }
    }

    public class Ticker : MonoBehaviourCustomUpdate
    {
        public bool QuitOnFirstUpdate;
        public int Updates;
        public int LateUpdates;
        public int FixedUpdates;

        public override bool HasCustomUpdate(CustomUpdateManager.UpdateMode mode)
        {
            return mode != CustomUpdateManager.UpdateMode.FIXED;
        }

        public override void CustomUpdate()
        {
            Updates++;
            if (QuitOnFirstUpdate)
            {
                enabled = false;
            }
        }

        public override void CustomLateUpdate()
        {
            LateUpdates++;
        }

        public override void CustomFixedUpdate()
        {
            FixedUpdates++;
        }
    }
}
