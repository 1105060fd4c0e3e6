/*
 * Runs as a Windows service that listens on TCP port 5220. It turns short text commands from a
 * client into runs of the winpop command-line tool, which add a mail user, delete one or change a
 * password. OnStart binds the listener and starts a background thread in RecvCommand. OnStop
 * clears the shared IsRunning flag, stops the listener and aborts that thread. RecvCommand serves
 * one client at a time and writes a short ASCII status reply for each command.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;
using System.Diagnostics;

namespace ZalraFen.MailServer
{
	/// <summary>
	/// MailServer 的摘要说明。
	/// </summary>
	public class MailServer : System.ServiceProcess.ServiceBase
	{
		/// <summary>
		/// Created in OnStart and used by OnStop and the listener thread, so OnStop relies on
		/// OnStart having run first.
		/// </summary>
		private TcpListener tcplsn;
		/// <summary>
		/// Holds only the client being served now; each accepted connection replaces it.
		/// </summary>
		private TcpClient client;
		private Thread lsnThread;
        
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private Container components = null;
		/// <summary>
		/// Checked by RecvCommand's loop on each pass. OnStart sets it true before starting the
		/// thread so that the first check passes.
		/// </summary>
		private bool IsRunning = false;

		public MailServer()
		{
			// 该调用是 Windows.Forms 组件设计器所必需的。
			InitializeComponent();
		}

		// 该进程的主入口点
		static void Main()
		{
			// 更改此服务的 ServiceName 属性可更改该服务的注册名称。
			System.ServiceProcess.ServiceBase[] ServicesToRun;
			ServicesToRun = new System.ServiceProcess.ServiceBase[] { new MailServer() };
			ServiceBase.Run(ServicesToRun);
		}

		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.ServiceName = "MailServer";
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// 必须将所有引用从所有父级中丢弃。
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// 在此处添加代码以启动服务。
		/// </summary>
		protected override void OnStart(string[] args)
		{
			IPHostEntry iph = Dns.Resolve( Dns.GetHostName() );
			// Binds only to the first address the host name resolves to, not to every interface.
			tcplsn = new TcpListener( iph.AddressList[0], 5220 );  
			tcplsn.Start();
			IsRunning = true;
			lsnThread = new Thread(new ThreadStart(RecvCommand));
			lsnThread.Start();
		}
 
		/// <summary>
		/// 在此处添加代码以停止服务。
		/// </summary>
		protected override void OnStop()
		{
			// Clearing the flag first ends RecvCommand's loop at its next check. Abort covers a
			// thread still sleeping or reading, and any exception from it is swallowed.
			IsRunning = false;
			tcplsn.Stop();
			try
			{
			  lsnThread.Abort();
			}
			catch{}
		}

		/// <summary>
		/// Returns false if the value holds any of the listed shell characters or a double quote;
		/// an empty value passes.
		/// </summary>
		private static bool IsSafeArgument( string value )
		{
			return value.IndexOfAny( "&|<>^%!\"()".ToCharArray() ) < 0;
		}

		private void RecvCommand()
		{
		  while(IsRunning)
		  {
			if( tcplsn.Pending() )
			{
				client = tcplsn.AcceptTcpClient();
				
				NetworkStream ns = client.GetStream();
				// 等待客户端发来命令
				client.Client.Poll( 5000000, SelectMode.SelectRead );
				while( ns.CanRead && ns.DataAvailable )
				{
				  try
				  {
					  byte[] ReadBytes = new byte[client.ReceiveBufferSize];
					  int readCount = ns.Read(ReadBytes,0,client.ReceiveBufferSize);
				 
					  // The bytes from one Read are treated as one whole command.
					  string str = System.Text.Encoding.ASCII.GetString( ReadBytes, 0, readCount );
					  str = str.Trim();
					  System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(); 
					  psi.FileName = "winpop"; 
					  psi.UseShellExecute = false; 
					  psi.RedirectStandardOutput = true; 
					  psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					  // This is a prefix match. For example, "Add bob secret" splits into Add, bob
					  // and secret and becomes the winpop arguments "add bob /createuser secret".
					  // Missing words make arr[1] or arr[2] throw, which the catch below reports.
					  if( str.IndexOf("Add") == 0 )
					  {
						  string[] arr = str.Split(' ');
						  string userName = arr[1];
						  string passWord = arr[2];
						  string reply;
						  if( IsSafeArgument(userName) && IsSafeArgument(passWord) )
						  {
							  psi.Arguments = String.Format("add {0} /createuser {1}", userName, passWord );
							  System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
							  p.WaitForExit();
							  string strret = p.StandardOutput.ReadToEnd();
							  p.Close();
							  // Success is judged only by the word "successfully" appearing in
							  // winpop's output.
							  if( strret.IndexOf("successfully") < 0 )
								  reply = "Create User Fail!";
							  else
								  reply = "Create User OK!";
						  }
						  else
							  reply = "Create User Fail!";
						  Byte[] WriteBytes = System.Text.Encoding.ASCII.GetBytes( reply );
						  ns.Write(WriteBytes,0,WriteBytes.Length);
					  }
					  else if( str.IndexOf("Delete") == 0 )
					  {
						  string[] arr = str.Split(' ');
						  string userName = arr[1];
						  string reply;
						  if( IsSafeArgument(userName) )
						  {
							  psi.Arguments = String.Format("del {0} /deleteuser", userName );
							  System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
							  p.WaitForExit();
							  string strret = p.StandardOutput.ReadToEnd();
							  p.Close();
							  if( strret.IndexOf("successfully") < 0 )
								  reply = "Delete User Fail!";
							  else
								  reply = "Delete User OK!";
						  }
						  else
							  reply = "Delete User Fail!";
						  Byte[] WriteBytes = System.Text.Encoding.ASCII.GetBytes( reply );
						  ns.Write(WriteBytes,0,WriteBytes.Length);
					  }
					  else if( str.IndexOf("ChangePwd") == 0 )
					  {
						  string[] arr = str.Split(' ');
						  string userName = arr[1];
						  string passWord = arr[2];
						  string reply;
						  if( IsSafeArgument(userName) && IsSafeArgument(passWord) )
						  {
							  psi.Arguments = String.Format("changepwd {0} {1}", userName, passWord );
							  System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
							  p.WaitForExit();
							  string strret = p.StandardOutput.ReadToEnd();
							  p.Close();
							  // Unlike Add and Delete, success here means the word "problem" is
							  // absent from the output.
							  if( strret.IndexOf("problem") < 0 )
								  reply = "ChangePwd OK!";
							  else
								  reply = "ChangePwd Fail!";
						  }
						  else
							  reply = "ChangePwd Fail!";
						  Byte[] WriteBytes = System.Text.Encoding.ASCII.GetBytes( reply );
						  ns.Write(WriteBytes,0,WriteBytes.Length);
					  }
				  }
				  catch(Exception e)
				  {
					 // Any exception, such as a command with too few words, is sent back to the
					 // client as its full text.
					 Byte[] WriteBytes = System.Text.Encoding.ASCII.GetBytes( "System Exception!" + e.ToString() );
					 ns.Write(WriteBytes,0,WriteBytes.Length);
				  }
				 }
				// The client is closed once its data runs out, so only one connection is served at
				// a time.
				client.Close();
			}
            // Sleeps one second between checks, so a new connection may wait up to that long.
            Thread.Sleep(1000);
		   }
		}
        
	}
}
