using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Forms;
using ALTENOR.Forms.Tooltips;
using ALTENOR.Presentation;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>The "Bays & openings" tab: WallControl, BayControl and FramedOpeningControl as MainForm builds them.</summary>
    public class WallTests
    {
        /// <summary>Answers each modal window a handler opens (message boxes are forms on Mono) and keeps its title and texts.</summary>
        private sealed class Answer : IDisposable
        {
            private readonly Timer timer = new Timer { Interval = 50 };
            private readonly HashSet<Form> answered = new HashSet<Form>();
            public readonly List<string> Shown = new List<string>();

            public Answer(DialogResult result)
            {
                this.timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && this.answered.Add(f)).ToArray())
                    {
                        this.Shown.Add(form.GetType().Name + "|" + form.Text + "|" + string.Join("|", form.GetType()
                            .GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form))));
                        form.DialogResult = result;
                    }
                };
                this.timer.Start();
            }

            public string Single()
            {
                return Assert.Single(this.Shown);
            }

            public void Dispose()
            {
                this.timer.Dispose();
            }
        }

        private static T F<T>(object owner, string name)
        {
            return LoginDriver.Field<T>(owner, name);
        }

        private static JobPresentation Jp(MainForm form)
        {
            return F<JobPresentation>(form, "jobPresentation");
        }

        /// <summary>Picks the side in the shown wall control's box, as a user does, and returns the wall control then shown.</summary>
        private static WallControl Wall(MainForm form, Side side)
        {
            Control shown = F<DockContent>(form, "wallDockContent").Controls[0];
            F<ToolStripComboBox>(shown, "buildingSideToolStripComboBox").SelectedIndex = (int)side;
            Application.DoEvents();
            return (WallControl)F<DockContent>(form, "wallDockContent").Controls[0];
        }

        private static ControlTreeView Tree(WallControl wall)
        {
            return F<ControlTreeView>(wall, "wallItemsTreeView");
        }

        private static T Select<T>(WallControl wall, int bay, int child = -1) where T : Control
        {
            ControlTreeNode node = Tree(wall).Nodes[bay];
            Tree(wall).SelectedNode = child < 0 ? node : node.Children[child];
            return (T)Tree(wall).SelectedNode.Control;
        }

        private static void Press(WallControl wall, string item)
        {
            F<ToolStripItem>(wall, item).PerformClick();
            Application.DoEvents();
        }

        private static string Shown(Control row, string label)
        {
            return F<Label>(row, label).Text;
        }

        /// <summary>Sets an up-down as typed and leaves it, so its binding writes the value.</summary>
        private static void Type(Control row, string upDown, double value)
        {
            MeasurementUpDown box = F<MeasurementUpDown>(row, upDown);
            box.MetricValue = value;
            foreach (Binding binding in box.DataBindings)
            {
                binding.WriteValue();
            }
            Application.DoEvents();
        }

        private static void SetBays(EndWall wall, params double[] widths)
        {
            wall.Building.Width = widths.Sum();
            wall.EndWallBays.Clear();
            foreach (double width in widths)
            {
                wall.EndWallBays.Add(new EndWallBay(width));
            }
        }

        [Fact]
        public void SideBoxAndSelectedSideFollowEachOther()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                ToolStripComboBox leftBox = F<ToolStripComboBox>(F<WallControl>(form, "leftWallControl"), "buildingSideToolStripComboBox");
                Assert.Equal(new[] { "Left", "Front", "Right", "Back" }, leftBox.Items.Cast<object>().Select(item => item.ToString()));
                Assert.Same(F<WallControl>(form, "frontWallControl"), Wall(form, Side.Front));
                Assert.Equal(Side.Front, Jp(form).SelectedBuildingSide);
                Assert.Same(F<CanopiesControl>(form, "frontWallCanopiesControl"), F<DockContent>(form, "wallCanopiesDockContent").Controls[0]);
                Jp(form).SelectedBuildingSide = Side.Back;
                Assert.Same(F<WallControl>(form, "backWallControl"), F<DockContent>(form, "wallDockContent").Controls[0]);
                Assert.Equal("Back", leftBox.SelectedItem.ToString());
                Assert.Equal(3, Tree(F<WallControl>(form, "backWallControl")).Nodes.Count);
            }
        }

        [Fact]
        public void TreeShowsBaysWithTheirOpeningsAndTheToolbarFollowsSelectionAndReadOnly()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                building.LeftWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1, Top = 2 });
                WallControl wall = Wall(form, Side.Left);
                ControlTreeView tree = Tree(wall);
                Assert.Equal(new[] { "Bay 1:", "Bay 2:" }, tree.Nodes.Select(node => Shown(node.Control, "bayIdLabel")));
                Assert.Equal("Opening 1:", Shown(tree.Nodes[1].Children.Single().Control, "openingIdLabel"));
                Assert.True(tree.Nodes[1].Expanded);
                string[] editing = { "insertFramedOpeningToolStripSplitButton", "insertWindowOpeningToolStripSplitButton", "addWideOpeningToolStripMenuItem", "deleteToolStripButton" };
                Assert.All(editing, item => Assert.False(F<ToolStripItem>(wall, item).Enabled));

                // A click on a row's label selects it.
                BayControl bay = (BayControl)tree.Nodes[0].Control;
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(F<Label>(bay, "bayIdLabel"), new object[] { EventArgs.Empty });
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
                Assert.True(bay.Selected);
                Assert.All(editing, item => Assert.True(F<ToolStripItem>(wall, item).Enabled));
                Select<FramedOpeningControl>(wall, 1, 0);
                Assert.False(bay.Selected);

                WallControl front = Wall(form, Side.Front);
                Select<BayControl>(front, 0);
                Assert.False(F<ToolStripItem>(front, "addWideOpeningToolStripMenuItem").Enabled);
                ((SideWallBay)building.FrontWall.Bays[0]).IsInset = true;
                Select<BayControl>(front, 1);
                Select<BayControl>(front, 0);
                Assert.False(F<ToolStripItem>(front, "insertFramedOpeningToolStripSplitButton").Enabled);

                Jp(form).Job.Locked = true;
                Assert.All(editing.Concat(new[] { "insertBayToolStripSplitButton" }), item => Assert.False(F<ToolStripItem>(front, item).Enabled));
                Assert.True(F<MeasurementUpDown>(bay, "bayWidthUpDown").ReadOnly);
                Assert.False(F<CheckBox>(bay, "isOpenCheckBox").Enabled);
            }
        }
        [Fact]
        public void InsertBayIsTriedOnACloneFirstAndAFrontBayReachesBothSideWalls()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                WallControl front = Wall(form, Side.Front);
                Select<BayControl>(front, 0);
                using (Answer answer = new Answer(DialogResult.OK))
                {
                    // 13' 4" cannot hold two bays of at least 10'.
                    Press(front, "insertBayRightToolStripMenuItem");
                    building.Length = 18.288;
                    FramedOpening opening = new FramedOpening { Offset = 3.5, Width = 1, Top = 2 };
                    building.FrontWall.Bays[0].FramedOpenings.Add(opening);
                    Press(front, "insertBayRightToolStripMenuItem");
                    building.FrontWall.Bays[0].FramedOpenings.Remove(opening);
                    Assert.Equal(new[] { "Selected bay is not wide enough to be split.", "Cannot insert bay, one or more framed opening constraints is/are failing." },
                        answer.Shown.Select(shown => shown.Split('|')[2]));
                }
                Assert.Equal(3, building.RoofBays.Count);
                Select<BayControl>(front, 0);
                Press(front, "insertBayRightToolStripMenuItem");
                Assert.Equal(new[] { 3.048, 3.048, 6.096, 6.096 }, building.RoofBays.Select(roofBay => Math.Round(roofBay.Width, 4)));
                Assert.Same(building.RoofBays[1].FrontBay, ((BayControl)Tree(front).SelectedNode.Control).Bay);
                Assert.Equal("Bay 4:", Shown(Tree(front).Nodes[3].Control, "bayIdLabel"));

                // The back wall lists the roof bays from the other end.
                WallControl back = Wall(form, Side.Back);
                Assert.Equal(4, Tree(back).Nodes.Count);
                Select<BayControl>(back, 0);
                Press(back, "insertBayLeftToolStripMenuItem");
                Assert.Same(building.RoofBays[4].BackBay, building.BackWall.Bays[0]);
                Assert.Same(building.BackWall.Bays[0], ((BayControl)Tree(back).SelectedNode.Control).Bay);
                Assert.Equal(new[] { 3.048, 3.048 }, building.BackWall.Bays.Take(2).Select(bay => Math.Round(bay.Width, 4)));
            }
        }

        [Fact]
        public void InsertDoorAndWindowOpeningsInTheFreeSpan()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                building.Width = 10;
                int changes = 0;
                building.Changed += delegate { changes++; };
                WallControl wall = Wall(form, Side.Left);
                Select<BayControl>(wall, 0);
                Press(wall, "insertFramedOpeningRightToolStripMenuItem");
                Press(wall, "insertFramedOpeningRightToolStripMenuItem");
                Select<BayControl>(wall, 1);
                Press(wall, "insertWindowOpeningLeftToolStripMenuItem");
                // The first bay keeps 1' 6" from the corner and openings keep 1' 6" apart; the second door is rounded down to 5'.
                Assert.Equal(new[] { "0.4572 2.4384 2.4384 0", "3.3528 1.524 2.4384 0", "0 0.9144 1.8288 0.9144" },
                    building.LeftWall.Bays.SelectMany(bay => bay.FramedOpenings).Select(o => string.Join(" ", new[] { o.Offset, o.Width, o.Top, o.SillHeight }.Select(v => Math.Round(v, 4)))));
                Assert.True(building.LeftWall.Bays[1].FramedOpenings[0].IsWindow());
                Assert.Same(building.LeftWall.Bays[1].FramedOpenings[0], ((FramedOpeningControl)Tree(wall).SelectedNode.Control).FramedOpening);
                Assert.Equal(new[] { "Opening 1:", "Opening 2:" }, Tree(wall).Nodes[0].Children.Select(node => Shown(node.Control, "openingIdLabel")));
                Assert.True(changes > 0);
            }
        }

        [Theory]
        [InlineData("wall", "Cannot add opening in open wall.")]
        [InlineData("bay", "Cannot add opening in open bay.")]
        [InlineData("room", "There is not enough free space to contain the framed opening")]
        public void InsertOpeningIsRefused(string change, string message)
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                WallControl wall = Wall(form, Side.Left);
                Select<BayControl>(wall, 0);
                Press(wall, "insertFramedOpeningRightToolStripMenuItem");
                if (change == "wall")
                {
                    building.SetWallOpen(building.LeftWall, true);
                }
                if (change == "bay")
                {
                    building.LeftWall.Bays[0].IsOpen = true;
                }
                Select<FramedOpeningControl>(wall, 0, 0);
                using (Answer answer = new Answer(DialogResult.OK))
                {
                    Press(wall, "insertWindowOpeningLeftToolStripMenuItem");
                    Assert.Equal(message, answer.Single().Split('|')[2]);
                }
                Assert.Single(building.LeftWall.Bays[0].FramedOpenings);
            }
        }

        [Fact]
        public void WideOpeningIsAddedToAnEndWallBayAndSelected()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                building.FrontWall.EaveHeight = building.BackWall.EaveHeight = 4.2672;
                SetBays(building.LeftWall, 1.524, 6.096, 1.524);
                WallControl wall = Wall(form, Side.Left);
                Select<BayControl>(wall, 1);
                Press(wall, "addWideOpeningToolStripMenuItem");
                WideOpening wideOpening = building.LeftWall.EndWallBays[1].WideOpening;
                Assert.Equal(WideOpeningType.LhRhWcC, wideOpening.WideOpeningType);
                Assert.Equal(0.254, wideOpening.WedgeSize, 6);
                WideOpeningControl row = (WideOpeningControl)Tree(wall).SelectedNode.Control;
                Assert.Same(wideOpening, row.WideOpening);
                Assert.Equal("10' 0\"", Shown(row, "heightValueLabel"));
            }
        }

        [Theory]
        [InlineData(new[] { 1.524, 6.096, 1.524 }, 1, "side", "Cannot add wide opening in side wall of building.")]
        [InlineData(new[] { 1.524, 6.096, 1.524 }, 1, "wall", "Cannot add wide opening in open wall.")]
        [InlineData(new[] { 1.524, 6.096, 1.524 }, 1, "bay", "Cannot add wide opening in open bay.")]
        [InlineData(new[] { 1.524, 6.096, 1.524 }, 1, "wide", "Cannot add wide opening, there is already a wide opening in the bay.")]
        [InlineData(new[] { 1.524, 6.096, 1.524 }, 1, "framed", "Cannot add wide opening, there are framed openings in the bay.")]
        [InlineData(new[] { 2.048, 5.048, 2.048 }, 1, "", "Cannot add wide opening, opening must be wider than 20' 0\".")]
        [InlineData(new[] { 1.0, 25.0, 1.0 }, 1, "", "Cannot add wide opening, opening width may be at most 80' 0\".")]
        [InlineData(new[] { 6.096, 3.048 }, 0, "", "Cannot add wide opening because of a required space on the left side of the bay.")]
        [InlineData(new[] { 3.048, 6.096 }, 1, "", "Cannot add wide opening because of a required space on the right side of the bay.")]
        [InlineData(new[] { 1.524, 6.096, 1.524 }, 1, "low", "The roof doesn't leave enough room to add a wide opening.")]
        public void WideOpeningIsRefused(double[] widths, int selected, string change, string message)
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                building.FrontWall.EaveHeight = building.BackWall.EaveHeight = change == "low" ? 3.048 : 4.2672;
                SetBays(building.LeftWall, widths);
                EndWallBay bay = building.LeftWall.EndWallBays[selected];
                WideOpening wideOpening = change == "wide" ? bay.WideOpening = new WideOpening() : null;
                building.SetWallOpen(building.LeftWall, change == "wall");
                bay.IsOpen = change == "bay";
                if (change == "framed")
                {
                    bay.FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1, Top = 2 });
                }
                WallControl wall = Wall(form, change == "side" ? Side.Front : Side.Left);
                Select<BayControl>(wall, selected);
                using (Answer answer = new Answer(DialogResult.OK))
                {
                    Press(wall, "addWideOpeningToolStripMenuItem");
                    Assert.Equal(message, answer.Single().Split('|')[2]);
                }
                Assert.Same(wideOpening, bay.WideOpening);
            }
        }
        [Fact]
        public void DeleteOpeningsAndMergeEndBaysInward()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                EndWall left = building.LeftWall;
                left.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1, Top = 2 });
                left.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 3, Width = 1, Top = 2 });
                left.EndWallBays[1].WideOpening = new WideOpening();
                WallControl wall = Wall(form, Side.Left);
                Select<FramedOpeningControl>(wall, 1, 1);
                Press(wall, "deleteToolStripButton");
                Select<WideOpeningControl>(wall, 1, 1);
                Press(wall, "deleteToolStripButton");
                Assert.Null(left.EndWallBays[1].WideOpening);
                Select<BayControl>(wall, 0);
                Press(wall, "deleteToolStripButton");
                Assert.Equal(9.144, left.Bays.Single().Width, 6);
                Assert.Equal(5.572, left.Bays[0].FramedOpenings.Single().Offset, 6);
                Assert.Equal("Bay 1:", Shown(Tree(wall).Nodes.Single().Control, "bayIdLabel"));
                using (Answer answer = new Answer(DialogResult.OK))
                {
                    Select<BayControl>(wall, 0);
                    Press(wall, "deleteToolStripButton");
                    Assert.Equal("Cannot remove bay, at least one bay must remain.", answer.Single().Split('|')[2]);
                }
                Assert.Single(left.Bays);
            }
        }

        [Theory]
        [InlineData(DialogResult.Yes, 8.128, 5.064, 1)]
        [InlineData(DialogResult.No, 8.128, 1, 5.064)]
        [InlineData(DialogResult.Cancel, 4.064, 1, 1)]
        [InlineData(DialogResult.OK, 6.096, 1, 1)]
        public void DeleteMiddleSideWallBayAsksWhichNeighbourTakesIt(DialogResult result, double merged, double backOffset, double frontOffset)
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                if (result == DialogResult.OK)
                {
                    building.Length = 18.288;
                }
                building.RoofBays[0].BackBay.FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1, Top = 2 });
                building.RoofBays[2].FrontBay.FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1, Top = 2 });
                WallControl wall = Wall(form, Side.Front);
                Select<BayControl>(wall, result == DialogResult.OK ? 0 : 1);
                using (Answer answer = new Answer(result))
                {
                    Press(wall, "deleteToolStripButton");
                    Assert.Equal(result == DialogResult.OK ? "Cannot merge with bay, the resulting bay width would exceed the maximum width." : "Remove bay",
                        answer.Single().Split('|')[result == DialogResult.OK ? 2 : 1]);
                }
                Assert.Equal(merged, building.RoofBays.Max(roofBay => roofBay.Width), 6);
                Assert.Equal(backOffset, building.RoofBays[0].BackBay.FramedOpenings[0].Offset, 6);
                Assert.Equal(frontOffset, building.RoofBays.Last().FrontBay.FramedOpenings[0].Offset, 6);
                Assert.Equal(building.RoofBays.Count, Tree(wall).Nodes.Count);
            }
        }

        [Fact]
        public void EditBayWidthElevationAndOpen()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                WallControl wall = Wall(form, Side.Left);
                BayControl row = Select<BayControl>(wall, 0);
                MeasurementUpDown width = F<MeasurementUpDown>(row, "bayWidthUpDown");
                Assert.Equal(15m, width.Value);
                Type(row, "bayWidthUpDown", 3.048);
                Assert.Equal(new[] { 3.048, 6.096 }, building.LeftWall.Bays.Select(bay => Math.Round(bay.Width, 6)));
                Assert.Equal(20m, F<MeasurementUpDown>(Tree(wall).Nodes[1].Control, "bayWidthUpDown").Value);

                // Focus narrows the range to what the other bays allow; leaving clears it.
                width.Focus();
                Assert.Equal(new[] { 0.3048, 8.8392 }, new[] { width.MetricMin, width.MetricMax }.Select(v => Math.Round(v, 6)));
                MeasurementUpDown elevation = F<MeasurementUpDown>(row, "elevationUpDown");
                elevation.Focus();
                Assert.Equal(double.PositiveInfinity, width.MetricMax);
                Assert.Equal(3.048 - 0.6096, elevation.MetricMax, 6);
                Type(row, "elevationUpDown", 1);
                Assert.Equal(1, building.LeftWall.Bays[0].Elevation);
                F<CheckBox>(row, "isOpenCheckBox").Checked = true;
                Assert.True(building.LeftWall.Bays[0].IsOpen);

                // With a centre bay the other two share the change alike.
                SetBays(building.LeftWall, 3, 3.144, 3);
                Type(Select<BayControl>(wall, 1), "bayWidthUpDown", 4.144);
                Assert.Equal(new[] { 2.5, 4.144, 2.5 }, building.LeftWall.Bays.Select(bay => Math.Round(bay.Width, 6)));
            }
        }

        [Theory]
        [InlineData(Side.Front, 9.144, "Invalid bay width, one or more other bays have width constraints.")]
        [InlineData(Side.Left, 5.572, "Invalid bay width, one or more openings' dimensions are constrained by the roof.")]
        [InlineData(Side.Right, 4, "ValidationMessagesDialog")]
        public void BayWidthIsRefused(Side side, double value, string message)
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                building.LeftWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 0, Width = 1, Top = 3.9 });
                building.RightWall.Bays[1].ParapetHeight = 2;
                WallControl wall = Wall(form, side);
                BayControl row = Select<BayControl>(wall, 0);
                double[] widths = building.GetWall(side).Bays.Select(bay => bay.Width).ToArray();
                using (Answer answer = new Answer(DialogResult.OK))
                {
                    Type(row, "bayWidthUpDown", value);
                    Assert.Contains(message, answer.Single());
                }
                Assert.Equal(widths, building.GetWall(side).Bays.Select(bay => bay.Width));
                Assert.Equal(widths[0], F<MeasurementUpDown>(row, "bayWidthUpDown").MetricValue);
            }
        }

        [Fact]
        public void EditOpeningThroughTheRoofCheckAndPickADoor()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                Building building = Jp(form).SelectedBuilding;
                WallControl wall = Wall(form, Side.Left);
                Select<BayControl>(wall, 0);
                Press(wall, "insertFramedOpeningRightToolStripMenuItem");
                FramedOpeningControl row = (FramedOpeningControl)Tree(wall).SelectedNode.Control;
                FramedOpening door = row.FramedOpening;
                ComboBox doors = row.DoorTypeComboBox;
                Assert.Equal(new[] { "No door", "Standard door", "Walk-in door", "Roll-up door", "Walk door (not available for this size)", "Roll-up door ($1,280.92)" },
                    doors.Items.Cast<object>().Select(item => item.ToString()));
                doors.SelectedIndex = 5;
                Assert.Equal(DoorType.Standard, door.DoorType);
                Assert.Equal(1150m, door.Door.Cost);
                doors.SelectedIndex = 2;
                Assert.Equal(DoorType.WalkIn, door.DoorType);
                Assert.Null(door.Door);
                Assert.False(F<MeasurementUpDown>(row, "sillHeightUpDown").Enabled);

                Type(row, "offsetUpDown", 1);
                MeasurementUpDown top = F<MeasurementUpDown>(row, "heightUpDown");
                top.Focus();
                // The roof rises from 10' at the back corner: 10' 3" over the opening's left edge.
                Assert.Equal(new[] { 0.3048, 3.298 }, new[] { top.MetricMin, top.MetricMax }.Select(v => Math.Round(v, 6)));
                Type(row, "heightUpDown", 3.2);
                Assert.Equal(3.2, door.Top);
                using (Answer answer = new Answer(DialogResult.OK))
                {
                    Type(row, "offsetUpDown", 0.5);
                    Assert.Contains("constrained by the roof", answer.Single());
                }
                Assert.Equal(1, door.Offset);
                Assert.Equal(1, F<MeasurementUpDown>(row, "offsetUpDown").MetricValue);
                Type(row, "widthUpDown", 2);
                F<ComboBox>(row, "framedOpeningTypeComboBox").SelectedValue = FramedOpeningType.JambsOnly;
                F<ComboBox>(row, "framedOpeningTypeComboBox").DataBindings[0].WriteValue();
                Assert.Equal(FramedOpeningType.JambsOnly, door.FramedOpeningType);
                F<Button>(row, "centerButton").PerformClick();
                Assert.Equal(new[] { 1.286, 2 }, new[] { door.Offset, door.Width }.Select(v => Math.Round(v, 6)));
            }
        }

        [Fact]
        public void HelpButtonShowsWhatTheButtonsDo()
        {
            using (MainForm form = StartTests.Start("sales", "sales"))
            {
                WallControl wall = Wall(form, Side.Left);
                Press(wall, "helpToolStripButton");
                Popup popup = F<Popup>(wall, "tooltip");
                Assert.True(popup.Visible);
                string text = F<Label>(((ToolStripControlHost)popup.Items[0]).Control, "textLabel").Text;
                Assert.All(new[] { "Bay", "Door opening", "Window opening", "Wide opening", "Delete" }, name => Assert.Contains(name + ":", text));
            }
        }
    }
}
