/*
 * xUnit builds a new Form1Tests for each test, so every test gets its own empty temporary folder,
 * named in DONGLE_DIR and deleted afterwards. Dongle writes one file per dongle number into that
 * folder. Press drives the form synchronously while a timer collects, in the order shown, the text
 * of each message box the job opens. The assertions compare exact texts, so changing a message
 * string in Form1 breaks the matching test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Demo;
using Xunit;

// Each test presses 処理開始 on Form1 with one option checked, on a dongle folder that it
// writes for the device library's stand-in, and reads the message boxes that the job shows.
public class Form1Tests : IDisposable
{
    readonly string dongles = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public Form1Tests()
    {
        Directory.CreateDirectory(dongles);
        Environment.SetEnvironmentVariable("DONGLE_DIR", dongles);
    }

    public void Dispose()
    {
        Directory.Delete(dongles, true);
    }

    /// <summary>
    /// The file name is the dongle number. As the tests read it back, memSize appears as a count of
    /// four-byte fields (256 gives 64, 128 gives 32), 0x00030005 as version 3.5, 305419896 as hex
    /// 12345678, and the cells as fields 0001 onward.
    /// </summary>
    void Dongle(int nr, int memSize = 256, string cells = "11 22 33")
    {
        File.WriteAllText(Path.Combine(dongles, nr.ToString()),
            "1234 " + memSize + " 0x00030005 305419896\n1111122222 1111133333 2222244444 2222255555\n" + cells + "\n");
    }

    /// <summary>
    /// PerformClick runs the job on this thread, and each message box is modal and pumps messages,
    /// so the timer ticks while a box is open. A box is recognised by its private msgbox_text
    /// field, recorded once through seen, then closed so the job can go on.
    /// </summary>
    static List<string> Press(Func<Form1, RadioButton> option, string port = "USB")
    {
        var messages = new List<string>();
        var seen = new HashSet<Form>();
        var form = new Form1();
        form.Show();
        option(form).Checked = true;
        ((ComboBox)typeof(Form1).GetField("Combo1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = port;

        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null && seen.Add(box))
                {
                    messages.Add((string)text.GetValue(box));
                    box.Close();
                }
            }
        };
        timer.Start();
        form.Command1.PerformClick();
        timer.Stop();
        timer.Dispose();
        form.Close();
        return messages;
    }

    [Fact]
    public void CountShowsTheDonglesConnected()
    {
        Dongle(1);
        Assert.Equal(new[] { "1個のドングルが見つかりました" }, Press(f => f._Option1_1));
    }

    [Fact]
    public void MemorySizeShowsTheNumberOfDataFields()
    {
        Dongle(1);
        Assert.Equal(new[] { "データフィールド数: 64" }, Press(f => f._Option1_2));
    }

    [Fact]
    public void VersionShowsMajorAndMinor()
    {
        Dongle(1);
        Assert.Equal(new[] { "ドングルのバージョン: 3.5" }, Press(f => f._Option1_3));
    }

    [Fact]
    public void SerialNumberShowsDecimalAndHex()
    {
        Dongle(1);
        Assert.Equal(new[] { "シリアル番号： (10進) 305419896    (16進) 12345678" }, Press(f => f._Option1_4));
    }

    [Fact]
    public void ReadShowsTheFirstThreeFields()
    {
        Dongle(1);
        Assert.Equal(new[] { "データフィールド読込: \n\nフィールド0001:  11\nフィールド0002:  22\nフィールド0003:  33\n" },
            Press(f => f._Option1_5));
    }

    [Fact]
    public void WriteStoresFieldsThatALaterReadShows()
    {
        Dongle(1);
        Assert.Equal(new[] { "書き込み成功" }, Press(f => f._Option1_6));
        // The second Press reads the same dongle file, so the written values persist between runs
        // and show as 101 to 103 in the first three fields.
        Assert.Contains("フィールド0001:  101\nフィールド0002:  102\nフィールド0003:  103\n", Press(f => f._Option1_5)[0]);
    }

    [Fact]
    public void DongleEncryptionRoundTrips()
    {
        Dongle(1);
        string shown = Assert.Single(Press(f => f._Option1_8));
        // FE2ACE4E read as a signed int is 4264218190 minus 2^32, that is -30749106, the same
        // block that the software cipher test shows unsigned.
        Assert.Contains("暗号化データ: \t(10進)  -30749106\t   -1529767230\n\t\t(16進)  FE2ACE4E\t   A4D19AC2", shown);
        Assert.Contains("復号化データ: \t(10進)  1234567890\t   1234567890", shown);
    }

    [Fact]
    public void ApiVersionIsShown()
    {
        // No dongle file is written, yet the version is still shown.
        Assert.Equal(new[] { "Matrix-APIバージョン: 1.0" }, Press(f => f._Option1_9));
    }

    [Fact]
    public void NetworkLicenceIsRefusedWithoutAServer()
    {
        Dongle(1);
        List<string> shown = Press(f => f._Option1_10);
        Assert.Equal(2, shown.Count);
        Assert.StartsWith("ログインエラー: -", shown[0]);
        // Both boxes appear, so the job calls LogOut even after LogIn has failed.
        Assert.StartsWith("LogOutエラー：-", shown[1]);
    }

    [Fact]
    public void SoftwareEncryptionShowsTheEncryptedBlock()
    {
        string shown = Assert.Single(Press(f => f._Option1_11));
        Assert.Contains("暗号データ: \t(10進)  4264218190\t      2765200066\n\t\t(16進)  FE2ACE4E\t      A4D19AC2", shown);
    }

    [Fact]
    public void WithoutADongleTheJobsReportIt()
    {
        Assert.Equal(new[] { "ドングルが見つかりません!" }, Press(f => f._Option1_1));
        Assert.StartsWith("MemSizeエラー:-", Assert.Single(Press(f => f._Option1_2)));
        Assert.StartsWith("ReadDataエラー:-", Assert.Single(Press(f => f._Option1_5)));
        Assert.StartsWith("エラー：-", Assert.Single(Press(f => f._Option1_8)));
    }

    [Fact]
    public void APortOtherThanUsbIsAnError()
    {
        Dongle(1);
        Assert.StartsWith("Countエラー: -", Assert.Single(Press(f => f._Option1_1, "COM1")));
        Assert.StartsWith("Versionエラー:-", Assert.Single(Press(f => f._Option1_3, "COM1")));
    }

    [Fact]
    public void WithSeveralDonglesTheLastIsUsed()
    {
        Dongle(1);
        Dongle(2, 128, "7 8 9");
        Assert.Equal(new[] { "2個のドングルが見つかりました" }, Press(f => f._Option1_1));
        Assert.Equal(new[] { "データフィールド数: 32" }, Press(f => f._Option1_2));
        // The field count of 32 and the value 7 both come from dongle 2, the file written last.
        Assert.Contains("フィールド0001:  7\n", Press(f => f._Option1_5)[0]);
    }
}
