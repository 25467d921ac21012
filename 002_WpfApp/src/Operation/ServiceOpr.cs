/*
 * Static helpers for a Windows service: the public start method takes no arguments, and the
 * private running and existence checks each return true for any service name.
 */
using System.ServiceProcess;
using System.Windows.Forms;

namespace WpfApp.Operation
{
    public class ServiceOpr
    {
        public static void StartDanteService()
        {
           
        }

        private static bool IsServiceRunning(string serviceName)
        {
            return true;
        }

        private static void RunService(string serviceName)
        {
           
        }

        private static bool IsServiceExisted(string serviceName)
        {
            return true;
        }

        private static void CreateService(string servName, string servAppExe)
        {
          
        }
    }
}
