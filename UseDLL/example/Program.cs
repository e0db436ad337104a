/*
 * Loads a native library through clDllPoxy and prints each fixed parameter it reports, decoded as
 * UTF-8 up to the first zero byte, then closes it. It then opens a class of a .NET assembly
 * through clNetDllPoxy and prints what the named method returns for the remaining arguments, or
 * "null".
 */
using System;
using System.Text;
using UseDLL;

namespace example
{
    class Program
    {
        // example <native library> <assembly> <class> <method> [argument...]
        static int Main(string[] args)
        {
            clDllPoxy dll = new clDllPoxy();
            if (!dll.Open(args[0]))
            {
                Console.Error.WriteLine("cannot open " + args[0]);
                return 1;
            }
            byte[] buf = new byte[4096];
            int count = dll.GetFixParamCount();
            for (int i = 0; i < count; i++)
            {
                if (dll.GetFixParam(i, buf))
                    Console.WriteLine(Encoding.UTF8.GetString(buf, 0, Array.IndexOf(buf, (byte)0)));
            }
            dll.Close();

            clNetDllPoxy net = new clNetDllPoxy();
            net.Open(args[1], args[2]);
            String[] rest = new String[args.Length - 4];
            // Arguments from index 4 on become the method's arguments, so with exactly four
            // arguments the method gets an empty array.
            Array.Copy(args, 4, rest, 0, rest.Length);
            Console.WriteLine(net.Invoke(args[3], rest) ?? "null");
            return 0;
        }
    }
}
