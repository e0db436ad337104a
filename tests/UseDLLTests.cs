/*
 * Tests both proxies. The native one loads libfixparam.so with FIXPARAM_FILE pointing to a
 * two-line temp file and reads each line as a zero-terminated parameter. A library without the
 * exports leaves the function members null. The .NET one calls public methods found by name.
 */
using System;
using System.IO;
using System.Text;
using UseDLL;
using Xunit;

public class UseDLLTests
{
    [Fact]
    public void NativeProxyReadsEachFixedParameter()
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, new[] { "alpha", "beta" });
        Environment.SetEnvironmentVariable("FIXPARAM_FILE", file);
        clDllPoxy dll = new clDllPoxy();
        Assert.True(dll.Open("libfixparam.so"));
        byte[] buf = new byte[64];
        Assert.Equal(2, dll.GetFixParamCount());
        Assert.True(dll.GetFixParam(0, buf));
        // Six bytes are compared so the terminating zero after "alpha" is checked too.
        Assert.Equal("alpha\0", Encoding.ASCII.GetString(buf, 0, 6));
        Assert.True(dll.GetFixParam(1, buf));
        Assert.Equal("beta\0", Encoding.ASCII.GetString(buf, 0, 5));
        // Index 2 is past the two lines, so the call reports failure.
        Assert.False(dll.GetFixParam(2, buf));
        Assert.True(dll.Close());
    }

    [Fact]
    public void NativeProxyWithoutLibraryOrExports()
    {
        clDllPoxy dll = new clDllPoxy();
        Assert.False(dll.Open("libnosuch.so"));
        Assert.True(dll.Open("libc.so.6"));
        // libc opens but exports neither function, so both delegate members stay null.
        Assert.Null(dll.GetFixParamCount);
        Assert.Null(dll.GetFixParam);
    }

    [Fact]
    public void NetProxyInvokesAPublicMethod()
    {
        clNetDllPoxy net = new clNetDllPoxy();
        Assert.True(net.Open(typeof(clDllPoxy).Assembly.Location, "AppHelper"));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", net.Invoke("MD5Hash", new Object[] { "abc" }));
        Assert.Null(net.Invoke("NoSuchMethod", null));
        // SetArea switches the proxy to another class, here clDllPoxy, whose GetFunTable gives two
        // names.
        net.SetArea("UseDLL", "clDllPoxy");
        Assert.Equal(2, ((String[])net.Invoke("GetFunTable", null)).Length);
    }
}
