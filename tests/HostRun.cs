using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

// Runs the example Host (the engine's part) as its own process on a save folder of its own, feeds it
// commands and returns what it printed, so each test sees the game as a person at the Host would.
public class HostRun
{
	public string SaveFolder { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

	public HostRun(params string[] settings)
	{
		Directory.CreateDirectory(SaveFolder);
		Settings["GAME_SAVE_DIR"] = SaveFolder;
		Settings["GAME_AD_PORT"] = FreePort().ToString();
		for (int i = 0; i + 1 < settings.Length; i += 2) Settings[settings[i]] = settings[i + 1];
	}

	public string SavedPrefs => File.Exists(Path.Combine(SaveFolder, "playerprefs.json")) ? File.ReadAllText(Path.Combine(SaveFolder, "playerprefs.json")) : "";

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	static string HostDll()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		string config = dir.Parent.Name;
		while (!File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) dir = dir.Parent;
		return Path.Combine(dir.FullName, "examples", "Host", "bin", config, "net10.0", "Host.dll");
	}

	/// <summary>Runs the Host with these commands (one per line) to its end and returns all it printed.</summary>
	public string Run(string commands)
	{
		using (var session = Start())
		{
			session.Send(commands.Replace("\r", "") + "\nquit");
			return session.WaitForExit();
		}
	}

	public Session Start() => new Session(this);

	/// <summary>A running Host that takes commands one step at a time.</summary>
	public sealed class Session : IDisposable
	{
		readonly Process m_Process;
		readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
		readonly StringBuilder m_All = new StringBuilder();

		public Session(HostRun run)
		{
			var info = new ProcessStartInfo("dotnet", "exec \"" + HostDll() + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			foreach (var pair in run.Settings) info.Environment[pair.Key] = pair.Value;
			m_Process = Process.Start(info);
			m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) m_Lines.Add(e.Data); else m_Lines.CompleteAdding(); };
			m_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) m_Lines.Add(e.Data); };
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
		}

		public string All { get { Drain(); return m_All.ToString(); } }

		public void Send(string commands) => m_Process.StandardInput.Write(commands + "\n");

		/// <summary>Runs the commands, then `show`, and returns what they printed up to the end of the screen.</summary>
		public string Do(params string[] commands)
		{
			Send(string.Join("\n", commands) + "\nshow");
			var text = new StringBuilder();
			bool shown = false;
			while (m_Lines.TryTake(out var line, TimeSpan.FromSeconds(60)))
			{
				Add(line, text);
				if (line == "> show") shown = true;
				else if (shown && line.StartsWith("game mode")) return text.ToString();
			}
			throw new TimeoutException("Host stopped answering:\n" + text);
		}

		public string WaitForExit()
		{
			m_Process.StandardInput.Close();
			if (!m_Process.WaitForExit(120000)) { m_Process.Kill(true); throw new TimeoutException("Host did not finish:\n" + All); }
			m_Process.WaitForExit();
			return All;
		}

		void Drain()
		{
			while (m_Lines.TryTake(out var line)) Add(line, null);
		}

		// The game's code must never throw: the engine prints such a fault and goes on, so it would pass unseen.
		void Add(string line, StringBuilder text)
		{
			if (line.StartsWith("[Exception]")) throw new Xunit.Sdk.XunitException("The game threw: " + line + "\n" + m_All);
			m_All.AppendLine(line);
			text?.AppendLine(line);
		}

		public void Dispose()
		{
			if (!m_Process.HasExited) { try { m_Process.Kill(true); } catch (InvalidOperationException) { } }
			m_Process.Dispose();
		}
	}
}
