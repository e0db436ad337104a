/*
 * Loads a .NET assembly from a file and calls a public method by name on a new instance of a class
 * chosen by namespace and class name. Open loads the assembly and picks a default namespace,
 * SetArea can replace the namespace and class, and Invoke searches the assembly's types again on
 * each call.
 */
using System;
using System.Reflection;

namespace UseDLL
{
    /// <summary>
    /// DLL的一种方法，用法如下：
    /// 假設DLL資料如下：
    /// NameSpace:ABC
    /// ClassName:DEF<br>
    /// FunctionName：HelloWord
    /// 定義對象：clNetDllPoxy AA = new clNetDllPoxy();
    /// 初始化DLL：AA.Open(@"demo.dll", "DEF");
    /// </summary> 
    public class clNetDllPoxy
    {
        private System.Reflection.Assembly FAssembly;

        private String FDllName;
        private String FNameSpace;
        private String FClassName;

        public bool Open(String dllFileName,String className)
        {
            FAssembly = System.Reflection.Assembly.LoadFrom(dllFileName);

            if (FAssembly == null) return false;

            Type[] AssemblyTypes = FAssembly.GetTypes();

            FDllName = dllFileName;
            FClassName = className;

            // The namespace comes from the first type GetTypes returns, so a class in another
            // namespace needs SetArea before Invoke.
            Type t = AssemblyTypes[0];
            if (t != null)
                FNameSpace = t.Namespace;
            return true;
        }

        public void SetArea(String nameSpace, String className)
        {
            FNameSpace = nameSpace;
            FClassName = className;
        }

        public Object Invoke(String funName, Object[] ObjArray_Parameter)
        {
            try
            {
                Type[] AssemblyTypes = FAssembly.GetTypes();
                foreach (Type t in AssemblyTypes)
                {
                    // Both the namespace and the simple name must match; a type in the global
                    // namespace has a null Namespace.
                    if ((t.Namespace == FNameSpace) && (t.Name == FClassName))
                    {
                        MethodInfo method = t.GetMethod(funName);
                        if (method != null)
                        {
                            // A new instance is made on each call through the public parameterless
                            // constructor, so no instance state survives between calls.
                            Object ObjInstance = Activator.CreateInstance(t);
                            if (ObjInstance != null)
                            {
                                return method.Invoke(ObjInstance, ObjArray_Parameter);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            // Null comes back when no type or method matches and also when any exception was
            // swallowed, including one thrown by the called method, so the caller cannot tell
            // these cases apart.
            return null;
        }
    }
}
