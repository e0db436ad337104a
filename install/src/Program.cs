/*
 * Installs or removes every DLL beside the executable in the Global Assembly Cache through the
 * Publish class, then registers or unregisters the assembly named by the second argument. The
 * first argument picks the mode. With no arguments it prints usage and waits for a key. Any
 * exception ends the run with its message and exit code 1.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.EnterpriseServices.Internal;

namespace install
{
    class Program
    {
        static void Main(string[] args)
        {
            // Usage is shown only when no argument is given; an unrecognised first argument
            // matches neither branch and exits with code 0.
            if (args.Length == 0)
            {
                Console.WriteLine("PelneDor install tool 2009年4月3日");
                Console.WriteLine("install /i demo.dll 安装目录下所有DLL到GAC库，注册主程序demo.dll");
                Console.WriteLine("install /u demo.dll 卸载DLL，并取消注册");
                Console.ReadKey();
                return;
            }

            try
            {
                // DLLs come from the executable's folder, not the current directory, so the tool
                // must sit next to the assemblies.
                string[] files = Directory.GetFiles(Application.StartupPath, "*.dll");

                if (args[0] == "/i")
                {
                    //gac install
                    Publish p = new Publish ();
                    foreach (string f in files)
                    {
                        p.GacInstall(f);
                        System.Console.WriteLine("install:" + f);
                    }

                    //register 
                    p.RegisterAssembly(args[1]);
                }
                else if (args[0] == "/u")
                {
                    Publish p = new Publish();
                    foreach (string f in files)
                    {
                        p.GacRemove(f);
                        System.Console.WriteLine("uninstall:" + f);
                    }
                    p.UnRegisterAssembly(args[1]);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
