/*
 * Checks install.exe end to end under mono. The test compiles a strong-named probe assembly in a
 * fresh temp folder next to copies of the installer and its EnterpriseServices.dll. After /i,
 * gacutil -l must list the probe and HKCR must hold a key for its class. After /u, both must be
 * gone. Run is also used by the other test classes to start tools and capture their output.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

public class InstallTests
{
    /// <summary>
    /// The test output folder supplies install.exe and EnterpriseServices.dll and is the default
    /// working directory for Run.
    /// </summary>
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

    internal static string Run(string file, string args, string dir)
    {
        ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true, WorkingDirectory = dir ?? Bin };
        Process p = Process.Start(info);
        // Closing stdin at once gives a child that reads input end-of-input instead of a wait.
        // Reading stdout to the end before WaitForExit keeps a full pipe from blocking the child
        // forever.
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    [Fact]
    public void InstallsAndUninstallsTheFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        foreach (string f in new[] { "install.exe", "EnterpriseServices.dll" })
            File.Copy(Path.Combine(Bin, f), Path.Combine(dir, f));
        string key = Path.Combine(dir, "probe.snk");
        // A 1024-bit RSA pair, including its private part, serves as the strong-name key, which
        // the GAC requires.
        File.WriteAllBytes(key, new RSACryptoServiceProvider(1024).ExportCspBlob(true));
        CompilerParameters options = new CompilerParameters { OutputAssembly = Path.Combine(dir, "InstallProbe.dll"), CompilerOptions = "-keyfile:" + key };
        Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options, "namespace InstallProbe { public class Probe {} }").Errors);

        // The installer reports "install:" followed by the full path it resolved for the relative
        // name.
        Assert.Contains("install:" + options.OutputAssembly, Run("mono", "install.exe /i InstallProbe.dll", dir));
        Assert.Contains("InstallProbe, Version", Run("gacutil", "-l InstallProbe", null));
        RegistryKey probe = Registry.ClassesRoot.OpenSubKey("InstallProbe.Probe");
        Assert.Equal("InstallProbe.Probe", probe.GetValue("Class"));
        // The probe source declares no version, so the assembly gets 0.0.0.0.
        Assert.StartsWith("InstallProbe, Version=0.0.0.0", (string)probe.GetValue("Assembly"));
        // The code base is stored as a file URI, not as a plain path.
        Assert.Equal(new Uri(options.OutputAssembly).AbsoluteUri, probe.GetValue("CodeBase"));
        probe.Close();

        Assert.Contains("uninstall:" + options.OutputAssembly, Run("mono", "install.exe /u InstallProbe.dll", dir));
        Assert.DoesNotContain("InstallProbe, Version", Run("gacutil", "-l InstallProbe", null));
        Assert.Null(Registry.ClassesRoot.OpenSubKey("InstallProbe.Probe"));

        // /u with no assembly name must fail with exit code 1.
        Process missingName = Process.Start(new ProcessStartInfo("mono", "install.exe /u") { UseShellExecute = false, WorkingDirectory = dir });
        missingName.WaitForExit();
        Assert.Equal(1, missingName.ExitCode);
    }

    [Fact]
    public void WithoutArgumentPrintsTheUsage()
    {
        Assert.Contains("install /i demo.dll", Run("mono", "install.exe", null));
    }
}
