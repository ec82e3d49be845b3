using System.ServiceProcess;
using System.ComponentModel;

namespace UploadMaterialInformation
{
	[RunInstaller(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		private IContainer components = null;

		public ProjectInstaller()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            // 
			// serviceProcessInstaller1
            // 
			this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
			this.serviceProcessInstaller1.Password = null;
			this.serviceProcessInstaller1.Username = null;
			this.serviceInstaller1 = new ServiceInstaller();
            // 
			// serviceInstaller1
            // 
            this.serviceInstaller1.Description = "上传总料包料包信息服务";
			this.serviceInstaller1.ServiceName = "AutoScale.UploadMaterialInformation.Service";
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
			                         	this.serviceProcessInstaller1,
			                         	this.serviceInstaller1});
		}
		private ServiceProcessInstaller serviceProcessInstaller1;
		private ServiceInstaller serviceInstaller1;
	}
}
