/*
 * Checks the 3D and elevation views, the rendering setting, saving and printing the 3D image, the
 * web pages the menus open and the update notice at start. MainForm's menu handlers are called by
 * reflection, and the windows they open are answered from a WinForms timer that keeps ticking
 * inside a modal dialog's loop. Settings tests keep the user's DORVERIOSettings.xml aside, restore
 * it afterwards and reset the settings singleton so the file is read afresh. Opened addresses are
 * checked by placing an executable script where Process.Start resolves them, and start-up runs in
 * a second application domain with its own configuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Drawing;
using ALTENOR.Dxf;
using ALTENOR.Presentation;
using Xunit;
using static ALTENOR.Tests.LoginDriver;

namespace ALTENOR.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// Broad enough to find private or public, instance or static members alike.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DORVERIO", "DORVERIOSettings.xml");

        static MainForm Start() => StartTests.Start("sales", "sales");

        /// <summary>
        /// Handlers are called with a null sender and empty arguments.
        /// </summary>
        static void Click(MainForm form, string handler) => typeof(MainForm).GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });

        // Answers once the first shown window that match accepts, as a user would.
        static Timer Answer(Func<Form, bool> match, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                // The timer stops before act, because act may run a modal loop during which the
                // timer would tick again and answer a second time; a caller that wants more
                // windows answered starts it again.
                if (form != null) { timer.Stop(); act(form); }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Mono's dialogs are plain forms whose buttons can be found by their text.
        /// </summary>
        static void Press(Form form, string text) => form.Controls.OfType<Button>().First(b => b.Text == text).PerformClick();

        // The dialog of Mono's common dialog form.
        static object Owner(Form form) => form.GetType().GetField("owner", Any)?.GetValue(form);

        static void RenderTypeIs(RenderType type, MainForm form)
        {
            // Any type but OpenGL is shown as the GDI+ wireframe.
            Assert.Equal(type == RenderType.OpenGL ? "OpenGL" : "Wireframe (GDI+)", Field<ToolStripDropDownButton>(form, "renderingTypeToolStripDropDownButton1").Text);
            // The view, the settings singleton and the file on disk must all agree, so the choice
            // is both applied and saved.
            Assert.Equal(new[] { type, type }, new[] { Field<ViewWithAngleControl>(form, "viewControl").RenderType, DORVERIOSettings.Instance.RenderType });
            Assert.Contains("<RenderType>" + type + "</", File.ReadAllText(SettingsFile));
        }

        // Puts the user's settings file back and makes the program load it afresh.
        sealed class SettingsKept : IDisposable
        {
            /// <summary>
            /// Read once when the object is made, before the test changes anything.
            /// </summary>
            readonly string kept = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
            public static void Reload() => typeof(DORVERIOSettings).GetField("instance", Any).SetValue(null, null);
            /// <summary>
            /// The file is restored, or deleted if there was none, before the reset, so the next
            /// read sees the user's own file.
            /// </summary>
            public void Dispose() { if (kept == null) File.Delete(SettingsFile); else File.WriteAllText(SettingsFile, kept); Reload(); }
        }

        // The scene's edges as "x y z-x y z" in millimetres, each both ways round.
        static HashSet<string> Edges(SceneDrawing scene)
        {
            // Coordinates are in metres; rounding to whole millimetres lets computed points match
            // the fixed strings.
            Func<Point3D, string> p = q => $"{Math.Round(q.X * 1000)} {Math.Round(q.Y * 1000)} {Math.Round(q.Z * 1000)}";
            // Both directions go into the set, so a subset check does not depend on which end an
            // edge starts from.
            return new HashSet<string>(scene.Edges.SelectMany(e => new[] { p(e.Start) + "-" + p(e.End), p(e.End) + "-" + p(e.Start) }));
        }

        [Theory]
        [InlineData(FrameProfile.AGable, "12192 3048 4572", 3048)]
        [InlineData(FrameProfile.SingleSlope, "12192 9144 5334", 5334)]
        public void EdgesFollowFloorWallsRoofAndOpenings(FrameProfile profile, string roofTop, int backEave)
        {
            // The default building runs 12192 mm along x and 9144 mm along y with 3048 mm eaves.
            var b = BuildingFactory.CreateDefaultBuilding();
            b.FrameProfile = profile;
            b.FrontRoofSlope = 0.5; // 6:12 before 3:12 at the back, which a single slope takes
            foreach (Wall wall in b.Walls)
                wall.Bays[0].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 2, Top = 2.5, SillHeight = 0.5 });
            var scene = new SceneDrawing(null);
            new DxfBuildingDrawingCreator(scene, b).GenerateBuildingDrawing();
            // In the gable, 6:12 rises 1524 mm over 3048 mm to a 4572 mm ridge, which 3:12 meets
            // over the other 6096 mm; the single slope rises at 3:12 over 9144 mm to 5334 mm. Both
            // reach 4191 mm at the left wall's middle post, y 4572. Window offsets run round the
            // building: from x 0 on the front, y 0 on the right, x 12192 on the back and y 9144 on
            // the left.
            Assert.Subset(Edges(scene), new HashSet<string> { "0 0 0-12192 0 0", "0 0 3048-12192 0 3048", "0 9144 " + backEave + "-12192 9144 " + backEave,
                "12192 0 3048-" + roofTop, "4064 0 0-4064 0 3048", "0 4572 0-0 4572 4191",
                "1000 0 500-3000 0 500", "12192 1000 500-12192 3000 500", "11192 9144 2500-9192 9144 2500", "0 8144 2500-0 8144 500" });
        }

        [Fact]
        public void ChangedJobRedrawsTheViews()
        {
            using (MainForm form = Start())
            {
                var view = Field<ViewWithAngleControl>(form, "viewControl");
                var elevations = Field<BuildingElevationsControl>(form, "elevationViewControl");
                var b = Field<JobPresentation>(form, "jobPresentation").SelectedBuilding;
                var bitmap = new Bitmap(elevations.Width, elevations.Height);
                Func<bool> showsOpening = () =>
                {
                    elevations.DrawToBitmap(bitmap, elevations.ClientRectangle);
                    // FromArgb(ToArgb()) turns the named colour into a plain one, since Color
                    // equality also compares the name and GetPixel returns plain colours.
                    return Enumerable.Range(0, bitmap.Width * bitmap.Height).Any(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width) == Color.FromArgb(Color.LightSteelBlue.ToArgb()));
                };
                bool invalidated = false;
                elevations.Invalidated += delegate { invalidated = true; };
                // Refresh builds the 3D drawing now, giving a first drawing to compare against.
                view.Refresh();
                var first = view.Drawing;
                Assert.False(showsOpening());

                // The building becomes 40 ft wide with 6:12 slopes on both sides, and a window
                // goes into the front wall's second bay.
                b.Width = 12.192; b.FrontRoofSlope = b.BackRoofSlope = 0.5;
                b.FrontWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 2, Top = 2.5, SillHeight = 0.5 });
                // The change only flags the 3D view and invalidates the elevations; the drawing is
                // rebuilt at the next paint.
                Assert.True(view.DrawingNeedsRecreation && invalidated);
                view.Refresh();
                Assert.False(view.DrawingNeedsRecreation || view.Drawing == first);
                // The left floor edge is now 12192 mm long, the ridge sits at y 6096, 3048 mm
                // above the eaves at 6:12, and the second bay starts at 4064 mm, so the window
                // spans 5064 to 7064 mm.
                Assert.Subset(Edges(view.Drawing), new HashSet<string> { "0 12192 0-0 0 0", "12192 0 3048-12192 6096 6096", "5064 0 500-7064 0 500" });
                Assert.True(showsOpening());
            }
        }

        [Fact]
        public void RenderingDropDownSavesAndApplies()
        {
            using (new SettingsKept())
            {
                using (MainForm form = Start())
                {
                    Click(form, "openGLToolStripMenuItem_Click");
                    RenderTypeIs(RenderType.OpenGL, form);
                }
                // With the singleton reset, the second window reads the file the first one wrote.
                SettingsKept.Reload();
                using (MainForm form = Start())
                {
                    RenderTypeIs(RenderType.OpenGL, form);
                    Click(form, "wireframeRenderingToolStripMenuItem_Click");
                    RenderTypeIs(RenderType.Gdi, form);
                }
            }
        }

        [Fact]
        public void SettingsFileWithSystemIsReadAsGdiPlus()
        {
            using (new SettingsKept())
            {
                // A file naming System as the render type must load as GDIPlus.
                File.WriteAllText(SettingsFile, "<DORVERIOSettings><RenderType>System</RenderType></DORVERIOSettings>");
                SettingsKept.Reload();
                Assert.Equal(RenderType.GDIPlus, DORVERIOSettings.Instance.RenderType);
            }
        }

        [Fact]
        public void SettingsDialogOkSavesAndAppliesCancelDoesNot()
        {
            using (new SettingsKept())
            {
                // Without a file the settings start from their defaults.
                File.Delete(SettingsFile); SettingsKept.Reload();
                using (MainForm form = Start())
                    foreach (string button in new[] { "Ok", "Cancel" })
                    {
                        // Each round flips the combo between its first two entries and presses the
                        // button; Ok must leave OpenGL in force, and Cancel, whose flip goes back,
                        // must leave it unchanged.
                        using (Answer(f => f is DORVERIOSettingsDialog, f => { Find<ComboBox>(f, "renderTypeComboBox").SelectedIndex ^= 1; Press(f, button); }))
                            Click(form, "settingsToolStripMenuItem_Click");
                        RenderTypeIs(RenderType.OpenGL, form);
                    }
            }
        }

        [Theory]
        [InlineData(null, "Building3D")]
        [InlineData("1234", "Building3D-1234")]
        public void Save3DRenderingWrites1200By800Png(string jobNumber, string proposed)
        {
            // The job number decides the name the save dialog proposes: Building3D alone, or with
            // the number after a dash.
            string path = Path.GetTempFileName() + ".png", shown = null;
            using (MainForm form = Start())
            {
                Field<JobPresentation>(form, "jobPresentation").Job.JobNumber = jobNumber;
                using (Answer(f => Owner(f) is SaveFileDialog, f =>
                {
                    // The file name box of Mono's save dialog is the combo whose text starts with
                    // Building3D; its text is kept and replaced by a full temporary path.
                    var name = f.Controls.OfType<ComboBox>().First(c => c.Text.StartsWith("Building3D"));
                    shown = name.Text; name.Text = path;
                    Press(f, "Save");
                }))
                    Click(form, "save3DRenderingToolStripMenuItem_Click");
            }
            Assert.Equal(proposed, shown);
            // The saved image must be 1200 by 800 whatever the window's size.
            using (Bitmap png = new Bitmap(path))
                Assert.Equal(new Size(1200, 800), png.Size);
            File.Delete(path);
        }

        [Fact]
        public void Print3DRenderingPrintsOnePageOfTheBitmap()
        {
            using (MainForm form = Start())
            using (Bitmap page = new Bitmap(1100, 850))
            {
                PrintPageEventArgs args = null;
                using (Answer(f => Owner(f) is PrintDialog, f =>
                {
                    // The PrintPage event's delegate is read from its backing field and called by
                    // hand, so the page is drawn without a printer.
                    var document = ((PrintDialog)Owner(f)).Document;
                    // The margins run from 50 to 1050 and 50 to 800 on an 1100 by 850 page drawn
                    // into the bitmap. HasMorePages starts true, so false afterwards shows the
                    // handler asked for one page; red marks the pixels it leaves alone.
                    args = new PrintPageEventArgs(Graphics.FromImage(page), new Rectangle(50, 50, 1000, 750), new Rectangle(0, 0, 1100, 850), null) { HasMorePages = true };
                    args.Graphics.Clear(Color.Red);
                    ((PrintPageEventHandler)typeof(PrintDocument).GetField("PrintPage", Any).GetValue(document))(document, args);
                    // OK lets printing go on, and with no printer the call then throws.
                    Press(f, "OK");
                }))
                {
                    // No printer here: PrintDocument.Print is reached and finds none.
                    Assert.Contains("PrintDocument.Print", Assert.Throws<TargetInvocationException>(() => Click(form, "print3DRenderingToolStripMenuItem_Click")).InnerException.StackTrace);
                }
                Assert.False(args.HasMorePages);
                // The bitmap fills the margins' width, 1000 x 667 from their corner: white within, red below.
                Assert.Equal(new[] { -1, -65536 }, new[] { page.GetPixel(1047, 714), page.GetPixel(1047, 719) }.Select(c => c.ToArgb()));
            }
        }

        // Process.Start of the address runs a script put at that path in the current folder (Mono tries it as a file first).
        static void Opens(string url, Action action)
        {
            string folder = Path.GetTempFileName() + "d", script = folder + "/" + url.Replace("//", "/"), ran = folder + "/ran", kept = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.GetDirectoryName(script));
            File.WriteAllText(script, "#!/bin/sh\necho \"$0\" > " + ran);
            // The script must be executable before anything starts it, so chmod is waited for.
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            // The address resolves to the script only from this current folder, which finally
            // restores even if the action throws.
            Environment.CurrentDirectory = folder;
            try { action(); } finally { Environment.CurrentDirectory = kept; }
            // Process.Start does not wait, so ran is polled for up to 100 times 50 ms, five
            // seconds.
            for (int i = 0; i < 100 && !File.Exists(ran); i++) System.Threading.Thread.Sleep(50);
            // $0 is the address as started, double slash included, after the folder; on a POSIX
            // path that names the same script.
            Assert.Equal(folder + "/" + url, File.ReadAllText(ran).Trim());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HelpAndCrmOpenConfiguredAddresses()
        {
            using (MainForm form = Start())
            {
                Job job = Field<JobPresentation>(form, "jobPresentation").Job;
                // Live help is the help address with "help" replaced by "livehelp".
                string help = "http://localhost/dorverio/help", live = help.Replace("help", "livehelp"), crm = "http://localhost/dorverio/crm/admin/";
                Opens(help, () => Click(form, "helpToolStripMenuItem_Click"));
                Opens(live, Field<ToolStripMenuItem>(form, "helpToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&Live help").PerformClick);
                // The CRM pages take the LogicalId of the job or of its customer as Id.
                Opens(crm + "jobedit.aspx?Id=" + job.LogicalId, () => Click(form, "goToJobPageToolStripMenuItem_Click"));
                Opens(crm + "customeredit.aspx?Id=" + job.Customer.LogicalId, () => Click(form, "goToCustomerPageToolStripMenuItem_Click"));

                Assert.True(Field<ToolStripMenuItem>(form, "cRMToolStripMenuItem").Available);
                // A job at revision 0 has no CRM menu once the items are updated.
                job.Revision = 0;
                typeof(MainForm).GetMethod("UpdateMenuItems", Any).Invoke(form, null);
                Assert.False(Field<ToolStripMenuItem>(form, "cRMToolStripMenuItem").Available);
            }
        }

        // Program.Main, in a domain that reads the configuration it is given.
        static void RunMain()
        {
            string shown = null;
            // Declared before Answer so the answer can restart it, since Answer stops at its first
            // match and Main may show several windows.
            Timer timer = null;
            // Any other window (a login) is cancelled, so that a wrong start ends too.
            using (timer = Answer(f => true, f =>
            {
                // msgbox_text is read from Mono's message box form where it exists; other windows
                // add only their title.
                shown += f.Text + ": " + f.GetType().GetField("msgbox_text", Any)?.GetValue(f);
                // Only the update notice is accepted; every other window is cancelled.
                f.DialogResult = f.Text == "DORVERIO Update" ? DialogResult.OK : DialogResult.Cancel;
                timer.Start();
            }))
                typeof(MainForm).Assembly.GetType("ALTENOR.Program").GetMethod("Main", Any).Invoke(null, null);
            // The text is left in this domain's data, where the calling test reads it with
            // GetData.
            AppDomain.CurrentDomain.SetData("shown", shown);
        }

        [Fact]
        public void NewDeploymentUrlIsOpenedBeforeLogin()
        {
            string config = Path.GetTempFileName(), url = "http://localhost/dorverio/next";
            // The test's own configuration is copied with the address put at the start of the
            // newDeploymentUrl value.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("newDeploymentUrl\" value=\"", "newDeploymentUrl\" value=\"" + url));
            // A domain reads its configuration file as set up when it is created, so a second
            // domain is made that shares the test's folder but reads the copy.
            var domain = AppDomain.CreateDomain("start", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            // RunMain runs inside that domain, and Opens checks that Main started the new address.
            Opens(url, () => domain.DoCallBack(RunMain));
            Assert.Equal("DORVERIO Update: A new version of DORVERIO is available. It will now be installed automatically." + Environment.NewLine + "Press OK to begin.", domain.GetData("shown"));
            AppDomain.Unload(domain);
            File.Delete(config);
        }
    }
}
