/*
 * Runs the mail service in process by calling its protected OnStart, then talks to it on TCP port
 * 5220. Each request sends one command on a new connection and reads one reply. Mailboxes show up
 * as files in a fresh folder named by WINPOP_DIR, where each file holds the password. Dispose
 * stops the service unless a test has already stopped it.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using Xunit;
using ZalraFen.MailServer;

/// <summary>Runs the service as the service manager does, with stubs/ on PATH for winpop.</summary>
public class MailServerTest : IDisposable
{
	readonly string boxes = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
	readonly MailServer server = new MailServer();
	/// <summary>
	/// The service is reached at the first address the host name resolves to.
	/// </summary>
	readonly IPAddress address = Dns.Resolve(Dns.GetHostName()).AddressList[0];
	bool running = true;

	public MailServerTest()
	{
		string top = AppDomain.CurrentDomain.BaseDirectory;
		// Climbs up from the test binaries until it finds the folder that holds stubs.
		while (!Directory.Exists(Path.Combine(top, "stubs")))
			top = Path.GetDirectoryName(top.TrimEnd('/'));
		string path = Environment.GetEnvironmentVariable("PATH");
		// The colon separator assumes a Unix-style PATH. The prefix check keeps later tests from
		// adding the same entry again.
		if (!path.StartsWith(Path.Combine(top, "stubs")))
			Environment.SetEnvironmentVariable("PATH", Path.Combine(top, "stubs") + ":" + path);
		Environment.SetEnvironmentVariable("WINPOP_DIR", boxes);
		// The cast makes the empty array a single argument, not the params array itself.
		Forms.Call(server, "OnStart", (object)new string[0]);
	}

	public void Dispose()
	{
		// A test that stopped the service clears running, so OnStop is not called a second time.
		if (running)
			Forms.Call(server, "OnStop");
		if (Directory.Exists(boxes))
			Directory.Delete(boxes, true);
	}

	/// <summary>Connects, waits the pause given, sends a command and reads the answer.</summary>
	string Send(string command, int pause = 0)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(command), answer = new byte[4096];
		using (TcpClient client = new TcpClient())
		{
			client.Connect(address, 5220);
			NetworkStream stream = client.GetStream();
			Thread.Sleep(pause);
			stream.Write(bytes, 0, bytes.Length);
			stream.ReadTimeout = 5000;
			// One Read of at most 4096 bytes is taken as the whole reply.
			return Encoding.ASCII.GetString(answer, 0, stream.Read(answer, 0, answer.Length));
		}
	}

	string Box(string name)
	{
		string file = Path.Combine(boxes, name);
		// A missing file means no mailbox and yields null.
		return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
	}

	[Fact]
	public void AddsAMailboxOnce()
	{
		Assert.Equal("Create User OK!", Send("Add bob secret"));
		Assert.Equal("secret", Box("bob"));
		Assert.Equal("Create User Fail!", Send("Add bob other"));
		Assert.Equal("secret", Box("bob"));
		// a command that comes a while after the connection is still answered
		Assert.Equal("Create User OK!", Send("Add carol secret", 1500));
	}

	[Fact]
	public void DeletesAnExistingMailbox()
	{
		Send("Add bob secret");
		Assert.Equal("Delete User OK!", Send("Delete bob"));
		Assert.Null(Box("bob"));
		Assert.Equal("Delete User Fail!", Send("Delete bob"));
	}

	[Fact]
	public void ChangesThePasswordOfAnExistingMailbox()
	{
		Assert.Equal("ChangePwd Fail!", Send("ChangePwd bob other"));
		Send("Add bob secret");
		Assert.Equal("ChangePwd OK!", Send("ChangePwd bob other"));
		Assert.Equal("other", Box("bob"));
		// the command is the first word: a password holding another command's name changes nothing else
		Assert.Equal("ChangePwd OK!", Send("ChangePwd bob Deleted"));
		Assert.Equal("Deleted", Box("bob"));
	}

	[Fact]
	public void RefusesShellCharactersAndMalformedCommands()
	{
		foreach (char c in "&|<>^%!\"()")
			Assert.False((bool)Forms.Call(server, "IsSafeArgument", "a" + c + "b"));
		Assert.True((bool)Forms.Call(server, "IsSafeArgument", "bob.smith@example.org"));

		Assert.Equal("Create User Fail!", Send("Add a&b secret"));
		// The refused name leaves the mailbox folder uncreated, because it is checked before
		// anything is written.
		Assert.False(Directory.Exists(boxes));
		Send("Add bob secret");
		Assert.Equal("ChangePwd Fail!", Send("ChangePwd bob x|y"));
		Assert.Equal("Delete User Fail!", Send("Delete bob>x"));
		Assert.Equal("secret", Box("bob"));
		// Add with no arguments makes the service reply with the exception text instead of closing
		// the connection.
		Assert.StartsWith("System Exception!System.IndexOutOfRangeException", Send("Add"));
	}

	[Fact]
	public void StopsListeningWhenStopped()
	{
		Forms.Call(server, "OnStop");
		running = false;
		Assert.Throws<SocketException>(() => new TcpClient().Connect(address, 5220));
	}

	[Fact]
	public void InstallerRegistersAnAutomaticLocalSystemService()
	{
		Installer installer = null;
		// The installer is the type marked RunInstaller(true); it must contain a service installer
		// first and a process installer second.
		foreach (Type type in typeof(MailServer).Assembly.GetTypes())
		{
			RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
			if (run != null && run.RunInstaller)
				installer = (Installer)Activator.CreateInstance(type);
		}
		ServiceInstaller service = Assert.IsType<ServiceInstaller>(installer.Installers[0]);
		Assert.Equal(server.ServiceName, service.ServiceName);
		Assert.Equal(ServiceStartMode.Automatic, service.StartType);
		Assert.Equal(ServiceAccount.LocalSystem, Assert.IsType<ServiceProcessInstaller>(installer.Installers[1]).Account);
	}
}
