/*
 * Binds functions exported by a native DLL to delegate fields at run time. A subclass lists its
 * bindings in GetFunTable; Open loads the library and then calls FunSet, which uses reflection to
 * set each named field to a delegate built from the matching export. The module handle stored by
 * Open is used by FunSet and released by Close, so Close belongs after a successful Open, and the
 * delegates must not be called after Close.
 */
using System;
using System.Runtime.InteropServices;

namespace UseDLL
{
    /// <summary>
    /// DLL調用基類
    /// </summary>
    public abstract class BaseClass_UseDLL
    {
        /// <summary>
        /// DLL模塊的句柄
        /// </summary>
        private IntPtr Hand;

        /// <summary>
        /// 返回要註冊的方法列表
        /// </summary>
        /// <returns>格式:字段,委託定義,函數名稱</returns>
        public abstract String[] GetFunTable();


        /// <summary>
        /// DLL函數地址獲取
        /// </summary>
        /// <param name="handle">模塊句柄</param>
        /// <param name="funcname">函數名稱</param>
        /// <returns>DLL函數地址</returns>
        [DllImport("Kernel32", EntryPoint = "GetProcAddress")]
        private static extern IntPtr GetProcAddress(IntPtr handle, String funcname);

        /// <summary>
        /// 打開DLL
        /// </summary>
        /// <param name="fileName">要打開的DLL文件名</param>
        /// <returns>DLL模塊句柄</returns>
        [DllImport("Kernel32", EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(String fileName);

        /// <summary>
        /// 關閉DLL
        /// </summary>
        /// <param name="handle">DLL模塊句柄</param>
        /// <returns>非零表示關閉成功</returns>
        [DllImport("Kernel32", EntryPoint = "FreeLibrary")]
        private static extern int FreeLibrary(IntPtr handle);

        /// <summary>
        /// 打開lDll
        /// </summary>
        /// <param name="dllFileName">要打開的DLL文件名</param>
        /// <returns>布爾值，打開成功與否</returns>
        public bool Open(String dllFileName)
        {
            Hand = LoadLibrary(dllFileName);
            if (Hand == IntPtr.Zero)
            {
                // On failure FunSet never runs, so every delegate field stays null.
                return false;
            }
            FunSet(GetFunTable());
            return true;
        }
        /// <summary>
        /// 關閉Dll
        /// </summary>
        /// <returns>布爾值，關閉成功與否</returns>
        public bool Close()
        {
            return (FreeLibrary(Hand) != 0);
        }

        private static Delegate GetAddress(IntPtr dllModule, string functionname, Type t)
        {
            IntPtr address = GetProcAddress(dllModule, functionname);
            if (address == IntPtr.Zero)
            {
                // An export that is not found gives null, so its field stays null instead of
                // making Open fail.
                return null;
            }

            // The delegate type t fixes the signature used to call the unmanaged function.
            return Marshal.GetDelegateForFunctionPointer(address, t);
        }

        private bool FunSet(String[] aFun)
        {
            Type tType = this.GetType();

            foreach (String sLine in aFun)
            {
                // Example: "GetFixParam, TGetFixParam, _GetFixParam" splits into three parts;
                // after trimming, the field GetFixParam receives a TGetFixParam delegate for the
                // export _GetFixParam.
                String[] sArr = sLine.Split(',');
                // Lines that do not split into exactly three parts are skipped without notice.
                if (sArr.Length == 3)
                {
                    // GetField and GetNestedType without binding flags find only public members,
                    // so the fields and delegate types must be public and the delegates must be
                    // nested in the subclass.
                    System.Reflection.FieldInfo info = tType.GetField(sArr[0].Trim());
                    Type tDelegate = tType.GetNestedType(sArr[1].Trim());
                    if (info != null && tDelegate != null)
                        info.SetValue(this, GetAddress(Hand, sArr[2].Trim(), tDelegate));
                }
            }
            // The result is true in every case; skipped or unresolved entries are not reported.
            return true;
        }
    }

    /// <summary>
    /// Binds two exports; each field stays null until Open succeeds and finds its export.
    /// </summary>
    public class clDllPoxy: BaseClass_UseDLL 
    {
        public TGetFixParamCount GetFixParamCount;
        public TGetFixParam GetFixParam;

        public override string[] GetFunTable()
        {
            string[] sRe = new string[]{
                "GetFixParamCount, TGetFixParamCount, _GetFixParamCount",
                "GetFixParam, TGetFixParam, _GetFixParam"
            };

            return sRe;
        }

        #region DLL中使用的c++接口
        public delegate int TGetFixParamCount();
        public delegate bool TGetFixParam(int AIndex, byte[] AOutBuf);
        #endregion

    }
}
