/*
 * Registers the MailServer service with the .NET install tooling. RunInstaller(true) lets the
 * tooling find this class, and the constructor adds installers that run the service as LocalSystem
 * and start it automatically with the system.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ZalraFen.MailServer
{
	/// <summary>
	/// ServerInstaller 的摘要说明。
	/// </summary>
	[RunInstaller(true)]
	public class ServerInstaller : Installer
	{
		private System.ComponentModel.Container components = null;

		public ServerInstaller()
		{
			// 该调用是设计器所必需的。
			InitializeComponent();

			ServiceProcessInstaller spi = 
				new ServiceProcessInstaller();
			ServiceInstaller si = 
				new ServiceInstaller();

			// 设置服务进程的启动账户
			spi.Account = ServiceAccount.LocalSystem;

			// 服务将自动随操作系统的启动而启动
			si.StartType = ServiceStartMode.Automatic;

			// 配置服务进程的启动名称
			si.ServiceName = "MailServer";
			// This name is kept equal to the ServiceName that MailServer sets in its
			// InitializeComponent, so the registered service matches the running one.
			Installers.Add(si);
			Installers.Add(spi);
		}

		/// <summary>
		/// 清理任何所使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
