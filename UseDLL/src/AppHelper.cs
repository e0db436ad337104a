/*
 * Static helpers for a Windows Forms program: a query of the Control key's state, timestamped
 * trace output, string and 64-bit values kept under HKEY_CURRENT_USER\SOFTWARE\Section, starting a
 * process with a hidden window, message boxes, an MD5 hex digest and a check of the installed UI
 * culture. The only shared state is the button and timer that ButtonFlash sets and its tick
 * handler reads, so only one button flashes at a time.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Security.Cryptography;

public class AppHelper
{
    [DllImport("User32.dll")]
    static extern short GetAsyncKeyState(int vKey);

    public static bool CheckCtrlKey()
    {
        int n;
        // The high bit 0x8000 is set while the Control key is held down at
        // the moment of the call.
        n = GetAsyncKeyState((int)Keys.ControlKey);
        if ((n & 0x8000) == 0x8000) return true;
        return false;
    }

    public static void DebugStr(String str)
    {
        // The millisecond is appended because the default DateTime.ToString() format shows seconds
        // at most.
        System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString() + ":" + DateTime.Now.Millisecond + " - " + str);
    }

    public static void RegWriteString(String Section, String Key, String Value)
    {
        Microsoft.Win32.RegistryKey regkey;
        // CreateSubKey opens the key or creates it when missing, and every registry helper here
        // does the same, so even a read leaves SOFTWARE\Section in place.
        regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + Section);
        regkey.SetValue(Key, Value);
        regkey.Close();
    }

    public static void HideRun(String str)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo(str);
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        Process.Start(startInfo);
    }

    public  static String RegReadString(String Section, String Key)
    {
        Microsoft.Win32.RegistryKey regkey;
        regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + Section);
        // A missing value yields the empty string; the cast expects a stored value to be a string.
        String value = (String)regkey.GetValue(Key, "");
        regkey.Close();
        return value;
    }

    public static Object RegReadBin(String Section, String Key)
    {
        Microsoft.Win32.RegistryKey regkey;
        regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + Section);
        Object value = regkey.GetValue(Key);
        regkey.Close();
        return value;
    }

    public static void RegWriteBin(String Section, String Key, Object Value)
    {
        Microsoft.Win32.RegistryKey regkey;
        regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + Section);
        // Stored as a 64-bit QWord, so Value must convert to a long; RegReadBin then returns it as
        // a boxed long, or null when the value is absent.
        regkey.SetValue(Key, Value, Microsoft.Win32.RegistryValueKind.QWord);
        regkey.Close();
    }

    static Button flashButton;
    static Timer timer1;

    public static void ButtonFlash(Button button)
    {
        flashButton = button;
        // A repeated call disposes the earlier timer, so only one tick handler keeps running.
        if (timer1 != null) timer1.Dispose();
        timer1 = new Timer();
        timer1.Interval = 500;
        timer1.Tick += new EventHandler(timer1_Tick);
        timer1.Enabled = true;
        // Tag holds the remaining tick count; setting it after enabling is enough because ticks
        // are raised on the UI thread once this method returns.
        flashButton.Tag = 5;
    }


    static void timer1_Tick(object sender, EventArgs e)
    {
        int i;
        i = Convert.ToInt32(flashButton.Tag);
        i--;
        flashButton.Tag = i;
        // Starting from 5, the ticks see 4, 3, 2 and 1 and toggle four times, so the button ends
        // in the state it started in; the fifth tick sees 0 and stops the timer.
        if (i > 0)
        {
            flashButton.Enabled = !flashButton.Enabled;
            return;
        }

        timer1.Enabled = false;
    }

    public static void ShowError(String str)
    {
        MessageBox.Show(str, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void ShowInfo(String str)
    {
        MessageBox.Show(str, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static String MD5Hash(String inputString)
    {
        MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        // ASCII encoding turns each non-ASCII character into '?', so such inputs are hashed as
        // those question marks.
        byte[] bs = System.Text.Encoding.ASCII.GetBytes(inputString);
        bs = md5.ComputeHash(bs);
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        foreach (byte b in bs)
        {
            // Two hex digits per byte give a 32-character result for the 16-byte digest.
            s.Append(b.ToString("x2").ToLower());
        }
        return s.ToString();
    }

    public static bool IsChinese()
    {
        // Only the exact culture name zh-CN matches; any other Chinese culture gives false.
        return (CultureInfo.InstalledUICulture.Name == "zh-CN");
    }
}
