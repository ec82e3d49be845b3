/*
 * Starts the process as a Windows service hosting one UploadMaterialInformation instance, whose
 * timer runs each upload pass.
 */
using System.ServiceProcess;

namespace UploadMaterialInformation
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        public static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] 
			{ 
				new UploadMaterialInformation()
			};
            ServiceBase.Run(ServicesToRun);
        }
    }
}
