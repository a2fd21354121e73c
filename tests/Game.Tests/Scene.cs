using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scene that play builds, on a fresh save folder and a fixed seed, with what it logs.</summary>
public sealed class Scene : IDisposable {
	public readonly string Data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();

	public Scene(int seed = 1, bool run = true) {
		Console.SetOut(log);
		Host.Errors.Clear();
		Host.Start(Data, seed);
		if (run) Host.Frames(Host.Settle);
	}

	public string Log { get { return log.ToString(); } }

	/// <summary>Steps through the running talk event by tapping the message box until it ends.</summary>
	public void EndEvent() {
		for (int i = 0; i < 10 && Save.data != null && Event.EventNow(); i++) Host.Tap("Message.Btn");
	}

	public static TalkEvent Event { get { return (TalkEvent)Host.Find("TalkEvent").GetComponent(typeof(TalkEvent)); } }
	public static T Get<T>() where T : Component { return Host.Find(typeof(T).Name).GetComponent<T>(); }
	/// <summary>A private field of a game class, for state that no control reaches.</summary>
	public static System.Reflection.FieldInfo Field<T>(string name) { return typeof(T).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance); }

	/// <summary>Stores what Save.data holds now and starts the game afresh from the save folder.</summary>
	public void Restart() {
		Save.data.QuickDataSave = Save.data.PlayerDataSave = Save.data.LifeDataSave = 1;
		Save.data.CheckSave();
		Host.Start(Data, 2);
		Host.Frames(Host.Settle);
	}

	public void Dispose() {
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Empty(Host.Errors);
		Directory.Delete(Data, true);
	}
}
