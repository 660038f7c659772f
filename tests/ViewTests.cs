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
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DORVERIO", "DORVERIOSettings.xml");

        static object Call(MainForm form, string method, params object[] args) { return typeof(MainForm).GetMethod(method, Any).Invoke(form, args); }

        static void Click(MainForm form, string handler) { Call(form, handler, null, EventArgs.Empty); }

        // Acts once on the first shown form that match accepts, as a user answers a modal window.
        static Timer Answer(Func<Form, bool> match, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form != null) { timer.Stop(); act(form); }
            };
            timer.Start();
            return timer;
        }

        static void Press(Form form, string text) { form.Controls.OfType<Button>().First(b => b.Text == text).PerformClick(); }

        // Mono's common dialogs show a form that keeps its dialog here.
        static object Owner(Form form) { return form.GetType().GetField("owner", Any)?.GetValue(form); }

        static void RenderTypeIs(string label, MainForm form)
        {
            Assert.Equal(label, Field<ToolStripDropDownButton>(form, "renderingTypeToolStripDropDownButton1").Text);
            RenderType type = label == "OpenGL" ? RenderType.OpenGL : RenderType.Gdi;
            Assert.Equal(type, Field<ViewWithAngleControl>(form, "viewControl").RenderType);
            Assert.Equal(type, DORVERIOSettings.Instance.RenderType);
            Assert.Contains("<RenderType>" + type + "</RenderType>", File.ReadAllText(SettingsFile));
        }

        // Puts the user's settings file back and makes the program load it afresh.
        sealed class SettingsKept : IDisposable
        {
            readonly string kept = File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : null;
            public static void Reload() { typeof(DORVERIOSettings).GetField("instance", Any).SetValue(null, null); }
            public void Dispose()
            {
                if (kept == null) File.Delete(SettingsFile); else File.WriteAllText(SettingsFile, kept);
                Reload();
            }
        }

        // The scene's edges as "x y z-x y z" in millimetres, each both ways round.
        static HashSet<string> Edges(SceneDrawing scene)
        {
            Func<Point3D, string> p = q => Math.Round(q.X * 1000) + " " + Math.Round(q.Y * 1000) + " " + Math.Round(q.Z * 1000);
            return new HashSet<string>(scene.Edges.SelectMany(e => new[] { p(e.Start) + "-" + p(e.End), p(e.End) + "-" + p(e.Start) }));
        }

        static HashSet<string> Edges(Building building)
        {
            SceneDrawing scene = new SceneDrawing(null);
            new DxfBuildingDrawingCreator(scene, building).GenerateBuildingDrawing();
            return Edges(scene);
        }

        [Theory]
        [InlineData(FrameProfile.AGable, "12192 4572 4191", 3048)]
        [InlineData(FrameProfile.SingleSlope, "12192 9144 5334", 5334)]
        public void EdgesFollowTheFloorWallsEavesAndRoof(FrameProfile profile, string roofTop, int backEave)
        {
            Building b = BuildingFactory.CreateDefaultBuilding();
            b.FrameProfile = profile;
            Assert.Subset(Edges(b), new HashSet<string> { "0 0 0-12192 0 0", "0 9144 0-0 0 0", "0 0 3048-12192 0 3048", "0 9144 " + backEave + "-12192 9144 " + backEave,
                "12192 0 3048-" + roofTop, "4064 0 0-4064 0 3048", "0 4572 0-0 4572 4191", "12192 0 0-12192 0 3048" });
        }

        [Theory]
        [InlineData(Side.Right, "12192 1000", "12192 3000")]
        [InlineData(Side.Back, "11192 9144", "9192 9144")]
        [InlineData(Side.Left, "0 8144", "0 6144")]
        public void OpeningStandsOnItsWallMeasuredFromTheWallsLeftEnd(Side side, string start, string end)
        {
            Building b = BuildingFactory.CreateDefaultBuilding();
            b.GetWall(side).Bays[0].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 2, Top = 2.5, SillHeight = 0.5 });
            Assert.Subset(Edges(b), new HashSet<string> { start + " 500-" + end + " 500", end + " 500-" + end + " 2500", end + " 2500-" + start + " 2500", start + " 2500-" + start + " 500" });
        }

        [Fact]
        public void ChangedJobRedrawsTheViewAndTheElevations()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                ViewWithAngleControl view = Field<ViewWithAngleControl>(form, "viewControl");
                BuildingElevationsControl elevations = Field<BuildingElevationsControl>(form, "elevationViewControl");
                Building b = Field<JobPresentation>(form, "jobPresentation").SelectedBuilding;
                Func<bool> showsOpening = delegate
                {
                    using (Bitmap bitmap = new Bitmap(elevations.Width, elevations.Height))
                    {
                        elevations.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                        return Enumerable.Range(0, bitmap.Width * bitmap.Height).Any(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb() == Color.LightSteelBlue.ToArgb());
                    }
                };
                int invalidated = 0;
                elevations.Invalidated += delegate { invalidated++; };
                view.Refresh();
                SceneDrawing first = view.Drawing;
                Assert.Contains("0 9144 0-0 0 0", Edges(first));
                Assert.False(showsOpening());

                b.Width = 12.192;
                b.FrontRoofSlope = b.BackRoofSlope = 0.5;
                b.FrontWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 2, Top = 2.5, SillHeight = 0.5 });
                Assert.True(view.DrawingNeedsRecreation && invalidated > 0);
                view.Refresh();
                Assert.False(view.DrawingNeedsRecreation || view.Drawing == first);
                Assert.Subset(Edges(view.Drawing), new HashSet<string> { "0 12192 0-0 0 0", "12192 0 3048-12192 6096 6096", "5064 0 500-7064 0 500" });
                Assert.True(showsOpening());
            }
        }

        [Fact]
        public void RenderingDropDownSavesAppliesAndIsReadOnTheNextStart()
        {
            using (new SettingsKept())
            {
                using (MainForm form = StartTests.Start("sales", "sales"))
                {
                    Click(form, "openGLToolStripMenuItem_Click");
                    RenderTypeIs("OpenGL", form);
                }
                SettingsKept.Reload();
                using (MainForm form = StartTests.Start("sales", "sales"))
                {
                    RenderTypeIs("OpenGL", form);
                    Click(form, "wireframeRenderingToolStripMenuItem_Click");
                    RenderTypeIs("Wireframe (GDI+)", form);
                }
            }
        }

        [Theory]
        [InlineData(null, RenderType.Gdi)]
        [InlineData("System", RenderType.GDIPlus)]
        [InlineData("OpenGL", RenderType.OpenGL)]
        public void SettingsFileIsReadBackWithSystemAsGdiPlus(string stored, RenderType expected)
        {
            using (new SettingsKept())
            {
                File.Delete(SettingsFile);
                if (stored != null) File.WriteAllText(SettingsFile, "<DORVERIOSettings><RenderType>" + stored + "</RenderType></DORVERIOSettings>");
                SettingsKept.Reload();
                Assert.Equal(expected, DORVERIOSettings.Instance.RenderType);
                // Reading writes nothing.
                Assert.Equal(stored != null, File.Exists(SettingsFile));
            }
        }

        [Fact]
        public void SettingsDialogOkSavesAndAppliesCancelChangesNothing()
        {
            using (new SettingsKept())
            {
                File.Delete(SettingsFile);
                SettingsKept.Reload();
                using (MainForm form = StartTests.Start("sales", "sales"))
                    foreach (string button in new[] { "Ok", "Cancel" })
                    {
                        // Each time the other render type is picked.
                        using (Answer(f => f is DORVERIOSettingsDialog, f => { Find<ComboBox>(f, "renderTypeComboBox").SelectedIndex ^= 1; Press(f, button); }))
                            Click(form, "settingsToolStripMenuItem_Click");
                        RenderTypeIs("OpenGL", form);
                    }
            }
        }

        [Theory]
        [InlineData(null, "Building3D")]
        [InlineData("1234", "Building3D-1234")]
        public void Save3DRenderingWritesA1200By800PngUnderTheProposedName(string jobNumber, string proposed)
        {
            string path = Path.GetTempFileName() + ".png", shown = null;
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Field<JobPresentation>(form, "jobPresentation").Job.JobNumber = jobNumber;
                using (Answer(f => Owner(f) is SaveFileDialog, f =>
                {
                    ComboBox name = f.Controls.OfType<ComboBox>().First(c => c.Text.StartsWith("Building3D"));
                    shown = name.Text;
                    name.Text = path;
                    Press(f, "Save");
                }))
                    Click(form, "save3DRenderingToolStripMenuItem_Click");
            }
            Assert.Equal(proposed, shown);
            using (Bitmap png = new Bitmap(path))
            {
                Assert.Equal(new Size(1200, 800), png.Size);
                // The scene is drawn within the 40 pixel margins.
                Assert.Equal(Color.White.ToArgb(), png.GetPixel(39, 400).ToArgb());
                Assert.True(Enumerable.Range(0, 800).Any(y => png.GetPixel(40, y).R < 128));
            }
            File.Delete(path);
        }

        [Fact]
        public void Print3DRenderingPrintsOnePageOfTheBitmap()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            using (Bitmap page = new Bitmap(1100, 850))
            {
                PrintPageEventArgs args = null;
                using (Answer(f => Owner(f) is PrintDialog, f =>
                {
                    PrintDocument document = ((PrintDialog)Owner(f)).Document;
                    args = new PrintPageEventArgs(Graphics.FromImage(page), new Rectangle(50, 50, 1000, 750), new Rectangle(0, 0, 1100, 850), null) { HasMorePages = true };
                    args.Graphics.Clear(Color.Red);
                    ((PrintPageEventHandler)typeof(PrintDocument).GetField("PrintPage", Any).GetValue(document))(document, args);
                    Press(f, "OK");
                }))
                {
                    // No printer here: PrintDocument.Print is reached and finds none.
                    Exception e = Assert.Throws<TargetInvocationException>(() => Click(form, "print3DRenderingToolStripMenuItem_Click")).InnerException;
                    Assert.IsType<InvalidPrinterException>(e);
                    Assert.Contains("PrintDocument.Print", e.StackTrace);
                }
                Assert.False(args.HasMorePages);
                // Scaled to the margins' width, 1000 x 667, from their top left corner: white within, red around.
                Assert.Equal(new[] { -1, -1, -65536, -65536 }, new[] { page.GetPixel(52, 52), page.GetPixel(1047, 714), page.GetPixel(1047, 719), page.GetPixel(48, 52) }.Select(c => c.ToArgb()));
            }
        }

        // Runs the action where Process.Start of the address finds a script at that path under the current
        // folder (Mono tries the name as a file before any browser); returns the address that ran.
        static string Opened(string url, Action action)
        {
            string folder = Path.GetTempFileName() + "d", script = folder + "/" + url.Replace("//", "/"), kept = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.GetDirectoryName(script));
            File.WriteAllText(script, "#!/bin/sh\necho \"$0\" > " + folder + "/ran\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            Environment.CurrentDirectory = folder;
            try
            {
                action();
                for (int i = 0; i < 100 && !File.Exists(folder + "/ran"); i++) System.Threading.Thread.Sleep(50);
                return File.ReadAllText(folder + "/ran").Trim().Substring(folder.Length + 1);
            }
            finally
            {
                Environment.CurrentDirectory = kept;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HelpAndCrmOpenTheConfiguredAddressesAndCrmIsForPersonnelOnASavedJob()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Job job = Field<JobPresentation>(form, "jobPresentation").Job;
                string help = "http://localhost/dorverio/help", live = help.Replace("help", "livehelp"), crm = "http://localhost/dorverio/crm/admin/";
                Assert.Equal(help, Opened(help, () => Click(form, "helpToolStripMenuItem_Click")));
                ToolStripItem liveHelp = Field<ToolStripMenuItem>(form, "helpToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&Live help");
                Assert.Equal(live, Opened(live, liveHelp.PerformClick));
                string page = crm + "jobedit.aspx?Id=" + job.LogicalId.ToString("D");
                Assert.Equal(page, Opened(page, () => Click(form, "goToJobPageToolStripMenuItem_Click")));
                page = crm + "customeredit.aspx?Id=" + job.Customer.LogicalId.ToString("D");
                Assert.Equal(page, Opened(page, () => Click(form, "goToCustomerPageToolStripMenuItem_Click")));

                Assert.True(Field<ToolStripMenuItem>(form, "cRMToolStripMenuItem").Available);
                job.Revision = 0;
                Call(form, "UpdateMenuItems");
                Assert.False(Field<ToolStripMenuItem>(form, "cRMToolStripMenuItem").Available);
            }
            using (MainForm form = StartTests.Start("customer", "customer"))
                Assert.False(Field<ToolStripMenuItem>(form, "cRMToolStripMenuItem").Available);
        }

        // Runs Program.Main in a domain of its own, which reads the configuration it is given.
        public sealed class MainRunner : MarshalByRefObject
        {
            public string Run()
            {
                string shown = null;
                Timer timer = null;
                // A login window would be cancelled, so that a wrong start ends too.
                using (timer = Answer(f => f.Text == "DORVERIO Update" || f is Client.LoginForm, f =>
                {
                    shown += f.Text + ": " + f.GetType().GetField("msgbox_text", Any)?.GetValue(f);
                    f.DialogResult = f is Client.LoginForm ? DialogResult.Cancel : DialogResult.OK;
                    timer.Start();
                }))
                    typeof(MainForm).Assembly.GetType("ALTENOR.Program").GetMethod("Main", Any).Invoke(null, null);
                return shown;
            }
        }

        [Fact]
        public void NewDeploymentUrlIsHandedOnAndTheStartEndsBeforeLogin()
        {
            string config = Path.GetTempFileName(), url = "http://localhost/dorverio/next", shown = null;
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("\"newDeploymentUrl\" value=\"\"", "\"newDeploymentUrl\" value=\"" + url + "\""));
            AppDomain domain = AppDomain.CreateDomain("start", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                MainRunner runner = (MainRunner)domain.CreateInstanceAndUnwrap(typeof(MainRunner).Assembly.FullName, typeof(MainRunner).FullName);
                Assert.Equal(url, Opened(url, () => shown = runner.Run()));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
            Assert.Equal("DORVERIO Update: A new version of DORVERIO is available. It will now be installed automatically." + Environment.NewLine + "Press OK to begin.", shown);
        }
    }
}
