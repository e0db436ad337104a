// Stand-in for System.EnterpriseServices.Internal.Publish, which Mono leaves unimplemented:
// the GAC through Mono's gacutil, class registration through Mono's registry.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace System.EnterpriseServices.Internal
{
    public class Publish
    {
        public void GacInstall(String AssemblyPath)
        {
            Gacutil("-i \"" + AssemblyPath + "\"");
        }

        public void GacRemove(String AssemblyPath)
        {
            Gacutil("-u " + AssemblyName.GetAssemblyName(AssemblyPath).Name);
        }

        public void RegisterAssembly(String AssemblyPath)
        {
            Assembly a = Assembly.LoadFrom(AssemblyPath);
            foreach (Type t in Classes(a))
            {
                // Unlike the .NET Framework, which registers each class under a ProgId key and a
                // CLSID key with an InprocServer32 entry, this stub writes only one key named by
                // the type's full name.
                RegistryKey key = Registry.ClassesRoot.CreateSubKey(t.FullName);
                key.SetValue("Class", t.FullName);
                key.SetValue("Assembly", a.FullName);
                key.SetValue("CodeBase", a.CodeBase);
                key.Close();
            }
        }

        public void UnRegisterAssembly(String AssemblyPath)
        {
            foreach (Type t in Classes(Assembly.LoadFrom(AssemblyPath)))
                Registry.ClassesRoot.DeleteSubKeyTree(t.FullName, false);
        }

        static IEnumerable<Type> Classes(Assembly a)
        {
            foreach (Type t in a.GetExportedTypes())
                if (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    yield return t;
        }

        static void Gacutil(String args)
        {
            Process p = Process.Start(new ProcessStartInfo("gacutil", args) { UseShellExecute = false });
            p.WaitForExit();
        }
    }
}
