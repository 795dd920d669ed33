using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// What the tests on the engine share: the game server stand-in on a free port that the game is
// pointed at, the device's storage in a fresh folder, the errors the game writes caught, and all
// of it cleared afterwards; frames stepped as the game runs them.
public abstract class EngineTest : IDisposable
{
	protected readonly string m_Data = Path.Combine(Path.GetTempPath(), "enginetest-" + Guid.NewGuid().ToString("N"));
	protected GameServer.GameHttpServer m_Server = Player.Program.StartLocalServer();
	private readonly TextWriter m_Stderr = Console.Error;
	protected readonly StringWriter m_Errors = new StringWriter();

	protected EngineTest()
	{
		Console.SetError(m_Errors);
		Engine.Reset();
		// Touches are taken, and a server status request cut off by the last test's reset is not
		// waited for, as in a new process.
		TouchController.m_TouchableFlag = true;
		// Nothing is being placed, as in a new process.
		TouchController.SetMovingModeFlag(false);
		typeof(ServerStatusController).GetField("m_Requesting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ServerStatusController.sInstance, false);
		Application.persistentDataPath = m_Data;
		Property.ServerURL = "http://127.0.0.1:" + m_Server.Port;
		// The day's login bonus would open over the island at the restarts of the other jobs' tests.
		m_Server.Data.loginBonus.Clear();
	}

	// The game server as the player starts it, with its shipped data, in place of the test's.
	protected void StartShippedServer()
	{
		m_Server.Stop();
		m_Server = Player.Program.StartLocalServer();
		Property.ServerURL = "http://127.0.0.1:" + m_Server.Port;
	}

	public virtual void Dispose()
	{
		Console.SetError(m_Stderr);
		Engine.Reset();
		Thread.Sleep(200);
		m_Server.Stop();
		if (Directory.Exists(m_Data))
		{
			Directory.Delete(m_Data, true);
		}
	}

	// Steps frames, real time passing too (for the server's replies), until done holds; false when
	// it did not within the frames.
	protected static bool Run(int frames, Func<bool> done = null)
	{
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			Thread.Sleep(1);
		}
		return done == null || done();
	}

	// Steps frames until done holds (at most ten seconds).
	protected static void Until(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 10000)
		{
			Engine.Step();
			Thread.Sleep(1);
		}
		Assert.True(done(), "not reached in time");
	}
}
