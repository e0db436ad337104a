/*
 * Tests AppHelper from outside by observing effects. Registry values are written and read back,
 * hashes are compared with a known digest, and the Ctrl key is pressed through xdotool using
 * InstallTests.Run. The UI helpers run inside a real WinForms message loop, where timers observe
 * the effects and close the windows so the test can continue.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class AppHelperTests
{
    [Fact]
    public void RegistryValuesReadBack()
    {
        AppHelper.RegWriteString("UseDLLTests", "Name", "value");
        Assert.Equal("value", AppHelper.RegReadString("UseDLLTests", "Name"));
        Assert.Equal("", AppHelper.RegReadString("UseDLLTests", "Missing"));
        AppHelper.RegWriteBin("UseDLLTests", "Count", 42L);
        Assert.Equal(42L, AppHelper.RegReadBin("UseDLLTests", "Count"));
    }

    [Fact]
    public void MD5HashIsLowercaseHexOfAscii()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", AppHelper.MD5Hash("abc"));
        // Both strings hash alike only if the text is encoded as ASCII, where the unmappable é
        // becomes '?'.
        Assert.Equal(AppHelper.MD5Hash("a?c"), AppHelper.MD5Hash("a\u00e9c"));
    }

    [Fact]
    public void CheckCtrlKeyFollowsTheKey()
    {
        InstallTests.Run("xdotool", "keydown ctrl", null);
        Assert.True(AppHelper.CheckCtrlKey());
        InstallTests.Run("xdotool", "keyup ctrl", null);
        Assert.False(AppHelper.CheckCtrlKey());
    }

    [Fact]
    public void ButtonFlashTogglesFourTimesAndEndsAsItBegan()
    {
        Form form = new Form();
        Button button = new Button();
        form.Controls.Add(button);
        int toggles = 0;
        button.EnabledChanged += delegate { toggles++; };
        form.Shown += delegate { AppHelper.ButtonFlash(button); };
        // Closing the form after 3.5 s lets Application.Run return, so the four enable toggles
        // must finish by then, and Tag must be back to 0.
        System.Windows.Forms.Timer stop = new System.Windows.Forms.Timer { Interval = 3500 };
        stop.Tick += delegate { stop.Stop(); form.Close(); };
        stop.Start();
        Application.Run(form);
        Assert.Equal(4, toggles);
        Assert.True(button.Enabled);
        Assert.Equal(0, button.Tag);
    }

    [Fact]
    public void MessageBoxesShowCaptionAndText()
    {
        Assert.Equal("Information: saved", ShowAndRead(() => AppHelper.ShowInfo("saved")));
        Assert.Equal("ERROR: failed", ShowAndRead(() => AppHelper.ShowError("failed")));
    }

    static string ShowAndRead(Action show)
    {
        string seen = null;
        // A modal box blocks show(), but its own message loop still fires this timer 500 ms later;
        // closing the box lets show() return after seen is set.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 500 };
        timer.Tick += delegate
        {
            timer.Stop();
            // The box is taken to be the most recently opened form, and its text is read from its
            // private msgbox_text field.
            Form box = Application.OpenForms[Application.OpenForms.Count - 1];
            seen = box.Text + ": " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
            box.Close();
        };
        timer.Start();
        show();
        return seen;
    }

    [Fact]
    public void DebugStrWritesDateMillisecondsAndText()
    {
        StringWriter writer = new StringWriter();
        TextWriterTraceListener listener = new TextWriterTraceListener(writer);
        Trace.Listeners.Add(listener);
        AppHelper.DebugStr("hello");
        Trace.Listeners.Remove(listener);
        string[] parts = writer.ToString().Split(new[] { " - " }, StringSplitOptions.None);
        // The date part can contain colons, so only the last colon separates the milliseconds; for
        // "<date>:345 - hello", the value 345 is checked against 0–999.
        int colon = parts[0].LastIndexOf(':');
        Assert.Equal("hello" + Environment.NewLine, parts[1]);
        Assert.InRange(int.Parse(parts[0].Substring(colon + 1)), 0, 999);
        Assert.InRange(DateTime.Now - DateTime.Parse(parts[0].Substring(0, colon)), TimeSpan.Zero, TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void HideRunStartsTheProgram()
    {
        string script = Path.GetTempFileName();
        File.WriteAllText(script, "#!/bin/sh\ntouch \"$0.done\"\n");
        InstallTests.Run("chmod", "+x " + script, null);
        AppHelper.HideRun(script);
        // The program may still be running when HideRun returns, so the test polls up to 100 × 100
        // ms, which is 10 s, for the file named by the script's path plus ".done".
        for (int i = 0; i < 100 && !File.Exists(script + ".done"); i++)
            Thread.Sleep(100);
        Assert.True(File.Exists(script + ".done"));
    }
}
