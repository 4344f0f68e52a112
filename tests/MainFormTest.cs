/*
 * Runs a search and a download through the form's own controls against files written to
 * ./subtitles, then checks the listed row and the saved bytes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class MainFormTest
{
    [Fact]
    public void SearchesAndDownloads()
    {
        Directory.CreateDirectory("subtitles");
        File.WriteAllText("subtitles/Heat.srt", new string('x', 2040) + "1:59:59");
        File.WriteAllText("subtitles/Other.sub", "heat");
        Form form = new EasySubtitles.MainForm();
        form.Show();
        ListView list = form.Controls.OfType<ListView>().Single();
        Button[] buttons = form.Controls.OfType<Button>().ToArray();
        form.Controls.OfType<TextBox>().Single().Text = "HEAT";
        buttons[0].PerformClick();
        // Heat.srt is 2047 bytes and ends at 1:59:59, or 7199000 ms, shown as 1 KB and 119 min;
        // Other.sub contains "heat" but only names are matched.
        Assert.Equal(new[] { "Heat.srt", "srt", "1", "119" }, list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        list.Items[0].Selected = true;
        buttons[1].PerformClick();
        Assert.Equal(File.ReadAllBytes("subtitles/Heat.srt"), File.ReadAllBytes("Heat.srt"));
    }
}
